/*
 * Adds a jungle biome to the game through BepInEx, along with its creatures, ambient fauna,
 * weapons, materials, effect prefabs, a smelting conversion, a build piece and two world
 * locations. All the work happens once, in Awake. It binds a server-lock setting, then builds and
 * registers the biome. After that it creates each creature, item, prefab and location by passing
 * the same bundle name, prefab name and folder to the manager libraries. Settings go through a
 * helper that binds each entry in the BepInEx config file and adds it to one shared ServerSync
 * instance, so a server can impose its values on clients. Once everything is registered, a file
 * watcher reloads the config whenever the file changes on disk, and Harmony applies the assembly's
 * patches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Linq;
using BepInEx;
using HarmonyLib;
using BepInEx.Configuration;
using BepInEx.Logging;
using BepInEx.Bootstrap;
using UnityEngine;
using ServerSync;
using SoftReferenceableAssets;
using UnityEngine.SceneManagement;

using BiomeManager;
using CreatureManager;
using ItemManager;
using LocationManager;
using PieceManager;
using SE_Stats = StatusEffect;
using Range = CreatureManager.Range;
using Conversion = ItemManager.Conversion;

namespace BiomesJungle
{
	/// <summary>
	/// BepInEx finds the plugin through this attribute and calls Awake when it loads it. The same
	/// GUID names the Harmony instance, the ConfigSync instance and the config file. Changing
	/// Author or ModName therefore moves all three at once, and settings saved under the old file
	/// name are no longer read.
	/// </summary>
	[BepInPlugin(ModGUID, ModName, ModVersion)]
	public class BiomesJunglePlugin : BaseUnityPlugin
	{
		/// <summary>
		/// Used as the log source name, as the ConfigSync display name and as the second half of
		/// the GUID.
		/// </summary>
		internal const string ModName = "BiomesJungle";
		/// <summary>
		/// Passed to BepInEx and to ConfigSync, where it serves as both the current and the minimum
		/// required version, so peers must agree on it.
		/// </summary>
		internal const string ModVersion = "0.0.4";
		/// <summary>
		/// First half of the GUID. Because it feeds the config file name, editing it changes which
		/// file is read and watched.
		/// </summary>
		internal const string Author = "quaririx";
		/// <summary>
		/// Joined with a dot. For example, an author "a" and a name "B" give "a.B". This one string
		/// is the identity shared by the plugin attribute, Harmony and ServerSync.
		/// </summary>
		private const string ModGUID = Author + "." + ModName;
		/// <summary>
		/// BepInEx names a plugin's own config file after its GUID plus ".cfg". Building this name
		/// the same way keeps the watcher and the existence check pointed at the file that
		/// Config.Reload rereads.
		/// </summary>
		private static string ConfigFileName = ModGUID + ".cfg";
		/// <summary>
		/// Only ReadConfigValues reads this full path, to skip a reload when the file is absent. It
		/// is computed once, at type initialization, from BepInEx's config directory and the
		/// platform's path separator.
		/// </summary>
		private static string ConfigFileFullPath = BepInEx.Paths.ConfigPath + Path.DirectorySeparatorChar + ConfigFileName;
		/// <summary>
		/// Static, so any code in the class can log under ModName without an instance.
		/// ReadConfigValues writes its debug and error messages here.
		/// </summary>
		public static readonly ManualLogSource BiomesJungle =
			BepInEx.Logging.Logger.CreateLogSource(ModName);
		/// <summary>
		/// One ServerSync instance for the whole plugin, created before Awake runs. ModRequired,
		/// together with a minimum version equal to ModVersion, makes the mod mandatory on both
		/// sides at this version. Every entry bound through the config helper is added here, which
		/// is how server values reach clients.
		/// </summary>
		private static readonly ConfigSync ConfigSync = new(ModGUID)
		{ DisplayName = ModName, CurrentVersion = ModVersion, MinimumRequiredVersion = ModVersion, ModRequired = true };

		/// <summary>
		/// Created per plugin instance with the GUID as its ID. Awake calls PatchAll on it only
		/// after all content has been registered.
		/// </summary>
		private readonly Harmony _harmony = new(ModGUID);
		public static BepInEx.Configuration.ConfigEntry<bool> SuppressUnicodeNotFoundWarning { get; private set; } = null!;

		public ConfigEntry<float> maximumPlacementDistance = null!;

		/// <summary>
		/// Null until Awake binds it. ConfigSync then reads this entry's value to decide whether
		/// the other synced settings are locked on clients.
		/// </summary>
		private static ConfigEntry<bool>? _serverConfigLocked = null;
		
		/// <summary>
		/// Runs once, when BepInEx loads the plugin, and the order of its steps matters.
		/// BiomeManager receives its host before CustomBiome.Register is called. The lock entry is
		/// bound before any content, so the sync rules exist first. Every creature, fauna entry and
		/// location below passes the same raw biome value 1024. It must stay identical in all of
		/// them, or some would target a different biome from the rest. The biome's vegetation
		/// entries name prefabs that are registered further down under the same strings. The file
		/// watcher and the Harmony patches come last.
		/// </summary>
		public void Awake()
		{
			//BiomeManager
			BiomeManager.BiomeManager.SetHost(this);
			
			// Configuration
			_serverConfigLocked = config("General", "Force Server Config", true, "Force Server Config");
			// The default of true is written to the config file on first run. Registering this
			// entry as the locking one lets the server's value of this single setting decide
			// whether clients may change the other synced settings locally. It goes through the
			// config helper with the default synchronizedSetting, so its description also gets "
			// [Synced with Server]" appended.
			ConfigSync.AddLockingConfigEntry(_serverConfigLocked);
			
			//NEW BIOME - CUSTOM BIOME
			new CustomBiome("SagaLand")
			.SetDisplayName("Jungle") //Biome Name
			.SetTerrain("Meadows") //Terrain to be placed on the Biome
			.SetForestMultiplier(4f) //Forest Multiplier
			.SetAltitudeDelta(5f) //Altitude Delta
			.SetWaterDepthMultiplier(2f) //Depth in water
			.SetMinDistance(0.5f) //Distance from the center
			.SetMaxDistance(0.6f) //Distance from the center to be considered "edge"
			.SetAmount(1f) //Amount to consider a certain tile as part of the biome
			.SetMinAltitude(-20f) //Min altitude the biome will be built. 
			.SetMaxAltitude(25f) //Max altitude the biome will be built
			.SetWiggleDistance(true)
			.SetStretch(1f)
			.SetMapColor(0.65f, 0.75f, 0.05f, 1f) //Color of the biome map (RGBA)
			.SetTerrainColor(0f,0f,0f,0f)//Color of the tile terrain (RGBA)
			.AddEnvironment("Clear", 0.5f, false, false) //Environment/Weather available on this biome
			                                                  // and its respectives biome percentage
			.AddEnvironment("LightRain", 0.5f, false, false) //Environment/Weather available on this biome
			                                                      // and its respectives biome percentage
			.SetMusicDay("junglemusicday")
			.SetMusicNight("junglemusicnight")
			.AddClutter("instanced_meadows_grass", 80, 0.5f, 1f, true, 0f, 1f, 0f, 1000f, 0f, 35f, false, 0.5f) //Adds new clutter to the biome
			.AddClutter("instanced_meadows_grass", 80, 0.5f, 1f, false, 0f, 1f, 0f, 1000f, 0f, 35f, false, 0.5f) //Adds new clutter to the biome
			.AddClutter("instanced_ormbunke", 80, 0.5f, 0.8f, true, 0f, 1f, 0f, 1000f, 0f, 35f, false, 0.5f) //Adds new clutter to the biome 
			.AddClutter("instanced_ormbunke", 80, 0.5f, 0.8f, false, 0f, 1f, 0f, 1000f, 0f, 35f, false, 0.5f) //Adds new clutter to the biome 
			
			//NEW CUSTOM VEGETATION (CUSTOM BIOME)
			.AddVegetation("JungleTree1", true, 30f, 30f, 0.8f, 1.5f, 4f, 
				BiomeManager.BiomeArea.Everything, true, 0.1f, 1000f, 2f, 30f, 10f, 0f, 2.25f, 1, 1, 0f, true)
			.AddVegetation("JungleTree2", true, 30f, 30f, 0.8f, 1.5f, 4f, 
				BiomeManager.BiomeArea.Everything, true, 0.1f, 1000f, 2f, 30f, 10f, 0f, 2.25f, 1, 1, 0f, true)
			
			.AddVegetation("JungleTree1_small1", true, 20f, 30f, 0.8f, 1.5f, 4f, 
				BiomeManager.BiomeArea.Everything, true, 0.1f, 1000f, 2f, 25f, 10f, 0f, 2.25f, 1, 1, 0f, false)
			.AddVegetation("JungleTree1_small2", true, 20f, 30f, 0.8f, 1.5f, 4f, 
				BiomeManager.BiomeArea.Everything, true, 0.1f, 1000f, 2f, 25f, 10f, 0f, 2.25f, 1, 1, 0f, false)
			
			
			.AddVegetation("AnthuriumBrush", true, 4f, 8f, 1f, 1f, 0f, 
				BiomeManager.BiomeArea.Everything, false, 1f, 1000f, 0f, 45f, 2f, 1f, 1.2f, 2, 4, 8f, true)
			
			.AddVegetation("Heliconia", true, 4f, 8f, 0.6f, 1f, 0f, 
				BiomeManager.BiomeArea.Everything, false, 1f, 1000f, 0f, 45f, 2f, 1f, 1.2f, 3, 8, 8f, true)
			
			.Register();
			
			//CREATURE PANTHER
			Creature JunglePanther = new Creature("mar_biomejungle", "JunglePanther", "assets")
			.ConfigureBiomeRaw(1024, true)
			.ConfigureSpawnArea(SpawnArea.Everywhere, true)
			.ConfigureRequiredAltitude(new Range(1f, 1000f), true)
			.ConfigureForestSpawn(Forest.Both, true)
			.ConfigureSpawnRadius(new Range(30f, 60f), true)
			.ConfigureGroupSize(new Range(1f, 1f), true)
			.ConfigureSpawnTime(SpawnTime.Day, true)
			.ConfigureGroupRadius(8f, true)
			.ConfigureMaximum(5, true)
			.ConfigureSpawnInterval(600, true)
			.ConfigureSpawnChance(20f, true)
			.EnableSpawning(true, true)
			.EnableStars(true, true)
			.ConfigureHealth(300f, true)
			.ConfigureRegenAllHpTime(120f, true);
			// The panther chain just above ends with health 300 and full regeneration time 120.
			// Every creature in this method has those base values except the golem, whose health
			// is 1800. Localize attaches the display names for English and Brazilian Portuguese.
			JunglePanther.Localize()
			.Portuguese_Brazilian("Pantera")
			.English("Panther");
			
			//CREATURE PANTHER DROPS
			var drops = JunglePanther.ConfigureDrops();

			// ConfigureDrops returns a collection keyed by item prefab name, so each key must
			// spell an existing item exactly. Range(10, 20) gives an amount between 10 and 20.
			drops["Coins"].Amount = new Range(10, 20);
			// 100 is the highest drop chance set anywhere in this method. The SurtlingCore entry
			// below uses half of it.
			drops["Coins"].DropChance = 100f;
			
			// The minimum and maximum of this Range are both 1, so the amount is fixed at exactly
			// one.
			drops["SurtlingCore"].Amount = new Range(1, 1);
			// 50, half the value given to coins for the same creature.
			drops["SurtlingCore"].DropChance = 50f;
			
			//CREATURE JAGUAR
			Creature JungleJaguar = new Creature("mar_biomejungle", "JungleJaguar", "assets")
			.ConfigureBiomeRaw(1024, true)
			.ConfigureSpawnArea(SpawnArea.Everywhere, true)
			.ConfigureRequiredAltitude(new Range(1f, 1000f), true)
			.ConfigureForestSpawn(Forest.Both, true)
			.ConfigureSpawnRadius(new Range(30f, 60f), true)
			.ConfigureGroupSize(new Range(1f, 1f), true)
			.ConfigureSpawnTime(SpawnTime.Day, true)
			.ConfigureGroupRadius(8f, true)
			.ConfigureMaximum(5, true)
			.ConfigureSpawnInterval(600, true)
			.ConfigureSpawnChance(20f, true)
			.EnableSpawning(true, true)
			.EnableStars(true, true)
			.ConfigureHealth(300f, true)
			.ConfigureRegenAllHpTime(120f, true);
			// The jaguar chain above matches the panther's value for value: day spawning, a group
			// of exactly one, group radius 8, spawn radius 30 to 60, maximum 5, interval 600 and
			// chance 20. Its own Localize call gives it separate names in both languages.
			JungleJaguar.Localize()
			.Portuguese_Brazilian("Onça")
			.English("Jaguar");
			
			//CREATURE JAGUAR DROPS
			var drops2 = JungleJaguar.ConfigureDrops();

			// drops2 belongs to the jaguar alone. Setting keys here leaves the panther's
			// collection untouched, even though the keys are the same strings.
			drops2["Coins"].Amount = new Range(10, 20);
			// Coins appear in every hostile creature's table in this method, always 10 to 20 at
			// chance 100.
			drops2["Coins"].DropChance = 100f;
			
			// SurtlingCore is the second drop for the four beasts, the iguana, the tortoise and
			// the golem. The four gnome types use GoldOre instead.
			drops2["SurtlingCore"].Amount = new Range(1, 1);
			drops2["SurtlingCore"].DropChance = 50f;
			
			//ITEM PANTHER DAMAGE 1
			ItemManager.Item Pantera_Attack1 = new ItemManager.Item("mar_biomejungle", "Pantera_Attack1", "assets");
			// The attack item is loaded from the same bundle as the creature it belongs to. Its
			// name and description are set only in English, unlike the materials and weapons
			// further down, which also get Brazilian Portuguese text.
			Pantera_Attack1.Name.English("Panther Attack 1");
			Pantera_Attack1.Description.English("Panther Attack 1");
			// Every creature attack item in this method uses Stats. Crafting materials use
			// Disabled. No crafting station or required items are added to any attack item, unlike
			// the gold weapons.
			Pantera_Attack1.Configurable = ItemManager.Configurability.Stats;

			//ITEM PANTHER DAMAGE 2
			ItemManager.Item Pantera_Attack2 =
				new ItemManager.Item("mar_biomejungle", "Pantera_Attack2", "assets");
			// The second panther attack repeats the same three steps. Only the prefab name string
			// ties it to the bundle, so that string must match the prefab exactly.
			Pantera_Attack2.Name.English("Panther Attack 2");
			Pantera_Attack2.Description.English("Panther Attack 2");
			Pantera_Attack2.Configurable = ItemManager.Configurability.Stats;

			//ITEM PANTHER DAMAGE 3
			ItemManager.Item Pantera_Attack3 =
				new ItemManager.Item("mar_biomejungle", "Pantera_Attack3", "assets");
			// Third and last of the panther's attack items. The panther has three, while the tiger
			// has seven.
			Pantera_Attack3.Name.English("Panther Attack 3");
			Pantera_Attack3.Description.English("Panther Attack 3");
			Pantera_Attack3.Configurable = ItemManager.Configurability.Stats;
			
			//ITEM PANTHER RAGDOLL
			GameObject JunglePantherRAG =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "JunglePantherRAG", "assets");
			
			//ITEM JAGUAR RAGDOLL
			GameObject JungleJaguarRAG =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "JungleJaguarRAG", "assets");
			
			//COUGAR SFX STUFF
			GameObject sfx_cougar_alerted =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_cougar_alerted", "assets");

			// RegisterPrefab handles prefabs that are neither items nor creatures, such as these
			// sound effects. The name string is the only link to the prefab in the bundle.
			GameObject sfx_cougar_attack1 =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_cougar_attack1", "assets");

			GameObject sfx_cougar_attack2 =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_cougar_attack2", "assets");

			GameObject sfx_cougar_attack_hit =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_cougar_attack_hit", "assets");

			// The death sound is registered on its own like the others. Each effect needs its own
			// RegisterPrefab call here.
			GameObject sfx_cougar_death =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_cougar_death", "assets");

			GameObject sfx_cougar_haul =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_cougar_haul", "assets");

			// Last of the seven cougar sound prefabs. The panther and jaguar sections register no
			// other sound effects.
			GameObject sfx_cougar_hit =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_cougar_hit", "assets");

			//CREATURE TIGER
			Creature JungleTiger = new Creature("mar_biomejungle", "JungleTiger", "assets")
			.ConfigureBiomeRaw(1024, true)
			.ConfigureSpawnArea(SpawnArea.Everywhere, true)
			.ConfigureRequiredAltitude(new Range(1f, 1000f), true)
			.ConfigureForestSpawn(Forest.Both, true)
			.ConfigureSpawnInterval(600, true)
			.ConfigureSpawnChance(20f, true)
			.ConfigureGroupSize(new Range(1f, 1f), true)
			.ConfigureSpawnRadius(new Range(30f, 60f), true)
			.ConfigureGroupRadius(8f, true)
			.ConfigureSpawnTime(SpawnTime.Day, true)
			.ConfigureMaximum(2, true)
			.EnableSpawning(true, true)
			.EnableStars(true, true)
			.ConfigureHealth(300f, true)
			.ConfigureRegenAllHpTime(120f, true);
			// The tiger chain lists its calls in a different order from the panther's, but its
			// values are the same except for a maximum of 2 instead of 5.
			JungleTiger.Localize()
				.Portuguese_Brazilian("Tigre")
				.English("Tiger");

			//CREATURE TIGER DROPS
			var drops3 = JungleTiger.ConfigureDrops();

			// The tiger's drop table is its own, filled with the same keys and values as the
			// panther's and the jaguar's.
			drops3["Coins"].Amount = new Range(10, 20);
			drops3["Coins"].DropChance = 100f;
			
			drops3["SurtlingCore"].Amount = new Range(1, 1);
			drops3["SurtlingCore"].DropChance = 50f;
			
			//ITEM TIGER DAMAGE 1
			ItemManager.Item Tiger_Attack1 = new ItemManager.Item("mar_biomejungle", "Tiger_Attack1", "assets");
			// The tiger has seven attack items, more than any other creature here. Each is a
			// separate prefab that must exist in the bundle under its exact name.
			Tiger_Attack1.Name.English("Tiger Attack 1");
			Tiger_Attack1.Description.English("Tiger Attack 1");
			// Same Stats configurability as the other attack items.
			Tiger_Attack1.Configurable = ItemManager.Configurability.Stats;

			//ITEM TIGER DAMAGE 2
			ItemManager.Item Tiger_Attack2 =
				new ItemManager.Item("mar_biomejungle", "Tiger_Attack2", "assets");
			Tiger_Attack2.Name.English("Tiger Attack 2");
			Tiger_Attack2.Description.English("Tiger Attack 2");
			Tiger_Attack2.Configurable = ItemManager.Configurability.Stats;

			//ITEM TIGER DAMAGE 3
			ItemManager.Item Tiger_Attack3 =
				new ItemManager.Item("mar_biomejungle", "Tiger_Attack3", "assets");
			Tiger_Attack3.Name.English("Tiger Attack 3");
			Tiger_Attack3.Description.English("Tiger Attack 3");
			Tiger_Attack3.Configurable = ItemManager.Configurability.Stats;
			
			//ITEM TIGER DAMAGE 4
			ItemManager.Item Tiger_Attack4 =
				new ItemManager.Item("mar_biomejungle", "Tiger_Attack4", "assets");
			// Fourth tiger attack. The numbering in the prefab names runs from 1 to 7 without
			// gaps.
			Tiger_Attack4.Name.English("Tiger Attack 4");
			Tiger_Attack4.Description.English("Tiger Attack 4");
			Tiger_Attack4.Configurable = ItemManager.Configurability.Stats;
			
			//ITEM TIGER DAMAGE 5
			ItemManager.Item Tiger_Attack5 =
				new ItemManager.Item("mar_biomejungle", "Tiger_Attack5", "assets");
			Tiger_Attack5.Name.English("Tiger Attack 5");
			Tiger_Attack5.Description.English("Tiger Attack 5");
			Tiger_Attack5.Configurable = ItemManager.Configurability.Stats;
			
			//ITEM TIGER DAMAGE 6
			ItemManager.Item Tiger_Attack6 =
				new ItemManager.Item("mar_biomejungle", "Tiger_Attack6", "assets");
			Tiger_Attack6.Name.English("Tiger Attack 6");
			Tiger_Attack6.Description.English("Tiger Attack 6");
			Tiger_Attack6.Configurable = ItemManager.Configurability.Stats;
			
			//ITEM TIGER DAMAGE 7
			ItemManager.Item Tiger_Attack7 =
				new ItemManager.Item("mar_biomejungle", "Tiger_Attack7", "assets");
			Tiger_Attack7.Name.English("Tiger Attack 7");
			Tiger_Attack7.Description.English("Tiger Attack 7");
			// Last of the seven tiger attacks. The tiger's ragdoll is registered right after.
			Tiger_Attack7.Configurable = ItemManager.Configurability.Stats;

			//ITEM TIGER RAGDOLL
			GameObject JungleTigerRAG =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "JungleTigerRAG", "assets");
			
			//CREATURE BEAR
			Creature JungleBear = new Creature("mar_biomejungle", "JungleBear", "assets")
			.ConfigureBiomeRaw(1024, true)
			.ConfigureSpawnArea(SpawnArea.Everywhere, true)
			.ConfigureRequiredAltitude(new Range(1f, 1000f), true)
			.ConfigureForestSpawn(Forest.Both, true)
			.ConfigureSpawnInterval(600, true)
			.ConfigureSpawnChance(20f, true)
			.ConfigureGroupSize(new Range(1f, 1f), true)
			.ConfigureSpawnRadius(new Range(30f, 60f), true)
			.ConfigureGroupRadius(8f, true)
			.ConfigureSpawnTime(SpawnTime.Day, true)
			.ConfigureMaximum(2, true)
			.EnableSpawning(true, true)
			.EnableStars(true, true)
			.ConfigureHealth(300f, true)
			.ConfigureRegenAllHpTime(120f, true);
			// The bear chain carries the same values as the tiger's, including the maximum of 2.
			JungleBear.Localize()
				.Portuguese_Brazilian("Urso")
				.English("Bear");

			//CREATURE BEAR DROPS
			var drops4 = JungleBear.ConfigureDrops();

			// Same coin range and chance as the other beasts.
			drops4["Coins"].Amount = new Range(10, 20);
			drops4["Coins"].DropChance = 100f;
			
			// Exactly one core, as for the other beasts.
			drops4["SurtlingCore"].Amount = new Range(1, 1);
			drops4["SurtlingCore"].DropChance = 50f;
			
			//ITEM BEAR DAMAGE 1
			ItemManager.Item Bear_Attack1 = new ItemManager.Item("mar_biomejungle", "Bear_Attack1", "assets");
			// The bear has five attack items, numbered 1 to 5.
			Bear_Attack1.Name.English("Bear Attack 1");
			Bear_Attack1.Description.English("Bear Attack 1");
			Bear_Attack1.Configurable = ItemManager.Configurability.Stats;

			//ITEM BEAR DAMAGE 2
			ItemManager.Item Bear_Attack2 =
				new ItemManager.Item("mar_biomejungle", "Bear_Attack2", "assets");
			Bear_Attack2.Name.English("Bear Attack 2");
			Bear_Attack2.Description.English("Bear Attack 2");
			Bear_Attack2.Configurable = ItemManager.Configurability.Stats;

			//ITEM BEAR DAMAGE 3
			ItemManager.Item Bear_Attack3 =
				new ItemManager.Item("mar_biomejungle", "Bear_Attack3", "assets");
			Bear_Attack3.Name.English("Bear Attack 3");
			Bear_Attack3.Description.English("Bear Attack 3");
			Bear_Attack3.Configurable = ItemManager.Configurability.Stats;
			
			//ITEM BEAR DAMAGE 4
			ItemManager.Item Bear_Attack4 =
				new ItemManager.Item("mar_biomejungle", "Bear_Attack4", "assets");
			Bear_Attack4.Name.English("Bear Attack 4");
			Bear_Attack4.Description.English("Bear Attack 4");
			Bear_Attack4.Configurable = ItemManager.Configurability.Stats;

			//ITEM BEAR DAMAGE 5
			ItemManager.Item Bear_Attack5 =
				new ItemManager.Item("mar_biomejungle", "Bear_Attack5", "assets");
			Bear_Attack5.Name.English("Bear Attack 5");
			Bear_Attack5.Description.English("Bear Attack 5");
			// Last bear attack. Its ragdoll and six sound prefabs follow.
			Bear_Attack5.Configurable = ItemManager.Configurability.Stats;
			

			//ITEM BEAR RAGDOLL
			GameObject JungleBearRAG =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "JungleBearRAG", "assets");
			
			
			//BEAR SFX STUFF
			GameObject sfx_junglebear_attack1 =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_junglebear_attack1", "assets");

			// Bear sound prefabs carry a "junglebear" infix, which keeps them apart from the
			// cougar sounds registered earlier.
			GameObject sfx_junglebear_attack2 =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_junglebear_attack2", "assets");

			GameObject sfx_junglebear_attack_hit =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_junglebear_attack_hit", "assets");

			GameObject sfx_junglebear_death =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_junglebear_death", "assets");

			GameObject sfx_junglebear_hit =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_junglebear_hit", "assets");

			// Idle sound for the bear. Each of the six bear sound prefabs is registered
			// separately.
			GameObject sfx_junglebear_idle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_junglebear_idle", "assets");
			
			//GNOME STUFF
			
			//CREATURE GNOMEARCHER
			Creature GnomeArcher = new Creature("mar_biomejungle", "GnomeArcher", "assets")
			.ConfigureBiomeRaw(1024, true)
			.ConfigureSpawnArea(SpawnArea.Everywhere, true)
			.ConfigureRequiredAltitude(new Range(1f, 1000f), true)
			.ConfigureForestSpawn(Forest.Both, true)
			.ConfigureSpawnInterval(600, true)
			.ConfigureSpawnChance(15f, true)
			.ConfigureGroupSize(new Range(1f, 1f), true)
			.ConfigureSpawnRadius(new Range(30f, 60f), true)
			.ConfigureGroupRadius(4f, true)
			.ConfigureSpawnTime(SpawnTime.Day, true)
			.ConfigureMaximum(4, true)
			.EnableSpawning(true, true)
			.EnableStars(true, true)
			.ConfigureHealth(300f, true)
			.ConfigureRegenAllHpTime(120f, true);
			// All four gnome types share spawn chance 15, group radius 4 and maximum 4, compared
			// with chance 20 and radius 8 for the panther.
			GnomeArcher.Localize()
			.Portuguese_Brazilian("Gnomo Arqueiro")
			.English("Gnome Archer");

			//CREATURE GNOMEARCHER DROPS
			var drops5 = GnomeArcher.ConfigureDrops();

			// Coins for gnomes follow the same 10 to 20 rule as the beasts.
			drops5["Coins"].Amount = new Range(10, 20);
			drops5["Coins"].DropChance = 100f;
			
			// "GoldOre" is the same name as the item created later in this method. The blast
			// furnace conversion also uses that name as its input, so renaming the item means
			// updating every one of these strings.
			drops5["GoldOre"].Amount = new Range(1, 1);
			// 25 is a quarter of the coin value and half the SurtlingCore value used by the
			// beasts.
			drops5["GoldOre"].DropChance = 25f;
			
			//ITEM ARBALEST ARROW ATTACK
			ItemManager.Item GnomeArbalest_shoot = new ItemManager.Item("mar_biomejungle", "GnomeArbalest_shoot", "assets");
			// The archer has a single attack item, the shot. The projectile it fires is registered
			// separately, as a plain prefab.
			GnomeArbalest_shoot.Name.English("GnomeArcher Attack");
			GnomeArbalest_shoot.Description.English("GnomeArcher Attack");
			// Stats, like every other creature attack item.
			GnomeArbalest_shoot.Configurable = ItemManager.Configurability.Stats;
			
			//ARROW DAMAGE AND PROJECTILE
			GameObject GnomeArbalest_projectile =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "GnomeArbalest_projectile", "assets");

			//ITEM ARBALEST RAGDOLL
			GameObject GnomeArcherRAG =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "GnomeArcherRAG", "assets");
			
			//CREATURE GNOMEFIGHTER
			Creature GnomeFighter = new Creature("mar_biomejungle", "GnomeFighter", "assets")
			.ConfigureBiomeRaw(1024, true)
			.ConfigureSpawnArea(SpawnArea.Everywhere, true)
			.ConfigureRequiredAltitude(new Range(1f, 1000f), true)
			.ConfigureForestSpawn(Forest.Both, true)
			.ConfigureSpawnInterval(600, true)
			.ConfigureSpawnChance(15f, true)
			.ConfigureGroupSize(new Range(1f, 1f), true)
			.ConfigureSpawnRadius(new Range(30f, 60f), true)
			.ConfigureGroupRadius(4f, true)
			.ConfigureSpawnTime(SpawnTime.Day, true)
			.ConfigureMaximum(4, true)
			.EnableSpawning(true, true)
			.EnableStars(true, true)
			.ConfigureHealth(300f, true)
			.ConfigureRegenAllHpTime(120f, true);
			// The fighter chain repeats the archer's values exactly.
			GnomeFighter.Localize()
			.Portuguese_Brazilian("Gnomo Lutador")
			.English("Gnome Fighter");

			//CREATURE GNOMEFIGHTER DROPS
			var drops6 = GnomeFighter.ConfigureDrops();

			// The fighter's drops match the archer's: coins plus GoldOre.
			drops6["Coins"].Amount = new Range(10, 20);
			drops6["Coins"].DropChance = 100f;
			
			// One GoldOre, as for every gnome.
			drops6["GoldOre"].Amount = new Range(1, 1);
			drops6["GoldOre"].DropChance = 25f;

			//ITEM GNOMEFIGHTER DAMAGE 1
			ItemManager.Item GnomeFighter_Atk1 = new ItemManager.Item("mar_biomejungle", "GnomeFighter_Atk1", "assets");
			// The fighter has two attack items, Atk1 and Atk2.
			GnomeFighter_Atk1.Name.English("GnomeFighter Atk1");
			GnomeFighter_Atk1.Description.English("GnomeFighter Atk1");
			GnomeFighter_Atk1.Configurable = ItemManager.Configurability.Stats;
			
			//ITEM GNOMEFIGHTER DAMAGE 2
			ItemManager.Item GnomeFighter_Atk2 = new ItemManager.Item("mar_biomejungle", "GnomeFighter_Atk2", "assets");
			GnomeFighter_Atk2.Name.English("GnomeFighter Atk2");
			GnomeFighter_Atk2.Description.English("GnomeFighter Atk2");
			GnomeFighter_Atk2.Configurable = ItemManager.Configurability.Stats;

			//ITEM GNOMEFIGHTER RAGDOLL
			GameObject GnomeFighterRAG =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "GnomeFighterRAG", "assets");
			
			//CREATURE GNOMEPRIEST
			Creature GnomePriest = new Creature("mar_biomejungle", "GnomePriest", "assets")
			.ConfigureBiomeRaw(1024, true)
			.ConfigureSpawnArea(SpawnArea.Everywhere, true)
			.ConfigureRequiredAltitude(new Range(1f, 1000f), true)
			.ConfigureForestSpawn(Forest.Both, true)
			.ConfigureSpawnInterval(600, true)
			.ConfigureSpawnChance(15f, true)
			.ConfigureGroupSize(new Range(1f, 1f), true)
			.ConfigureSpawnRadius(new Range(30f, 60f), true)
			.ConfigureGroupRadius(4f, true)
			.ConfigureSpawnTime(SpawnTime.Day, true)
			.ConfigureMaximum(4, true)
			.EnableSpawning(true, true)
			.EnableStars(true, true)
			.ConfigureHealth(300f, true)
			.ConfigureRegenAllHpTime(120f, true);
			// The priest chain also repeats the archer's values.
			GnomePriest.Localize()
			.Portuguese_Brazilian("Gnomo Sacerdote")
			.English("Gnome Priest");

			//CREATURE GNOMEPRIEST DROPS
			var drops7 = GnomePriest.ConfigureDrops();

			// Same coin rule as the other gnomes.
			drops7["Coins"].Amount = new Range(10, 20);
			drops7["Coins"].DropChance = 100f;
			
			// Same GoldOre entry as the other gnomes.
			drops7["GoldOre"].Amount = new Range(1, 1);
			drops7["GoldOre"].DropChance = 25f;
			
			//ITEM PRIEST FIRE 1
			ItemManager.Item Priest_Atk1 = new ItemManager.Item("mar_biomejungle", "Priest_Atk1", "assets");
			// The priest has two attack items but only one projectile prefab, named after the
			// first attack.
			Priest_Atk1.Name.English("GnomePriest Attack1");
			Priest_Atk1.Description.English("GnomePriest Attack1");
			Priest_Atk1.Configurable = ItemManager.Configurability.Stats;
			
			//ITEM PRIEST FIRE 2
			ItemManager.Item Priest_Atk2 = new ItemManager.Item("mar_biomejungle", "Priest_Atk2", "assets");
			// Second priest attack. Its text is set in English only.
			Priest_Atk2.Name.English("GnomePriest Attack2");
			Priest_Atk2.Description.English("GnomePriest Attack2");
			Priest_Atk2.Configurable = ItemManager.Configurability.Stats;
			
			//ITEM PRIEST FIRE DAMAGE AND PROJECTILE
			GameObject Priest_Atk1_Projectile =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "Priest_Atk1_Projectile", "assets");
			
			//ITEM PRIEST RAGDOLL
			GameObject GnomePriestRAG =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "GnomePriestRAG", "assets");
			
			//CREATURE GNOMEWARRIOR
			Creature GnomeWarrior = new Creature("mar_biomejungle", "GnomeWarrior", "assets")
			.ConfigureBiomeRaw(1024, true)
			.ConfigureSpawnArea(SpawnArea.Everywhere, true)
			.ConfigureRequiredAltitude(new Range(1f, 1000f), true)
			.ConfigureForestSpawn(Forest.Both, true)
			.ConfigureSpawnInterval(600, true)
			.ConfigureSpawnChance(15f, true)
			.ConfigureGroupSize(new Range(1f, 1f), true)
			.ConfigureSpawnRadius(new Range(30f, 60f), true)
			.ConfigureGroupRadius(4f, true)
			.ConfigureSpawnTime(SpawnTime.Day, true)
			.ConfigureMaximum(4, true)
			.EnableSpawning(true, true)
			.EnableStars(true, true)
			.ConfigureHealth(300f, true)
			.ConfigureRegenAllHpTime(120f, true);
			// The warrior chain repeats the shared gnome values.
			GnomeWarrior.Localize()
			.Portuguese_Brazilian("Gnomo Guerreiro")
			.English("Gnome Warrior");

			//CREATURE GNOMEWARRIOR DROPS
			var drops8 = GnomeWarrior.ConfigureDrops();

			// Same coin rule again.
			drops8["Coins"].Amount = new Range(10, 20);
			drops8["Coins"].DropChance = 100f;
			
			// Same GoldOre entry, which gives the four gnome types identical drop tables.
			drops8["GoldOre"].Amount = new Range(1, 1);
			drops8["GoldOre"].DropChance = 25f;
			
			//ITEM GNOMEWARRIOR DAMAGE 1
			ItemManager.Item GnomeWarrior_Atk1 = new ItemManager.Item("mar_biomejungle", "GnomeWarrior_Atk1", "assets");
			// The warrior has three attack items, one more than the fighter.
			GnomeWarrior_Atk1.Name.English("GnomeWarrior Atk1");
			GnomeWarrior_Atk1.Description.English("GnomeWarrior Atk1");
			GnomeWarrior_Atk1.Configurable = ItemManager.Configurability.Stats;
			
			//ITEM GNOMEWARRIOR DAMAGE 2
			ItemManager.Item GnomeWarrior_Atk2 = new ItemManager.Item("mar_biomejungle", "GnomeWarrior_Atk2", "assets");
			GnomeWarrior_Atk2.Name.English("GnomeWarrior Atk2");
			GnomeWarrior_Atk2.Description.English("GnomeWarrior Atk2");
			GnomeWarrior_Atk2.Configurable = ItemManager.Configurability.Stats;

			//ITEM GNOMEWARRIOR DAMAGE 3
			ItemManager.Item GnomeWarrior_Atk3 = new ItemManager.Item("mar_biomejungle", "GnomeWarrior_Atk3", "assets");
			// Third and last warrior attack.
			GnomeWarrior_Atk3.Name.English("GnomeWarrior Atk3");
			GnomeWarrior_Atk3.Description.English("GnomeWarrior Atk3");
			GnomeWarrior_Atk3.Configurable = ItemManager.Configurability.Stats;
			
			//ITEM GNOMEWARRIOR RAGDOLL
			GameObject GnomeWarriorRAG =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "GnomeWarriorRAG", "assets");
			
			
			//GNOME SFX STUFF
			GameObject fx_backstab_gnomes =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "fx_backstab_gnomes", "assets");

			// The gnome effect prefabs are registered one by one. Each string is its own key in
			// the bundle.
			GameObject fx_block_camshake_gnomes =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "fx_block_camshake_gnomes", "assets");

			GameObject fx_crit_gnomes =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "fx_crit_gnomes", "assets");

			// fx_gnome_death, sfx_gnomes_death and Gnome_Death are three separate prefabs, each
			// registered under its own exact spelling.
			GameObject fx_gnome_death =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "fx_gnome_death", "assets");

			GameObject fx_gnome_hit =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "fx_gnome_hit", "assets");

			GameObject fx_swing_camshake_gnome =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "fx_swing_camshake_gnome", "assets");

			GameObject sfx_arrow_hit_gnomes =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_arrow_hit_gnomes", "assets");
			    
			// Sound prefabs named for a single gnome and those named for gnomes in general are
			// both kept. The spelling in each string has to match the bundle.
			GameObject sfx_axe_hit_gnome =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_axe_hit_gnome", "assets");

			GameObject sfx_bow_fire_gnome =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_bow_fire_gnome", "assets");

			GameObject sfx_gnome_hurt =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_gnome_hurt", "assets");

			GameObject sfx_gnome_vo_alerted =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_gnome_vo_alerted", "assets");

			GameObject sfx_gnome_vo_idle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_gnome_vo_idle", "assets");

			GameObject sfx_gnomes_death =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_gnomes_death", "assets");

			// Fire sound for the staff, alongside the priest's projectile registered earlier.
			GameObject sfx_staff_fire_gnome =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_staff_fire_gnome", "assets");

			GameObject sfx_wood_blocked_gnome =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_wood_blocked_gnome", "assets");

			GameObject vfx_arrow_hit_gnomes =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_arrow_hit_gnomes", "assets");

			GameObject vfx_blocked_gnome =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_blocked_gnome", "assets");

			GameObject vfx_bow_fire_gnome =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_bow_fire_gnome", "assets");

			GameObject vfx_clubhit_gnome =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_clubhit_gnome", "assets");

			GameObject vfx_corpse_destruction_gnomes =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_corpse_destruction_gnomes", "assets");

			// Last of the shared gnome effect prefabs. It differs only in case and prefix from the
			// two death effects above.
			GameObject Gnome_Death =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "Gnome_Death", "assets");
			
			//IGUANA STUFF

			//CREATURE JUNGLEIGUANA
			Creature JungleIguana = new Creature("mar_biomejungle", "JungleIguana", "assets")
			.ConfigureBiomeRaw(1024, true)
			.ConfigureSpawnArea(SpawnArea.Everywhere, false)
			.ConfigureRequiredAltitude(new Range(1f, 1000f), false)
			.ConfigureForestSpawn(Forest.Both, false)
			.ConfigureSpawnInterval(600, true)
			.ConfigureSpawnChance(20f, true)
			.ConfigureGroupSize(new Range(1f, 1f), true)
			.ConfigureSpawnRadius(new Range(30f, 60f), true)
			.ConfigureGroupRadius(4f, true)
			.ConfigureSpawnTime(SpawnTime.Day, true)
			.ConfigureMaximum(4, true)
			.EnableSpawning(true, true)
			.EnableStars(true, true)
			.ConfigureHealth(300f, true)
			.ConfigureRegenAllHpTime(120f, true);
			// Like the predators, the iguana uses raw biome 1024, but it passes false as the
			// second argument for spawn area, altitude and forest, where they pass true. The
			// values themselves are the same as theirs.
			JungleIguana.Localize()
			.Portuguese_Brazilian("Iguana")
			.English("Iguana");

			//CREATURE JUNGLEIGUANA DROPS
			var drops9 = JungleIguana.ConfigureDrops();

			// The iguana gets the same coin drop as the hostile creatures.
			drops9["Coins"].Amount = new Range(10, 20);
			drops9["Coins"].DropChance = 100f;
			
			// And the same single SurtlingCore at 50.
			drops9["SurtlingCore"].Amount = new Range(1, 1);
			drops9["SurtlingCore"].DropChance = 50f;

			//ITEM IGUANA RAGDOLL
			GameObject JungleIguanaRAG =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "JungleIguanaRAG", "assets");
			
			// IGUANA SFX STUFF
			GameObject sfx_iguana_alerted =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_iguana_alerted", "assets");

			// The iguana has three sound prefabs and a ragdoll, but no attack items.
			GameObject sfx_iguana_idle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_iguana_idle", "assets");

			GameObject sfx_iguana_hit =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_iguana_hit", "assets");
			
			//TORTOISE STUFF

			//CREATURE JUNGLETORTOISE
			Creature JungleTortoise = new Creature("mar_biomejungle", "JungleTortoise", "assets")
			.ConfigureBiomeRaw(1024, true)
			.ConfigureSpawnArea(SpawnArea.Everywhere, false)
			.ConfigureRequiredAltitude(new Range(1f, 1000f), false)
			.ConfigureForestSpawn(Forest.Both, false)
			.ConfigureSpawnInterval(600, true)
			.ConfigureSpawnChance(20f, true)
			.ConfigureGroupSize(new Range(1f, 1f), true)
			.ConfigureSpawnRadius(new Range(30f, 60f), true)
			.ConfigureGroupRadius(4f, true)
			.ConfigureSpawnTime(SpawnTime.Day, true)
			.ConfigureMaximum(4, true)
			.EnableSpawning(true, true)
			.EnableStars(true, true)
			.ConfigureHealth(300f, true)
			.ConfigureRegenAllHpTime(120f, true);
			// The tortoise chain is identical to the iguana's, including the three false
			// arguments.
			JungleTortoise.Localize()
			.Portuguese_Brazilian("Jabuti")
			.English("Tortoise");

			//CREATURE JUNGLETORTOISE DROPS
			var drops10 = JungleTortoise.ConfigureDrops();

			// Same coin entry as the iguana.
			drops10["Coins"].Amount = new Range(10, 20);
			drops10["Coins"].DropChance = 100f;
			
			// Same SurtlingCore entry.
			drops10["SurtlingCore"].Amount = new Range(1, 1);
			drops10["SurtlingCore"].DropChance = 50f;

			//ITEM TORTOISE RAGDOLL
			GameObject JungleTortoiseRAG =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "JungleTortoiseRAG", "assets");
			
			// TORTOISE SFX STUFF
			GameObject sfx_tortoise_death =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_tortoise_death", "assets");

			// The tortoise registers death, hit and idle sounds, while the iguana's three are
			// alerted, idle and hit.
			GameObject sfx_tortoise_hit =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_tortoise_hit", "assets");

			GameObject sfx_tortoise_idle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_tortoise_idle", "assets");
			
			//GOLEM STUFF

			//CREATURE JUNGLE GOLEM
			Creature JungleGolem = new Creature("mar_biomejungle", "JungleGolem", "assets")
			.ConfigureBiomeRaw(1024, true)
			.ConfigureSpawnArea(SpawnArea.Everywhere, false)
			.ConfigureRequiredAltitude(new Range(1f, 1000f), false)
			.ConfigureForestSpawn(Forest.Yes, false)
			.ConfigureSpawnInterval(600, true)
			.ConfigureSpawnChance(20f, true)
			.ConfigureGroupSize(new Range(1f, 1f), true)
			.ConfigureSpawnRadius(new Range(30f, 60f), true)
			.ConfigureGroupRadius(8f, true)
			.ConfigureSpawnTime(SpawnTime.Day, true)
			.ConfigureMaximum(2, true)
			.EnableSpawning(true, true)
			.EnableStars(true, true)
			.ConfigureHealth(1800f, true)
			.ConfigureRegenAllHpTime(120f, true);
			// The golem differs from the other creatures. Its health is 1800, six times the 300
			// used elsewhere. It spawns with Forest.Yes instead of Both, and its maximum is 2.
			// Like the iguana and tortoise, it passes false for spawn area, altitude and forest.
			JungleGolem.Localize()
			.Portuguese_Brazilian("Golem da Selva")
			.English("Jungle Golem");

			//CREATURE JUNGLEGOLEM DROPS
			var drops11 = JungleGolem.ConfigureDrops();

			// Despite the higher health, the golem's drops match the beasts'.
			drops11["Coins"].Amount = new Range(10, 20);
			drops11["Coins"].DropChance = 100f;
			
			// One SurtlingCore at 50.
			drops11["SurtlingCore"].Amount = new Range(1, 1);
			drops11["SurtlingCore"].DropChance = 50f;

			//ITEM GOLEM ATTACK 1
			ItemManager.Item junglegolem_attack1  
				= new ItemManager.Item("mar_biomejungle", "junglegolem_attack1", "assets");
			// The golem has five attack items. The first three are numbered and the last two carry
			// descriptive suffixes.
			junglegolem_attack1.Name.English("Jungle Golem Atk1");
			junglegolem_attack1.Description.English("Jungle Golem Atk1");
			junglegolem_attack1.Configurable = ItemManager.Configurability.Stats;
			
			//ITEM GOLEM ATTACK 2
			ItemManager.Item junglegolem_attack2 =
				new ItemManager.Item("mar_biomejungle", "junglegolem_attack2", "assets");
			junglegolem_attack2.Name.English("Jungle Golem Atk2");
			junglegolem_attack2.Description.English("Jungle Golem Atk2");
			junglegolem_attack2.Configurable = ItemManager.Configurability.Stats;
			
			//ITEM GOLEM ATTACK 3
			ItemManager.Item junglegolem_attack3 =
				new ItemManager.Item("mar_biomejungle", "junglegolem_attack3", "assets");
			junglegolem_attack3.Name.English("Jungle Golem Atk3");
			junglegolem_attack3.Description.English("Jungle Golem Atk3");
			junglegolem_attack3.Configurable = ItemManager.Configurability.Stats;

			//ITEM GOLEM ATTACK 4
			ItemManager.Item junglegolem_attack_doublesmash =
				new ItemManager.Item("mar_biomejungle", "junglegolem_attack_doublesmash", "assets");
			// Fourth golem attack. The item is named after its double smash.
			junglegolem_attack_doublesmash.Name.English("Jungle Golem DoubleSmash");
			junglegolem_attack_doublesmash.Description.English("Jungle Golem DoubleSmash");
			junglegolem_attack_doublesmash.Configurable = ItemManager.Configurability.Stats;
			
			//ITEM GOLEM ATTACK 5
			ItemManager.Item junglegolem_attack_sonicboom =
				new ItemManager.Item("mar_biomejungle", "junglegolem_attack_sonicboom", "assets");
			// Fifth golem attack. The area effect prefab after it is registered as a plain prefab,
			// not as an item.
			junglegolem_attack_sonicboom.Name.English("Jungle Golem SonicBoom");
			junglegolem_attack_sonicboom.Description.English("Jungle Golem SonicBoom");
			junglegolem_attack_sonicboom.Configurable = ItemManager.Configurability.Stats;
			
			//ITEM GOLEM NEGATIVA DAMAGE
			GameObject junglegolem_groundslam_aoe =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "junglegolem_groundslam_aoe", "assets");

			// FAUNA SECTION ------------------------------------------------------------------------

			//ANIMAIS
			
			//MACAW BLUE
			FaunaManager.Fauna JungleMacawBlue =
			new FaunaManager.Fauna("mar_biomejungle", "JungleMacawBlue", "assets")
			.EnableSpawning(true, true)
			.ConfigureBiomeRaw(1024, false)
			.ConfigureGroupSize(new FaunaManager.Range(1, 2), true)
			.ConfigureGroupRadius(8f, true)
			.ConfigureMaximum(14, true)
			.ConfigureSpawnChance(25f, true)
			.ConfigureSpawnInterval(600, true)
			.ConfigureAltitude(new FaunaManager.Range(1f, 1000f), true)
			.ConfigureSpawnAltitude(4f, true)
			.ConfigureSpawnTime(FaunaManager.SpawnTime.Day, true)
			.ConfigureSpawnArea(FaunaManager.SpawnArea.Everywhere, true)
			.ConfigureForest(FaunaManager.Forest.Both, true)
			.ConfigureCanSpawnNearPlayer(false, true)
			.ConfigureSpawnRadius(new FaunaManager.Range(0, 0), false)
			.ConfigureSpawnDistance(10f, false);
			// Fauna uses its own Range and enum types, so they must be written with the
			// FaunaManager prefix. The unqualified Range is aliased to CreatureManager.Range at
			// the top of the file. The chain allows groups of 1 to 2 with a maximum of 14 and
			// disallows spawning near a player. It passes false as the biome call's second
			// argument, where creatures pass true.
			JungleMacawBlue.Localize()
			.Portuguese_Brazilian("Arara Azul")
			.English("Blue Macaw");

			//MACAW BLUE DROPS
			var drops12 = JungleMacawBlue.ConfigureDrops();
			// Fauna drops use FaunaManager.Range too. The blue macaw gives 1 to 3 Wood.
			drops12["Wood"].Amount = new FaunaManager.Range(1, 3);
			drops12["Wood"].DropChance = 100f;
			// and 5 to 10 Stone, both at chance 100.
			drops12["Stone"].Amount = new FaunaManager.Range(5, 10);
			drops12["Stone"].DropChance = 100f;
			
			// Only the blue macaw section registers the shared macaw sound prefab.
			GameObject sfx_macaw_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_macaw_jungle", "assets");
			    
			//MACAW RED
			FaunaManager.Fauna JungleMacawRed =
			new FaunaManager.Fauna("mar_biomejungle", "JungleMacawRed", "assets")
			.EnableSpawning(true, true)
			.ConfigureBiomeRaw(1024, false)
			.ConfigureGroupSize(new FaunaManager.Range(1, 2), true)
			.ConfigureGroupRadius(8f, true)
			.ConfigureMaximum(14, true)
			.ConfigureSpawnChance(25f, true)
			.ConfigureSpawnInterval(600, true)
			.ConfigureAltitude(new FaunaManager.Range(1f, 1000f), true)
			.ConfigureSpawnAltitude(4f, true)
			.ConfigureSpawnTime(FaunaManager.SpawnTime.Day, true)
			.ConfigureSpawnArea(FaunaManager.SpawnArea.Everywhere, true)
			.ConfigureForest(FaunaManager.Forest.Both, true)
			.ConfigureCanSpawnNearPlayer(false, true)
			.ConfigureSpawnRadius(new FaunaManager.Range(0, 0), false)
			.ConfigureSpawnDistance(10f, false);
			// The red macaw chain is identical to the blue one. Only the prefab and its names
			// differ.
			JungleMacawRed.Localize()
			.Portuguese_Brazilian("Arara")
			.English("Macaw");

			//MACAW RED DROPS
			var drops13 = JungleMacawRed.ConfigureDrops();
			// Same Wood and Stone amounts as the blue macaw.
			drops13["Wood"].Amount = new FaunaManager.Range(1, 3);
			drops13["Wood"].DropChance = 100f;
			// Same Stone range of 5 to 10.
			drops13["Stone"].Amount = new FaunaManager.Range(5, 10);
			drops13["Stone"].DropChance = 100f;
			    
			//TOUCAN
			FaunaManager.Fauna JungleToucan =
			new FaunaManager.Fauna("mar_biomejungle", "JungleToucan", "assets")
			.EnableSpawning(true, true)
			.ConfigureBiomeRaw(1024, false)
			.ConfigureGroupSize(new FaunaManager.Range(1, 2), true)
			.ConfigureGroupRadius(8f, true)
			.ConfigureMaximum(14, true)
			.ConfigureSpawnChance(25f, true)
			.ConfigureSpawnInterval(600, true)
			.ConfigureAltitude(new FaunaManager.Range(1f, 1000f), true)
			.ConfigureSpawnAltitude(4f, true)
			.ConfigureSpawnTime(FaunaManager.SpawnTime.Day, true)
			.ConfigureSpawnArea(FaunaManager.SpawnArea.Everywhere, true)
			.ConfigureForest(FaunaManager.Forest.Both, true)
			.ConfigureCanSpawnNearPlayer(false, true)
			.ConfigureSpawnRadius(new FaunaManager.Range(0, 0), false)
			.ConfigureSpawnDistance(10f, false);
			// The toucan chain repeats the macaw settings value for value.
			JungleToucan.Localize()
			.Portuguese_Brazilian("Tucano")
			.English("Toucan");

			//TOUCAN DROPS
			var drops14 = JungleToucan.ConfigureDrops();
			// Same Wood and Stone drops as both macaws.
			drops14["Wood"].Amount = new FaunaManager.Range(1, 3);
			drops14["Wood"].DropChance = 100f;
			drops14["Stone"].Amount = new FaunaManager.Range(5, 10);
			drops14["Stone"].DropChance = 100f;
			    
			// The toucan has its own sound prefab, separate from the macaw's.
			GameObject sfx_toucan_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_toucan_jungle", "assets");

			// END FAUNA SECTION --------------------------------------------------------------------
			
			
			//ANTHURIUM TRIBAL SPEAR MATERIAL
			ItemManager.Item Anthurium = new ItemManager.Item("mar_biomejungle", "Anthurium", "assets");
			// The first crafting material. It gets a name and description in both English and
			// Brazilian Portuguese.
			Anthurium.Name.English("Anthurium");
			Anthurium.Name.Portuguese_Brazilian("Antúrio");
			Anthurium.Description.English("Anthurium");
			Anthurium.Description.Portuguese_Brazilian("Antúrio");
			// Materials use Disabled, where the creature attack items use Stats.
			Anthurium.Configurable = ItemManager.Configurability.Disabled;
			
			//VEGETAL FIBER MATERIAL
			ItemManager.Item VegetalFiber =
				new ItemManager.Item("mar_biomejungle", "VegetalFiber", "assets");
			// Second material, set up in the same way as Anthurium.
			VegetalFiber.Name.English("Vegetal Fiber");
			VegetalFiber.Name.Portuguese_Brazilian("Fibra Vegetal");
			VegetalFiber.Description.English("Vegetal Fiber");
			VegetalFiber.Description.Portuguese_Brazilian("Fibra Vegetal");
			// Disabled again, like every material in this method.
			VegetalFiber.Configurable = ItemManager.Configurability.Disabled;
			
			//VEGETAL PREFABS
			//TREES PJ
			GameObject JungleTree1 = 
				ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "JungleTree1", "assets");
			
			// The tree prefabs are registered under the same strings that the biome's
			// AddVegetation calls use, such as JungleTree1 and JungleTree2. Those strings and
			// these must stay in step, or the vegetation entries name prefabs that were never
			// registered.
			GameObject JungleTree1Stub = 
				ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "JungleTree1Stub", "assets");
			
			// JungleTree2 is the second large tree named in the vegetation list.
			GameObject JungleTree2 = 
				ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "JungleTree2", "assets");
			
			// The stub and log prefabs are not in the vegetation list, but they are still
			// registered here by name.
			GameObject JungleTree2Stub = 
				ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "JungleTree2Stub", "assets");
			
			GameObject JungleTree_log = 
				ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "JungleTree_log", "assets");
			
			// A half log is registered separately from the full log.
			GameObject JungleTree_log_half = 
				ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "JungleTree_log_half", "assets");
			
			//TREES PP PRIMARY SMALL
			GameObject JungleTree1_small_1 = 
				ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "JungleTree1_small1", "assets");
			
			// The local variable has an extra underscore, but the string "JungleTree1_small2" is
			// the key, and it matches the vegetation entry.
			GameObject JungleTree1_small_2 = 
				ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "JungleTree1_small2", "assets");
			
			//BUSHES PJ PRIMARY
			GameObject AnthuriumBrush = 
				ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "AnthuriumBrush", "assets");
			
			//BUSHES PP PRIMARY
			GameObject Heliconia = 
				ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "Heliconia", "assets");
			
			//TOOLS AND WEAPONS
			//GOLD SWORD
			ItemManager.Item GoldSword_Jungle =
			new ItemManager.Item("mar_biomejungle", "GoldSword_Jungle", "assets");
			// The gold weapons get names and descriptions in both languages, unlike the creature
			// attack items.
			GoldSword_Jungle.Name.English("Jungle Gold Sword");
			GoldSword_Jungle.Name.Portuguese_Brazilian("Espada Selvagem de Ouro");
			GoldSword_Jungle.Description.English("Jungle Gold Sword");
			GoldSword_Jungle.Description.Portuguese_Brazilian("Espada Selvagem de Ouro");
			// The recipe requires the Forge at level 1.
			GoldSword_Jungle.Crafting.Add(ItemManager.CraftingTable.Forge, 1);
			// The base recipe costs one each of four vanilla materials: Wood, Resin, Coal and
			// Stone.
			GoldSword_Jungle.RequiredItems.Add("Wood", 1);
			GoldSword_Jungle.RequiredItems.Add("Resin", 1);
			GoldSword_Jungle.RequiredItems.Add("Coal", 1);
			GoldSword_Jungle.RequiredItems.Add("Stone", 1);
			// The upgrade requirements repeat the same four materials, one each.
			GoldSword_Jungle.RequiredUpgradeItems.Add("Wood", 1);
			GoldSword_Jungle.RequiredUpgradeItems.Add("Resin", 1);
			GoldSword_Jungle.RequiredUpgradeItems.Add("Coal", 1);
			GoldSword_Jungle.RequiredUpgradeItems.Add("Stone", 1);
			
			//GOLD SHIELD
			ItemManager.Item GoldShield_Jungle =
				new ItemManager.Item("mar_biomejungle", "GoldShield_Jungle", "assets");
			// The shield follows the sword's pattern exactly.
			GoldShield_Jungle.Name.English("Jungle Gold Shield");
			GoldShield_Jungle.Name.Portuguese_Brazilian("Escudo Selvagem de Ouro");
			GoldShield_Jungle.Description.English("Jungle Gold Shield");
			GoldShield_Jungle.Description.Portuguese_Brazilian("Escudo Selvagem de Ouro");
			// Forge level 1, the same as the sword.
			GoldShield_Jungle.Crafting.Add(ItemManager.CraftingTable.Forge, 1);
			// Same four materials at one each.
			GoldShield_Jungle.RequiredItems.Add("Wood", 1);
			GoldShield_Jungle.RequiredItems.Add("Resin", 1);
			GoldShield_Jungle.RequiredItems.Add("Coal", 1);
			GoldShield_Jungle.RequiredItems.Add("Stone", 1);
			GoldShield_Jungle.RequiredUpgradeItems.Add("Wood", 1);
			GoldShield_Jungle.RequiredUpgradeItems.Add("Resin", 1);
			GoldShield_Jungle.RequiredUpgradeItems.Add("Coal", 1);
			GoldShield_Jungle.RequiredUpgradeItems.Add("Stone", 1);
			
			//GOLD STAFF
			ItemManager.Item GoldStaff_Jungle =
				new ItemManager.Item("mar_biomejungle", "GoldStaff_Jungle", "assets");
			// The staff has the same recipe. Its projectile prefab is registered right after.
			GoldStaff_Jungle.Name.English("Jungle Gold Staff");
			GoldStaff_Jungle.Name.Portuguese_Brazilian("Cajado Selvagem de Ouro");
			GoldStaff_Jungle.Description.English("Jungle Gold Staff");
			GoldStaff_Jungle.Description.Portuguese_Brazilian("Cajado Selvagem de Ouro");
			// Forge level 1.
			GoldStaff_Jungle.Crafting.Add(ItemManager.CraftingTable.Forge, 1);
			// Same four materials at one each.
			GoldStaff_Jungle.RequiredItems.Add("Wood", 1);
			GoldStaff_Jungle.RequiredItems.Add("Resin", 1);
			GoldStaff_Jungle.RequiredItems.Add("Coal", 1);
			GoldStaff_Jungle.RequiredItems.Add("Stone", 1);
			GoldStaff_Jungle.RequiredUpgradeItems.Add("Wood", 1);
			GoldStaff_Jungle.RequiredUpgradeItems.Add("Resin", 1);
			GoldStaff_Jungle.RequiredUpgradeItems.Add("Coal", 1);
			GoldStaff_Jungle.RequiredUpgradeItems.Add("Stone", 1);

			// GOLD STAFF IMPACT PROJECTILE
			GameObject GoldStaff_Projectile =
				ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "GoldStaff_Projectile", "assets");
			
			//GOLD BOW
			ItemManager.Item GoldBow_Jungle =
				new ItemManager.Item("mar_biomejungle", "GoldBow_Jungle", "assets");
			// The bow has the same Forge recipe and costs.
			GoldBow_Jungle.Name.English("Jungle Gold Bow");
			GoldBow_Jungle.Name.Portuguese_Brazilian("Arco Selvagem de Ouro");
			GoldBow_Jungle.Description.English("Jungle Gold Bow");
			GoldBow_Jungle.Description.Portuguese_Brazilian("Arco Selvagem de Ouro");
			// Forge level 1.
			GoldBow_Jungle.Crafting.Add(ItemManager.CraftingTable.Forge, 1);
			GoldBow_Jungle.RequiredItems.Add("Wood", 1);
			GoldBow_Jungle.RequiredItems.Add("Resin", 1);
			GoldBow_Jungle.RequiredItems.Add("Coal", 1);
			GoldBow_Jungle.RequiredItems.Add("Stone", 1);
			GoldBow_Jungle.RequiredUpgradeItems.Add("Wood", 1);
			GoldBow_Jungle.RequiredUpgradeItems.Add("Resin", 1);
			GoldBow_Jungle.RequiredUpgradeItems.Add("Coal", 1);
			GoldBow_Jungle.RequiredUpgradeItems.Add("Stone", 1);
			
			//GOLD ARROW
			ItemManager.Item GoldArrow_Jungle =
				new ItemManager.Item("mar_biomejungle", "GoldArrow_Jungle", "assets");
			// The arrow's recipe is identical to the weapons'. Its projectile prefab follows.
			GoldArrow_Jungle.Name.English("Jungle Gold Arrow");
			GoldArrow_Jungle.Name.Portuguese_Brazilian("Flecha Selvagem de Ouro");
			GoldArrow_Jungle.Description.English("Jungle Gold Arrow");
			GoldArrow_Jungle.Description.Portuguese_Brazilian("Flecha Selvagem de Ouro");
			// Forge level 1, like the four other gold items.
			GoldArrow_Jungle.Crafting.Add(ItemManager.CraftingTable.Forge, 1);
			GoldArrow_Jungle.RequiredItems.Add("Wood", 1);
			GoldArrow_Jungle.RequiredItems.Add("Resin", 1);
			GoldArrow_Jungle.RequiredItems.Add("Coal", 1);
			GoldArrow_Jungle.RequiredItems.Add("Stone", 1);
			GoldArrow_Jungle.RequiredUpgradeItems.Add("Wood", 1);
			GoldArrow_Jungle.RequiredUpgradeItems.Add("Resin", 1);
			GoldArrow_Jungle.RequiredUpgradeItems.Add("Coal", 1);
			GoldArrow_Jungle.RequiredUpgradeItems.Add("Stone", 1);
			
			//GOLD ARROW PROJECTILE
			GameObject GoldArrow_Projectile =
				ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "GoldArrow_Projectile", "assets");
			
			//JUNGLE WEAPONS EFFECTS
			//SHIELD CAM SHAKE
			GameObject fx_block_camshake_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "fx_block_camshake_jungle", "assets");
			
			//BOMB EFFECT
			GameObject fx_GoldStaff_Explosion =
				ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "fx_GoldStaff_Explosion", "assets");
			    
			//HIT CAM SHAKE   
			GameObject fx_hit_camshake_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "fx_hit_camshake_jungle", "assets");
			    
			//SWING CAM SHAKE
			GameObject fx_swing_camshake_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "fx_swing_camshake_jungle", "assets");
			    
			//ARROW HIT
			GameObject sfx_arrow_hit_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_arrow_hit_jungle", "assets");
			    
			//BOMB THROW    
			GameObject sfx_bomb_throw_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_bomb_throw_jungle", "assets");
			    
			//BOW DRAW
			GameObject sfx_bow_draw_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_bow_draw_jungle", "assets");

			//BOW FIRE
			GameObject sfx_bow_fire_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_bow_fire_jungle", "assets");
			    
			//MACE HIT 
			GameObject sfx_club_hit_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_club_hit_jungle", "assets");
			   
			//MACE SWING
			GameObject sfx_club_swing_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_club_swing_jungle", "assets");
			    
			//FIRE STAFF LAUNCH
			GameObject sfx_firestaff_launch_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_firestaff_launch_jungle", "assets");
			    
			//METAL BLOCKED
			GameObject sfx_metal_blocked_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_metal_blocked_jungle", "assets");
			    
			//SWORD HIT
			GameObject sfx_sword_hit_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_sword_hit_jungle", "assets");
			    
			//SWORD SWING
			GameObject sfx_sword_swing_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_sword_swing_jungle", "assets");
			    
			//WOOD BLOCKED
			GameObject sfx_wood_blocked_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_wood_blocked_jungle", "assets");
			    
			//BLOCK SPARKS
			GameObject vfx_blocked_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_blocked_jungle", "assets");
			    
			//CLUB HIT
			GameObject vfx_clubhit_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_clubhit_jungle", "assets");
			    
			//HIT SPARKS
			GameObject vfx_HitSparks_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_HitSparks_jungle", "assets");
			    
			//ARROW HIT EFFECT
			GameObject vfx_arrowhit_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_arrowhit_jungle", "assets");
			    
			//BOW FIRE EFFECT
			GameObject vfx_bow_fire_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_bow_fire_jungle", "assets");
			
			//GOLD ORE
			ItemManager.Item GoldOre =
				new ItemManager.Item("mar_biomejungle", "GoldOre", "assets");
			// This item's name is the string used by the gnome drop tables and by the conversion
			// input below.
			GoldOre.Name.English("Gold Ore");
			GoldOre.Description.English("Gold Ore");
			// Disabled, like the other materials.
			GoldOre.Configurable = ItemManager.Configurability.Disabled;

			//GOLD BAR
			ItemManager.Item GoldBar =
				new ItemManager.Item("mar_biomejungle", "GoldBar", "assets");
			// GoldBar is the output of the conversion created just below.
			GoldBar.Name.English("Gold Bar");
			GoldBar.Description.English("Gold Bar");
			// Disabled, like GoldOre.
			GoldBar.Configurable = ItemManager.Configurability.Disabled;
			
			//GOLD ORE INTO GOLD BAR
			ItemManager.Conversion GoldConversion = new ItemManager.Conversion(GoldBar);
			// The output is the GoldBar item object passed to the constructor. The input is given
			// only by name, so this string must match the ore item created above.
			GoldConversion.Input = "GoldOre";
			// The smelting runs in the blast furnace.
			GoldConversion.Piece = ItemManager.ConversionPiece.BlastFurnace;
			
			//WOOD OR ORE
			ItemManager.Item JungleWood =
				new ItemManager.Item("mar_biomejungle", "JungleWood", "assets");
			// JungleWood is the material the wood stack piece costs.
			JungleWood.Name.English("Jungle Wood");
			JungleWood.Description.English("Jungle Wood");
			JungleWood.Name.Portuguese_Brazilian("Madeira da Selva");
			JungleWood.Description.Portuguese_Brazilian("Madeira da Selva");
			// Disabled, like the other materials.
			JungleWood.Configurable = ItemManager.Configurability.Disabled;

			//WOOD STAK
			var piece_JungleWood_Logs = new PieceManager.BuildPiece("mar_biomejungle",
				"JungleeWood_Stack", "assets");

			// The piece goes into a custom category called BiomeJungle.
			piece_JungleWood_Logs.Category.Set("BiomeJungle");
			// CraftingTable.None means no crafting station is required to build the piece.
			piece_JungleWood_Logs.Crafting.Set(PieceManager.CraftingTable.None);
			// The piece's names and descriptions are set in both languages.
			piece_JungleWood_Logs.Name.English("Jungle Wood Stak");
			piece_JungleWood_Logs.Name.Portuguese_Brazilian("Pilha de Madeira da Selva");
			piece_JungleWood_Logs.Description.Portuguese_Brazilian("Pilha de Madeira da Selva");
			piece_JungleWood_Logs.Description.English("Jungle Wood Stak");
			// The cost is 50 JungleWood, looked up by the name of the item registered just above.
			// The third argument is true.
			piece_JungleWood_Logs.RequiredItems.Add("JungleWood", 50, true);

			//TREE FALL SFX
			GameObject sfx_tree_fall_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_tree_fall_jungle", "assets");

			//TREE HIT SFX
			GameObject sfx_tree_hit_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_tree_hit_jungle", "assets");

			//WOOD BREAK SFX
			GameObject sfx_wood_break_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_wood_break_jungle", "assets");

			//BUSH HIT SFX
			GameObject sfx_bush_hit_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_bush_hit_jungle", "assets");

			//PICKABLE PICK SFX
			GameObject sfx_pickable_pick_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_pickable_pick_jungle", "assets");

			//TREE FALL HIT SFX
			GameObject sfx_tree_fall_hit_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_tree_fall_hit_jungle", "assets");
			
			//BUILD HAML WOOD SFX
			GameObject sfx_build_hammer_wood_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_build_hammer_wood_jungle", "assets");
			
			//WOOD DESTROYED SFX
			GameObject sfx_wood_destroyed_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "sfx_wood_destroyed_jungle", "assets");



			//SAWDUST
			GameObject vfx_SawDust_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_SawDust_jungle", "assets");

			//FIRE TREE CUT
			GameObject vfx_firetreecut_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_firetreecut_jungle", "assets");

			//TREE BEECH SMALL DESTROY
			GameObject vfx_beech_small_destroy_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_beech_small_destroy_jungle", "assets");

			//BUSH DESTROYED HEAT
			GameObject vfx_bush_destroyed_heath_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_bush_destroyed_heath_jungle", "assets");

			//BUSH LEAF PUFF HEAT
			GameObject vfx_bush_leaf_puff_heath_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_bush_leaf_puff_heath_jungle", "assets");

			//BUSH DESTROYED
			GameObject vfx_bush_destroyed_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_bush_destroyed_jungle", "assets");

			//BUSH LEAF PUFF
			GameObject vfx_bush_leaf_puff_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_bush_leaf_puff_jungle", "assets");

			//PICKABLE PICK
			GameObject vfx_pickable_pick_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_pickable_pick_jungle", "assets");

			//FIR LOG DESTROY
			GameObject vfx_firlogdestroyed_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_firlogdestroyed_jungle", "assets");

			//FIR LOG DESTROY HALF
			GameObject vfx_firlogdestroyed_half_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_firlogdestroyed_half_jungle", "assets");

			//TREE FALL HIT VFX
			GameObject vfx_tree_fall_hit_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_tree_fall_hit_jungle", "assets");

			//PLACE WOOD POLE
			GameObject vfx_Place_wood_pole_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_Place_wood_pole_jungle", "assets");

			//WOOD STACK DESTROYED
			GameObject vfx_wood_stack_destroyed_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_wood_stack_destroyed_jungle", "assets");
			
			//BACKSTAB and CRIT
			GameObject fx_backstab_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "fx_backstab_jungle", "assets");

			// The crit effect is paired with the backstab effect registered just before it.
			GameObject fx_crit_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "fx_crit_jungle", "assets");



			//Water
			GameObject vfx_water_surface_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_water_surface_jungle", "assets");

			// The jungle creature death and hit effects are registered as plain prefabs, like the
			// other effects.
			GameObject vfx_creature_death_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_creature_death_jungle", "assets");

			GameObject vfx_creature_deathsmall_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_creature_deathsmall_jungle", "assets");

			GameObject vfx_creature_hit_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_creature_hit_jungle", "assets");

			// The small and mini corpse destruction effects are two separate prefabs.
			GameObject vfx_corpse_destruction_small_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_corpse_destruction_small_jungle", "assets");

			// Last effect prefab before the locations.
			GameObject vfx_corpse_destruction_mini_jungle =
			ItemManager.PrefabManager.RegisterPrefab("mar_biomejungle", "vfx_corpse_destruction_mini_jungle", "assets");
			
			// LocationManager takes the game's own Heightmap enums, so the same raw 1024 is cast
			// here instead of passed as an int. The mine is placed 500 to 10000 from the world
			// centre, at altitude 2 to 400, with its area cleared and at least 150 from others of
			// its group. It is attempted up to 400 times.
			LocationManager.Location MineJungle = new LocationManager.Location("mar_biomejungle", "LocationMineJungle", "assets")
			{
				Biome = (Heightmap.Biome)1024,
				SpawnArea = Heightmap.BiomeArea.Everything,
				Rotation = LocationManager.Rotation.Random,
				Prioritize = true,
				ClearArea = true,
				SnapToWater = false,
				SpawnDistance = new LocationManager.Range(500, 10000),
				SpawnAltitude = new LocationManager.Range(2, 400),
				MinimumDistanceFromGroup = 150,
				ForestThreshold = new LocationManager.Range(0, 5),
				CanSpawn = true,
				Count = 400,
				Unique = false,
			};
			// Settings identical to the mine's, except for a count of 300 instead of 400.
			LocationManager.Location JungleRuin = new LocationManager.Location("mar_biomejungle", "LocationJungleRuin", "assets")
			{
				Biome = (Heightmap.Biome)1024,
				SpawnArea = Heightmap.BiomeArea.Everything,
				Rotation = LocationManager.Rotation.Random,
				Prioritize = true,
				ClearArea = true,
				SnapToWater = false,
				SpawnDistance = new LocationManager.Range(500, 10000),
				SpawnAltitude = new LocationManager.Range(2, 400),
				MinimumDistanceFromGroup = 150,
				ForestThreshold = new LocationManager.Range(0, 5),
				CanSpawn = true,
				Count = 300,
				Unique = false,
			};
			// The watcher starts only after every registration, so a reload triggered by a file
			// change cannot run while Awake is still setting things up.
			SetupWatcher();
			// PatchAll applies every Harmony patch class in this assembly. It is the last step of
			// Awake.
			_harmony.PatchAll();
		}

		private class ConfigurationManagerAttributes
		{
			public bool? Browsable = false;
		}
		
		
		/// <summary>
		/// Unity calls this when the plugin component is destroyed, so config values changed in
		/// memory are written back to the file.
		/// </summary>
		void OnDestroy()
		{
			Config.Save();
		}
		/// <summary>
		/// Watches BepInEx's config directory for this plugin's file name. Changed, Created and
		/// Renamed events all lead to a reload. No handler is attached for deletion. Events are
		/// routed through BepInEx's synchronizing object so the handler runs on the main thread.
		/// Raising events is switched on last, after the handlers and settings are in place.
		/// </summary>
		private void SetupWatcher()
		{
			FileSystemWatcher watcher = new(BepInEx.Paths.ConfigPath, ConfigFileName);
			watcher.Changed += ReadConfigValues;
			watcher.Created += ReadConfigValues;
			watcher.Renamed += ReadConfigValues;
			// Subfolders are also watched, but the reload only checks the file at the top-level
			// path.
			watcher.IncludeSubdirectories = true;
			watcher.SynchronizingObject = ThreadingHelper.SynchronizingObject;
			watcher.EnableRaisingEvents = true;
		}

		/// <summary>
		/// If the file is missing, for example right after a rename away, the method returns
		/// without reloading. Any exception from Config.Reload is caught and reported as two error
		/// messages, so a badly edited file does not throw out of the watcher callback.
		/// </summary>
		private void ReadConfigValues(object sender, FileSystemEventArgs e) {
			if (!File.Exists(ConfigFileFullPath)) return;
			try
			{
				BiomesJungle.LogDebug("ReadConfigValues called");
				// Reload rereads the file into the entries already bound. ServerSync then sees the
				// new local values.
				Config.Reload();
			}
			catch
			{
				BiomesJungle.LogError($"There was an issue loading your {ConfigFileName}");
				BiomesJungle.LogError("Please check your config entries for spelling and format!");
			}
		}
		
		/// <summary>
		/// Binds one setting and registers it with ConfigSync. The description is tagged according
		/// to the sync flag, and its acceptable values and tags are carried over unchanged. For
		/// example, "Force Server Config" with the default flag becomes "Force Server Config
		/// [Synced with Server]". SynchronizedConfig follows the same flag, so the tag and the
		/// actual behaviour stay in step.
		/// </summary>
		private ConfigEntry<T> config<T>(string group, string name, T value, ConfigDescription description, bool synchronizedSetting = true)
		{
			ConfigDescription extendedDescription =
				new(
					description.Description +
					(synchronizedSetting ? " [Synced with Server]" : " [Not Synced with Server]"),
					description.AcceptableValues, description.Tags);
			// Binding under the same group and name returns the existing entry's value from the
			// file rather than the default.
			ConfigEntry<T> configEntry = Config.Bind(group, name, value, extendedDescription);

			SyncedConfigEntry<T> syncedConfigEntry = ConfigSync.AddConfigEntry(configEntry);
			syncedConfigEntry.SynchronizedConfig = synchronizedSetting;

			return configEntry;
		}
		/// <summary>
		/// String overload. It wraps the text in a ConfigDescription with no acceptable-value range
		/// or tags.
		/// </summary>
		private ConfigEntry<T> config<T>(string group, string name, T value, string description, bool synchronizedSetting = true) =>
			config(group, name, value, new ConfigDescription(description), synchronizedSetting);
		
		/// <summary>
		/// Public entry point to the same helper, so code outside the class can add settings that
		/// follow the same sync rules.
		/// </summary>
		public ConfigEntry<T> ModConfig<T>(string group, string name, T value, string description, bool synchronizedSetting = true) =>
			config(group, name, value, description, synchronizedSetting);
		
		
		
		
		private static int CountZDOs(int prefabHash)
		{
			int count = 0;
			for (int i = 0; i < ZDOMan.instance.m_objectsBySector.Length; i++)
			{
				List<ZDO> list = ZDOMan.instance.m_objectsBySector[i];
				if (list == null)
				{
					continue;
				}
				for (int j = 0; j < list.Count; j++)
				{
					if (list[j].GetPrefab() == prefabHash)
					{
						count++;
					}
				}
			}
			return count;
		}
		/// <summary>
		/// Same full scan as CountZDOs. The result is a world-wide count, not a per-area one.
		/// </summary>
		private static int GetPrefabCount(int prefabHash)
		{
			int count = 0;
			for (int i = 0; i < ZDOMan.instance.m_objectsBySector.Length; i++)
			{
				List<ZDO> list = ZDOMan.instance.m_objectsBySector[i];
				if (list == null)
				{
					continue;
				}
				for (int j = 0; j < list.Count; j++)
				{
					if (list[j].GetPrefab() == prefabHash)
					{
						count++;
					}
				}
			}
			return count;
		}
	}
}
