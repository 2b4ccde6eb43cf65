// Stand-in for the game's assembly (global namespace): the classes and members the plug-in, its
// BiomeManager and the replacements use, public and under the game's names. Each method that a
// patch wraps does the game's plain work, so the patch's effect shows through the game's own call;
// those methods are not inlined, so Harmony reaches every call. Game.StartGame is the game's start-up.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;

public static class WorldInfo
{
    public const float WaterLevel = 30f;
}

public static class StringExtensionMethods
{
    /// <summary>A hash that is the same in every run and on every machine.</summary>
    public static int GetStableHashCode(this string str)
    {
        unchecked
        {
            // This stub hashes with a single accumulator that starts at 5381 and, for each
            // character, multiplies by 33 and XORs in the character. The game's version keeps two
            // accumulators that take alternate characters and then combines them, so the hashes
            // here never equal the game's hashes for the same string.
            int hash = 5381;
            foreach (char c in str) hash = hash * 33 ^ c;
            return hash;
        }
    }
}

public static class ZLog
{
    /// <summary>
    /// This stub writes warnings to the console. The game's ZLog sends them to Unity's log.
    /// </summary>
    public static void LogWarning(object o) => Console.WriteLine(o);
}

/// <summary>Named by the plug-in's using alias; it calls none of its members.</summary>
public class StatusEffect { }

public struct Vector2i
{
    public int x, y;
    public Vector2i(int x, int y) { this.x = x; this.y = y; }
}

public class World
{
    public string m_name;
    public int m_seed;
    public bool m_menu;
    public World(string name, int seed, bool menu = false) { m_name = name; m_seed = seed; m_menu = menu; }
}

public class WorldGenerator
{
    public struct RiverPoint { }
    public class River { }

    private static WorldGenerator m_instance;
    public static WorldGenerator instance => m_instance;

    public World m_world;
    private readonly float m_offset0, m_offset1;
    public ReaderWriterLockSlim m_riverCacheLock = new();
    public Dictionary<Vector2i, RiverPoint[]> m_riverPoints = new();
    public List<River> m_rivers = new();
    public List<River> m_streams = new();
    public List<Vector2> m_lakes = new();
    public Vector2i m_cachedRiverGrid = new(-999999, -999999);
    public RiverPoint[] m_cachedRiverPoints;

