/*
 * Checks the 14 creature and bird prefabs against the spawn system, their health, drops and
 * localized names, and the per-creature sections of the config file. Spawn finds each entry by
 * name across all spawn lists. The last test shows that a config change reaches the live spawn
 * entry.
 */
using System.IO;
using System.Linq;
using BepInEx.Bootstrap;
using Xunit;

namespace BiomesJungle.Tests;

/// <summary>Creatures and birds: spawn entries, health, drops, names and config entries.</summary>
[Collection("Game")]
public class CreatureTests
{
    /// <summary>
    /// Single fails the test if a name has no entry or more than one across the lists.
    /// </summary>
    private static SpawnSystem.SpawnData Spawn(string name) =>
        SpawnSystem.instance.m_spawnLists.SelectMany(l => l.m_spawners).Single(s => s.m_name == name);

    [Fact]
    public void SpawnSystem_HasAnEntryForEachCreatureAndBird()
    {
        var names = new[] { "JunglePanther", "JungleJaguar", "JungleTiger", "JungleBear", "GnomeArcher", "GnomeFighter",
            "GnomePriest", "GnomeWarrior", "JungleIguana", "JungleTortoise", "JungleGolem", "JungleMacawBlue", "JungleMacawRed", "JungleToucan" };
        // Same requires the spawn entry to hold the very prefab registered in ZNetScene, not a
        // copy.
        Assert.All(names, n => Assert.Same(ZNetScene.instance.GetPrefab(n), Spawn(n).m_prefab));

        var panther = Spawn("JunglePanther");
        Assert.Equal(((Heightmap.Biome)1024, Heightmap.BiomeArea.Everything, true, false, 1, 1, 30f, 60f, 8f),
            (panther.m_biome, panther.m_biomeArea, panther.m_spawnAtDay, panther.m_spawnAtNight, panther.m_groupSizeMin,
             panther.m_groupSizeMax, panther.m_spawnRadiusMin, panther.m_spawnRadiusMax, panther.m_groupRadius));
        Assert.Equal((5, 600f, 20f, 1f, 1000f, true, true, true, 3),
            (panther.m_maxSpawned, panther.m_spawnInterval, panther.m_spawnChance, panther.m_minAltitude, panther.m_maxAltitude,
             panther.m_inForest, panther.m_outsideForest, panther.m_enabled, panther.m_maxLevel));

        var macaw = Spawn("JungleMacawBlue");
        Assert.Equal(((Heightmap.Biome)1024, 1, 2, 14, 25f, 4f, false, 10f, 0f, 0f),
            (macaw.m_biome, macaw.m_groupSizeMin, macaw.m_groupSizeMax, macaw.m_maxSpawned, macaw.m_spawnChance,
             macaw.m_groundOffset, macaw.m_canSpawnCloseToPlayer, macaw.m_spawnDistance, macaw.m_spawnRadiusMin, macaw.m_spawnRadiusMax));

        var golem = Spawn("JungleGolem");
        Assert.Equal((true, false), (golem.m_inForest, golem.m_outsideForest));
        // Golem health is read from the prefab's Character, not from the spawn entry.
        Assert.Equal(1800f, ZNetScene.instance.GetPrefab("JungleGolem").GetComponent<Character>().m_health);
    }

    [Fact]
    public void Creatures_HaveTheirHealthAndDrops()
    {
        var panther = ZNetScene.instance.GetPrefab("JunglePanther");
        Assert.Equal((300f, 120f), (panther.GetComponent<Character>().m_health, panther.GetComponent<Character>().m_regenAllHPTime));
        Assert.Equal(new[] { ("Coins", 10, 20, 1f), ("SurtlingCore", 1, 1, 0.5f) },
            panther.GetComponent<CharacterDrop>().m_drops.Select(d => (d.m_prefab.name, d.m_amountMin, d.m_amountMax, d.m_chance)));
        Assert.Equal(new[] { ("Wood", 1, 3, 1f), ("Stone", 5, 10, 1f) }, ZNetScene.instance.GetPrefab("JungleToucan")
            .GetComponent<CharacterDrop>().m_drops.Select(d => (d.m_prefab.name, d.m_amountMin, d.m_amountMax, d.m_chance)));
    }

    [Theory]
    [InlineData("Portuguese_Brazilian", "Tigre")]
    [InlineData("English", "Tiger")]
    [InlineData("Swedish", "Tiger")]
    public void Names_ReadInEachLanguage_EnglishWhereNoneIsGiven(string language, string expected)
    {
        Localization.instance.SetupLanguage(language);
        // The finally block resets the language to English for the other tests.
        try { Assert.Equal(expected, Localization.instance.Localize(ZNetScene.instance.GetPrefab("JungleTiger").GetComponent<Character>().m_name)); }
        finally { Localization.instance.SetupLanguage("English"); }
    }

    [Fact]
    public void Config_HoldsOnlyConfigurableSettings_AndAChangeReachesTheSpawnEntry()
    {
        // Splitting on '[' leaves each section starting with its name and ']', such as
        // "JunglePanther]".
        var sections = File.ReadAllText(GameFixture.ConfigFile).Split('[');
        var panther = sections.Single(s => s.StartsWith("JunglePanther]"));
        var iguana = sections.Single(s => s.StartsWith("JungleIguana]"));
        var toucan = sections.Single(s => s.StartsWith("JungleToucan]"));
        Assert.All(new[] { "Biome = 1024", "Spawn area = Everywhere", "Altitude min = 1", "Forest = Both", "Maximum = 5", "Health = 300" },
            line => Assert.Contains(line, panther));
        // Settings that are not configurable are left out: the iguana has no area, altitude or
        // forest keys, and the toucan has no biome.
        Assert.All(new[] { "Spawn area", "Altitude min", "Forest" }, key => Assert.DoesNotContain(key, iguana));
        Assert.Contains("Spawn interval = 600", iguana);
        Assert.DoesNotContain("Biome", toucan);
        Assert.Contains("Spawn altitude = 4", toucan);

        // Binding an existing section and key returns the entry already registered, so the default
        // 0 is ignored and the value is restored to 5 afterwards.
        var maximum = Chainloader.PluginInfos["quaririx.BiomesJungle"].Instance.Config.Bind("JunglePanther", "Maximum", 0);
        maximum.Value = 7;
        try { Assert.Equal(7, Spawn("JunglePanther").m_maxSpawned); }
        finally { maximum.Value = 5; }
    }
}