    private WorldGenerator(World world)
    {
        m_world = world;
        var state = UnityEngine.Random.state;
        UnityEngine.Random.InitState(world.m_seed);
        m_offset0 = UnityEngine.Random.Range(-10000, 10000);
        m_offset1 = UnityEngine.Random.Range(-10000, 10000);
        UnityEngine.Random.state = state;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Initialize(World world) => m_instance = new WorldGenerator(world);

    /// <summary>Finds the lakes: the points of a coarse grid that lie under the water level.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Pregenerate()
    {
        // Only lakes are found here, so m_rivers, m_streams and m_riverPoints stay empty. The
        // game's Pregenerate also lays out rivers and streams after finding lakes.
        m_lakes = new List<Vector2>();
        for (float x = -10000f; x <= 10000f; x += 1000f)
            for (float y = -10000f; y <= 10000f; y += 1000f)
                if (GetBaseHeight(x, y, false) < WorldInfo.WaterLevel) m_lakes.Add(new Vector2(x, y));
    }

    /// <summary>The land before any biome shapes it, in metres: the menu world is flat meadow.</summary>
    public float GetBaseHeight(float wx, float wy, bool menuTerrain)
    {
        if (menuTerrain || m_world.m_menu) return WorldInfo.WaterLevel + 10f;
        float d = Mathf.Sqrt(wx * wx + wy * wy);
        float h = Mathf.PerlinNoise((wx + m_offset0) * 0.0008f, (wy + m_offset1) * 0.0008f) * 120f - 40f
                  + Mathf.PerlinNoise((wx + m_offset1) * 0.004f, (wy + m_offset0) * 0.004f) * 20f;
        if (d > 10000f) h -= (d - 10000f) * 0.1f;
        return WorldInfo.WaterLevel + h;
    }

    /// <summary>The game's biomes by distance from the centre and by height; under water it is ocean.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Heightmap.Biome GetBiome(float wx, float wy, float oceanLevel = 0.02f, bool waterAlwaysOcean = false)
    {
        // This stub ignores oceanLevel and waterAlwaysOcean, and no position ever yields AshLands.
        // The game's generator uses both arguments and does place Ash Lands.
        float h = GetBaseHeight(wx, wy, false) - WorldInfo.WaterLevel;
        float d = Mathf.Sqrt(wx * wx + wy * wy);
        if (h < 0f) return Heightmap.Biome.Ocean;
        if (d > 10000f) return Heightmap.Biome.DeepNorth;
        if (h > 70f) return Heightmap.Biome.Mountain;
        if (d > 7000f) return Heightmap.Biome.Mistlands;
        if (d > 4000f) return Heightmap.Biome.Plains;
        if (d > 2000f) return h < 8f ? Heightmap.Biome.Swamp : Heightmap.Biome.BlackForest;
        return Heightmap.Biome.Meadows;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetHeight(float wx, float wy) => GetBiomeHeight(GetBiome(wx, wy), wx, wy, out _);

    /// <summary>The height a biome gives the land: meadows and swamps are flattened, mountains raised.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetBiomeHeight(Heightmap.Biome biome, float wx, float wy, out Color mask, bool preGeneration = false)
    {
        mask = Color.clear;
        float h = GetBaseHeight(wx, wy, false) - WorldInfo.WaterLevel;
        switch (biome)
        {
            case Heightmap.Biome.Meadows: h = h * 0.5f + 1f; break;
            case Heightmap.Biome.Swamp: h = h * 0.25f - 0.5f; break;
            case Heightmap.Biome.Mountain: h *= 1.5f; break;
        }
        return WorldInfo.WaterLevel + h;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float GetForestFactor(Vector3 pos) =>
        Mathf.PerlinNoise(pos.x * 0.01f, pos.z * 0.01f) * Mathf.PerlinNoise(pos.x * 0.002f, pos.z * 0.002f) * 2.5f;
}

public class Heightmap : MonoBehaviour
{
    [Flags]
    public enum Biome
    {
        None = 0, Meadows = 1, Swamp = 2, Mountain = 4, BlackForest = 8, Plains = 16,
        AshLands = 32, DeepNorth = 64, Ocean = 256, Mistlands = 512,
    }

    [Flags]
    public enum BiomeArea { Edge = 1, Median = 2, Everything = 3 }

    /// <summary>The terrain's vertex colour that tells the ground shader the biome.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Color32 GetBiomeColor(Biome biome) => biome switch
    {
        Biome.Swamp => new Color32(255, 0, 0, 0),
        Biome.Mountain => new Color32(0, 255, 0, 0),
        Biome.BlackForest => new Color32(0, 0, 255, 0),
        Biome.Plains => new Color32(0, 0, 0, 255),
        Biome.AshLands => new Color32(255, 0, 0, 255),
        Biome.DeepNorth => new Color32(0, 255, 0, 255),
        Biome.Mistlands => new Color32(0, 0, 255, 255),
        _ => new Color32(0, 0, 0, 0),
    };

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Biome GetBiome(Vector3 point, float oceanLevel = 0.02f, bool waterAlwaysOcean = false) =>
        WorldGenerator.instance.GetBiome(point.x, point.z, oceanLevel, waterAlwaysOcean);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Biome FindBiome(Vector3 point) => WorldGenerator.instance.GetBiome(point.x, point.z);
}

public class Localization
{
    private static Localization s_instance;
    public static Localization instance => s_instance ??= new Localization();
    public Dictionary<string, string> m_translations = new();

    /// <summary>Loads a language's word table; the replacements add the plug-in's words here.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupLanguage(string language) => m_translations.Clear();

    public void AddWord(string key, string text) => m_translations[key] = text;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string Translate(string word) => m_translations.TryGetValue(word, out var text) ? text : "[" + word + "]";

    public string Localize(string text) => text != null && text.StartsWith("$") ? Translate(text.Substring(1)) : text;
}

public class HitData
{
    public class DamageTypes
    {
        public float m_damage, m_blunt, m_slash, m_pierce, m_chop, m_pickaxe, m_fire, m_frost, m_lightning, m_poison, m_spirit;
    }
}

public class ItemDrop : MonoBehaviour
{
    public class ItemData
    {
        public class SharedData
        {
            public string m_name = "", m_description = "";
            public HitData.DamageTypes m_damages = new();
            public PieceTable m_buildPieces;
        }

        public SharedData m_shared = new();
    }

    public ItemData m_itemData = new();
}

public class Piece : MonoBehaviour
{
    public enum PieceCategory { Misc, Crafting, BuildingWorkbench, Furniture }

    public class Requirement
    {
        public ItemDrop m_resItem;
        public int m_amount = 1, m_amountPerLevel = 1;
        public bool m_recover = true;
    }

    public string m_name = "", m_description = "";
    public PieceCategory m_category;
    public CraftingStation m_craftingStation;
    public Requirement[] m_resources = new Requirement[0];
    public Heightmap.Biome m_onlyInBiome;
}

public class PieceTable : MonoBehaviour
{
    public List<GameObject> m_pieces = new();
    public List<string> m_categoryLabels = new() { "Misc", "Crafting", "Building", "Furniture" };
}

public class CraftingStation : MonoBehaviour
{
    public string m_name = "";
}

public class Recipe : UnityEngine.Object
{
    public ItemDrop m_item;
    public int m_minStationLevel = 1;
    public CraftingStation m_craftingStation;
    public Piece.Requirement[] m_resources = new Piece.Requirement[0];
}

public class Smelter : MonoBehaviour
{
    public class ItemConversion { public ItemDrop m_from, m_to; }
    public List<ItemConversion> m_conversion = new();
}

public class Location : MonoBehaviour { }

public class Character : MonoBehaviour
{
    public string m_name = "";
    public float m_health = 10f;
    public float m_regenAllHPTime = 3600f;
}

public class Humanoid : Character { }

public class CharacterDrop : MonoBehaviour
{
    public class Drop
    {
        public GameObject m_prefab;
        public int m_amountMin = 1, m_amountMax = 1;
        public float m_chance = 1f;
    }

    public List<Drop> m_drops = new();
}

public class Player : Humanoid
{
    public enum PlacementStatus { Valid, WrongBiome }

    public static Player m_localPlayer;
    public static readonly List<Player> s_players = new();
    public bool m_ghostMode;
    public GameObject m_placementGhost;
    public PlacementStatus m_placementStatus;

    private void Awake() => s_players.Add(this);
    private void OnDestroy() => s_players.Remove(this);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSpawned() { }

    /// <summary>A piece limited to some biomes can be placed only where the ground is one of them.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdatePlacementGhost(bool flashGuardStone)
    {
        var piece = m_placementGhost?.GetComponent<Piece>();
        // Only the biome rule is checked here. The game's method also creates and positions the
        // ghost and rejects a placement for other reasons besides the wrong biome.
        m_placementStatus = piece != null && piece.m_onlyInBiome != Heightmap.Biome.None
            && (Heightmap.FindBiome(m_placementGhost.transform.position) & piece.m_onlyInBiome) == 0
            ? PlacementStatus.WrongBiome : PlacementStatus.Valid;
    }

    public bool InGhostMode() => m_ghostMode;

    public static Player GetClosestPlayer(Vector3 point, float maxRange) =>
        s_players.Where(p => Vector3.Distance(p.transform.position, point) < maxRange)
            .OrderBy(p => Vector3.Distance(p.transform.position, point)).FirstOrDefault();
}

public class Plant : MonoBehaviour
{
    public enum Status { Healthy, WrongBiome }

    public Heightmap.Biome m_biome;
    public Status m_status;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateHealth() =>
        m_status = (Heightmap.FindBiome(transform.position) & m_biome) != 0 ? Status.Healthy : Status.WrongBiome;
}

public class Beehive : MonoBehaviour
{
    public Heightmap.Biome m_biome;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CheckBiome() => (Heightmap.FindBiome(transform.position) & m_biome) != 0;
}

public class ZDO
{
    public long m_owner;
    private readonly int m_prefab;
    private readonly Dictionary<int, object> m_values = new();

    public ZDO(int prefab, long owner) { m_prefab = prefab; m_owner = owner; }
    public int GetPrefab() => m_prefab;
    public bool IsOwner() => m_owner == ZDOMan.GetSessionID();
    public void SetOwner(long owner) => m_owner = owner;
    public void Set(string name, bool value) => m_values[name.GetStableHashCode()] = value;
    public void Set(int hash, Vector3 value) => m_values[hash] = value;
    public bool GetBool(string name, bool defaultValue = false) => m_values.TryGetValue(name.GetStableHashCode(), out var v) ? (bool)v : defaultValue;
    public Vector3 GetVec3(int hash, Vector3 defaultValue) => m_values.TryGetValue(hash, out var v) ? (Vector3)v : defaultValue;
}

public static class ZDOVars
{
    public static readonly int s_spawnPoint = "spawnpoint".GetStableHashCode();
}

public class ZDOMan
{
    public static ZDOMan instance;
    public static long m_sessionID = 1;
    public List<ZDO>[] m_objectsBySector = new List<ZDO>[64 * 64];

    public static long GetSessionID() => m_sessionID;

    public ZDO CreateNewZDO(Vector3 position, int prefab)
    {
        var zdo = new ZDO(prefab, m_sessionID);
        int sector = ((int)Math.Floor(position.x / 64f) & 63) * 64 + ((int)Math.Floor(position.z / 64f) & 63);
        (m_objectsBySector[sector] ??= new List<ZDO>()).Add(zdo);
        return zdo;
    }
}

public class ZNetView : MonoBehaviour
{
    /// <summary>While set, new network objects get no ZDO.</summary>
    public static bool m_forceDisableInit;
    private ZDO m_zdo;

    private void Awake()
    {
        if (m_forceDisableInit || ZDOMan.instance == null) return;
        m_zdo = ZDOMan.instance.CreateNewZDO(transform.position, name.Replace("(Clone)", "").GetStableHashCode());
    }

    public bool IsValid() => m_zdo != null;
    public ZDO GetZDO() => m_zdo;
    public bool IsOwner() => m_zdo != null && m_zdo.IsOwner();
    public void ClaimOwnership() => m_zdo?.SetOwner(ZDOMan.GetSessionID());
}

public class ZSyncAnimation : MonoBehaviour
{
    public readonly Dictionary<int, bool> m_bools = new();
    public readonly Dictionary<int, float> m_floats = new();
    public readonly List<string> m_triggers = new();

    public static int GetHash(string name) => name.GetStableHashCode();
    public void SetBool(int hash, bool value) => m_bools[hash] = value;
    public void SetFloat(int hash, float value) => m_floats[hash] = value;
    public void SetTrigger(string name) => m_triggers.Add(name);
}

public class EffectList
{
    public class EffectData { public GameObject m_prefab; public bool m_enabled = true; }

    public EffectData[] m_effectPrefabs = new EffectData[0];

    /// <summary>Places each enabled effect prefab at the point.</summary>
    public GameObject[] Create(Vector3 basePos, Quaternion baseRot, Transform baseParent = null) =>
        m_effectPrefabs.Where(e => e.m_enabled && e.m_prefab != null)
            .Select(e => UnityEngine.Object.Instantiate(e.m_prefab, basePos, baseRot)).ToArray();
}

public class ZNetScene : MonoBehaviour
{
    public static ZNetScene instance;
    public List<GameObject> m_prefabs = new(Game.Prefabs);
    public Dictionary<int, GameObject> m_namedPrefabs = new();

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Awake()
    {
        instance = this;
        foreach (var prefab in m_prefabs) m_namedPrefabs[prefab.name.GetStableHashCode()] = prefab;
    }

    public GameObject GetPrefab(string name) => m_namedPrefabs.TryGetValue(name.GetStableHashCode(), out var p) ? p : null;
}

public class ObjectDB : MonoBehaviour
{
    public static ObjectDB instance;
    public List<GameObject> m_items = Game.Prefabs.Where(p => p.GetComponent<ItemDrop>() != null).ToList();
    public List<Recipe> m_recipes = new();

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Awake() => instance = this;

    public GameObject GetItemPrefab(string name) => m_items.FirstOrDefault(i => i.name == name);
}

public class ZoneSystem : MonoBehaviour
{
    public class ZoneVegetation
    {
        public string m_name = "";
        public GameObject m_prefab;
        public bool m_enable = true, m_blockCheck, m_inForest;
        public float m_min, m_max, m_scaleMin = 1f, m_scaleMax = 1f, m_randTilt;
        public Heightmap.Biome m_biome;
        public Heightmap.BiomeArea m_biomeArea = Heightmap.BiomeArea.Everything;
        public float m_minAltitude, m_maxAltitude, m_minTilt, m_maxTilt, m_maxTerrainDelta;
        public float m_forestTresholdMin, m_forestTresholdMax, m_groupRadius;
        public int m_groupSizeMin = 1, m_groupSizeMax = 1;
    }

    public class ZoneLocation
    {
        public string m_prefabName = "";
        public GameObject m_prefab;
        public bool m_enable = true, m_randomRotation, m_prioritized, m_clearArea, m_snapToWater, m_unique;
        public Heightmap.Biome m_biome;
        public Heightmap.BiomeArea m_biomeArea = Heightmap.BiomeArea.Everything;
        public float m_minDistance, m_maxDistance, m_minAltitude, m_maxAltitude, m_minDistanceFromSimilar;
        public float m_forestTresholdMin, m_forestTresholdMax;
        public int m_quantity;
    }

    public static ZoneSystem instance;
    public List<ZoneVegetation> m_vegetation = new();
    public List<ZoneLocation> m_locations = new();

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Awake() => instance = this;

    public bool GetSolidHeight(Vector3 p, out float height, int hmLayerMask = 1000)
    {
        // This stub always returns true and takes the generator's height, with no raycast or layer
        // mask. The game's GetSolidHeight raycasts against colliders and returns false when
        // nothing is hit.
        height = WorldGenerator.instance.GetHeight(p.x, p.z);
        return true;
    }
}

public class EnvMan : MonoBehaviour
{
    public class EnvSetup { public string m_name = ""; }

    public class EnvEntry
    {
        public string m_environment = "";
        public EnvSetup m_env;
        public float m_weight = 1f;
        public bool m_ashlandsOverride, m_deepnorthOverride;
    }

    public class BiomeEnvSetup
    {
        public string m_name = "";
        public Heightmap.Biome m_biome;
        public List<EnvEntry> m_environments = new();
        public string m_musicDay = "", m_musicNight = "";
    }

    public static EnvMan instance;
    public List<EnvSetup> m_environments = new() { new EnvSetup { m_name = "Clear" }, new EnvSetup { m_name = "LightRain" } };
    public List<BiomeEnvSetup> m_biomes = new();
    public float m_dayLengthSec = 1200f;
    public bool m_debugTimeOfDay;
    public float m_debugTime = 0.5f;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Awake() => instance = this;

    public EnvSetup GetEnv(string name) => m_environments.FirstOrDefault(e => e.m_name == name);

    /// <summary>The day starts at noon; night is the first and last quarter of the day.</summary>
    public static bool IsNight()
    {
        float f = instance.m_debugTimeOfDay ? instance.m_debugTime : (Time.time / instance.m_dayLengthSec + 0.5f) % 1f;
        return f < 0.25f || f > 0.75f;
    }
}

public class ClutterSystem : MonoBehaviour
{
    public class Clutter
    {
        public string m_name = "";
        public bool m_enabled = true, m_onUncleared = true, m_onCleared, m_snapToWater;
        public Heightmap.Biome m_biome;
        public GameObject m_prefab;
        public int m_amount;
        public float m_scaleMin = 1f, m_scaleMax = 1f, m_noiseMin, m_noiseMax = 1f;
        public float m_minAlt, m_maxAlt = 1000f, m_minTilt, m_maxTilt = 90f, m_randomOffset;
    }

    public static ClutterSystem instance;
    public List<Clutter> m_clutter = Game.Prefabs.Where(p => p.name.StartsWith("instanced_"))
        .Select(p => new Clutter { m_name = p.name, m_prefab = p, m_biome = Heightmap.Biome.Meadows, m_amount = 40 }).ToList();

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Awake() => instance = this;
}

public class SpawnSystemList
{
    public List<SpawnSystem.SpawnData> m_spawners = new();
}

public class SpawnSystem : MonoBehaviour
{
    public class SpawnData
    {
        public string m_name = "";
        public bool m_enabled = true;
        public GameObject m_prefab;
        public Heightmap.Biome m_biome;
        public Heightmap.BiomeArea m_biomeArea = Heightmap.BiomeArea.Everything;
        public int m_maxSpawned = 1, m_groupSizeMin = 1, m_groupSizeMax = 1, m_minLevel = 1, m_maxLevel = 1;
        public float m_spawnInterval = 4f, m_spawnChance = 100f, m_spawnDistance = 10f;
        public float m_spawnRadiusMin, m_spawnRadiusMax, m_groupRadius = 3f, m_groundOffset = 0.5f;
        public bool m_spawnAtNight = true, m_spawnAtDay = true, m_inForest = true, m_outsideForest = true, m_canSpawnCloseToPlayer;
        public float m_minAltitude = -1000f, m_maxAltitude = 1000f;
    }

    public static SpawnSystem instance;
    public List<SpawnSystemList> m_spawnLists = new();

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Awake() => instance = this;
}

public class Minimap : MonoBehaviour
{
    public static Minimap instance;
    public int m_textureSize = 128;
    public float m_pixelSize = 160f;
    public Texture2D m_mapTexture, m_forestMaskTexture, m_heightTexture;

    private void Awake()
    {
        instance = this;
        m_mapTexture = new Texture2D(m_textureSize, m_textureSize);
        m_forestMaskTexture = new Texture2D(m_textureSize, m_textureSize);
        m_heightTexture = new Texture2D(m_textureSize, m_textureSize);
    }

    /// <summary>The map's colour of a biome.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Color GetPixelColor(Heightmap.Biome biome) => biome switch
    {
        Heightmap.Biome.Meadows => new Color(0.573f, 0.655f, 0.361f),
        Heightmap.Biome.Swamp => new Color(0.639f, 0.447f, 0.345f),
        Heightmap.Biome.Mountain => new Color(1f, 1f, 1f),
        Heightmap.Biome.BlackForest => new Color(0.420f, 0.455f, 0.247f),
        Heightmap.Biome.Plains => new Color(0.906f, 0.671f, 0.470f),
        Heightmap.Biome.Mistlands => new Color(0.2f, 0.2f, 0.2f),
        Heightmap.Biome.DeepNorth => new Color(0.85f, 0.85f, 1f),
        Heightmap.Biome.Ocean => new Color(0.1f, 0.2f, 0.5f),
        _ => Color.clear,
    };

    /// <summary>The mask the map's ground shader uses for a biome.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Color GetMaskColor(float wx, float wy, float height, Heightmap.Biome biome) => biome switch
    {
        Heightmap.Biome.Meadows => new Color(0.5f, 0f, 0f, 0f),
        Heightmap.Biome.BlackForest => new Color(1f, 0f, 0f, 0f),
        Heightmap.Biome.Plains => new Color(0f, 1f, 0f, 0f),
        Heightmap.Biome.Mistlands => new Color(0f, 0f, 1f, 0f),
        _ => Color.clear,
    };
}

/// <summary>The game's network message: values written and read back in order.</summary>
public class ZPackage
{
    private readonly MemoryStream m_stream = new();
    private readonly BinaryWriter m_writer;
    private readonly BinaryReader m_reader;

    public ZPackage()
    {
        m_writer = new BinaryWriter(m_stream);
        m_reader = new BinaryReader(m_stream);
    }

    public void Write(string data) => m_writer.Write(data);
    public void Write(bool data) => m_writer.Write(data);
    public void Write(int data) => m_writer.Write(data);
    public void SetPos(int pos) => m_stream.Position = pos;
    public string ReadString() => m_reader.ReadString();
    public bool ReadBool() => m_reader.ReadBoolean();
    public int ReadInt() => m_reader.ReadInt32();
}

/// <summary>
/// The game's routed RPC: one instance is one peer's end of the network, the local game's is
/// <see cref="instance"/>. Here peers are linked in memory: Connect joins a client to this server,
/// and each side's m_onNewPeer runs, the client's first.
/// </summary>
public class ZRoutedRpc
{
    public const long Everybody = 0;
    public static ZRoutedRpc instance;
    private static long s_lastId;

    public readonly long m_id = ++s_lastId;
    public bool m_server;
    public readonly List<ZRoutedRpc> m_peers = new();
    public Action<long> m_onNewPeer;
    public string m_disconnectReason;
    private readonly Dictionary<int, Action<long, ZPackage>> m_functions = new();

    public ZRoutedRpc(bool server) => m_server = server;

    public void Register(string name, Action<long, ZPackage> f) => m_functions[name.GetStableHashCode()] = f;

    public void InvokeRoutedRPC(long targetPeerID, string methodName, ZPackage package)
    {
        // Only linked peers are reached here, never the sending instance's own handlers. The
        // game's ZRoutedRpc also runs a call addressed to everybody, or to its own id, on the
        // sending peer.
        foreach (var peer in m_peers.Where(p => targetPeerID == Everybody || p.m_id == targetPeerID).ToList())
            if (peer.m_functions.TryGetValue(methodName.GetStableHashCode(), out var f))
            {
                package.SetPos(0);
                f(m_id, package);
            }
    }

    public void Connect(ZRoutedRpc client)
    {
        m_peers.Add(client);
        client.m_peers.Add(this);
        client.m_onNewPeer?.Invoke(m_id);
        m_onNewPeer?.Invoke(client.m_id);
    }

    /// <summary>Drops a peer; it is told why.</summary>
    public void Disconnect(long peerID, string reason)
    {
        var peer = m_peers.First(p => p.m_id == peerID);
        m_peers.Remove(peer);
        peer.m_peers.Remove(this);
        peer.m_disconnectReason = reason;
        ZLog.LogWarning($"Peer {peerID} disconnected: {reason}");
    }
}

/// <summary>
/// The game's start-up, run by the host after the mod loader: the scene objects in the game's order
/// with the game's own content, the world for a seed, then the local player.
/// </summary>
public static class Game
{
    internal static readonly List<GameObject> Prefabs = new();

    private static GameObject Prefab(string name, params Type[] components)
    {
        var prefab = new GameObject(name);
        foreach (var type in components) prefab.AddPrefabComponent(type);
        Prefabs.Add(prefab);
        return prefab;
    }

    public static void StartGame(int seed)
    {
        Prefabs.Clear();
        foreach (var item in new[] { "Wood", "Resin", "Coal", "Stone", "Coins", "SurtlingCore" })
            Prefab(item, typeof(ItemDrop)).GetComponent<ItemDrop>().m_itemData.m_shared.m_name = "$item_" + item.ToLower();
        var table = new GameObject("_HammerPieceTable");
        Prefab("Hammer", typeof(ItemDrop)).GetComponent<ItemDrop>().m_itemData.m_shared.m_buildPieces =
            (PieceTable)table.AddPrefabComponent(typeof(PieceTable));
        ((CraftingStation)Prefab("forge", typeof(Piece)).AddPrefabComponent(typeof(CraftingStation))).m_name = "$piece_forge";
        Prefab("blastfurnace", typeof(Piece), typeof(Smelter));
        Prefab("instanced_meadows_grass");
        Prefab("instanced_ormbunke");

        Localization.instance.SetupLanguage("English");
        ZDOMan.instance = new ZDOMan();
        ZRoutedRpc.instance = new ZRoutedRpc(true);
        var main = new GameObject("_GameMain");
        main.AddComponent<ZNetScene>();
        main.AddComponent<ObjectDB>();
        main.AddComponent<ZoneSystem>();
        main.AddComponent<EnvMan>();
        main.AddComponent<ClutterSystem>();
        main.AddComponent<SpawnSystem>();
        main.AddComponent<Minimap>();

        WorldGenerator.Initialize(new World("World", seed));
        WorldGenerator.instance.Pregenerate();

        Player.m_localPlayer = new GameObject("Player").AddComponent<Player>();
        Player.m_localPlayer.OnSpawned();
    }
}

namespace SoftReferenceableAssets
{
    /// <summary>The game's asset namespace, which the plug-in imports; it calls none of its members.</summary>
    public static class Runtime { }
}
