/*
 * Checks what the plug-in registers in the running game: items, recipes, names, config entries,
 * prefabs, smelting, a build piece and world locations. It reads the shared game that the "Game"
 * collection fixture starts once. Tests that change global state (language, a config value) put it
 * back in a finally block so later tests see the defaults.
 */
using System.IO;
using System.Linq;
using BepInEx.Bootstrap;
using Xunit;

namespace BiomesJungle.Tests;

/// <summary>Items, recipes, extra prefabs, smelting, the wood stack and the locations.</summary>
[Collection("Game")]
public class ItemTests
{
    [Fact]
    public void GoldSword_HasAForgeRecipeAndItsNames()
    {
        // The same object must come back from ObjectDB and ZNetScene, so one prefab instance is
        // registered in both.
        var sword = ObjectDB.instance.GetItemPrefab("GoldSword_Jungle");
        Assert.Same(sword, ZNetScene.instance.GetPrefab("GoldSword_Jungle"));
        // Single fails if no recipe makes the sword or if more than one does.
        var recipe = ObjectDB.instance.m_recipes.Single(r => r.m_item.gameObject == sword);
        Assert.Equal(("forge", 1), (recipe.m_craftingStation.gameObject.name, recipe.m_minStationLevel));
        // Each tuple is name, amount and amount per level; the order must match too, because the
        // sequences are compared item by item.
        Assert.Equal(new[] { ("Wood", 1, 1), ("Resin", 1, 1), ("Coal", 1, 1), ("Stone", 1, 1) },
            recipe.m_resources.Select(r => (r.m_resItem.gameObject.name, r.m_amount, r.m_amountPerLevel)));
        // Anthurium is registered as an item but must get no recipe.
        Assert.DoesNotContain(ObjectDB.instance.m_recipes, r => r.m_item.gameObject.name == "Anthurium");

        var name = sword.GetComponent<ItemDrop>().m_itemData.m_shared.m_name;
        Assert.Equal("Jungle Gold Sword", Localization.instance.Localize(name));
        // The language is global, so finally switches back to English for the other tests.
        Localization.instance.SetupLanguage("Portuguese_Brazilian");
        try
        {
            Assert.Equal("Espada Selvagem de Ouro", Localization.instance.Localize(name));
            Assert.Equal("Gold Ore", Localization.instance.Localize(ObjectDB.instance.GetItemPrefab("GoldOre").GetComponent<ItemDrop>().m_itemData.m_shared.m_name));
        }
        finally { Localization.instance.SetupLanguage("English"); }
    }

    [Fact]
    public void Stats_AreConfigurable_AndAnEditedDamageReachesTheItem()
    {
        // The fixture deletes this file before start-up, so it holds only the defaults the plug-in
        // wrote.
        var text = File.ReadAllText(GameFixture.ConfigFile);
        Assert.Contains("[Pantera_Attack1]", text);
        // Splitting on '[' gives one piece per section, so the Slash check only looks inside the
        // Pantera_Attack1 section.
        Assert.Contains("Slash = 0", text.Split('[').Single(s => s.StartsWith("Pantera_Attack1]")));
        Assert.DoesNotContain("[Anthurium]", text);
        Assert.DoesNotContain("[GoldSword_Jungle]", text);

        // Binding the same section and key returns the plug-in's existing entry, so changing it
        // must update the item's damage at once; the value is reset to 0 afterwards.
        var slash = Chainloader.PluginInfos["quaririx.BiomesJungle"].Instance.Config.Bind("Pantera_Attack1", "Slash", 0f);
        slash.Value = 42f;
        try { Assert.Equal(42f, ObjectDB.instance.GetItemPrefab("Pantera_Attack1").GetComponent<ItemDrop>().m_itemData.m_shared.m_damages.m_slash); }
        finally { slash.Value = 0f; }
    }

    [Fact]
    public void Prefabs_AreInZNetScene_AndTheBlastFurnaceSmeltsGold()
    {
        Assert.NotNull(ZNetScene.instance.GetPrefab("JungleTree1"));
        Assert.NotNull(ZNetScene.instance.GetPrefab("sfx_cougar_alerted"));
        // Single requires the blast furnace to have exactly one conversion.
        var conversion = ZNetScene.instance.GetPrefab("blastfurnace").GetComponent<Smelter>().m_conversion.Single();
        Assert.Equal(("GoldOre", "GoldBar"), (conversion.m_from.gameObject.name, conversion.m_to.gameObject.name));
    }

    [Fact]
    public void Hammer_OffersTheWoodStackInItsOwnTab()
    {
        var table = ObjectDB.instance.GetItemPrefab("Hammer").GetComponent<ItemDrop>().m_itemData.m_shared.m_buildPieces;
        var piece = table.m_pieces.Single(p => p.name == "JungleeWood_Stack").GetComponent<Piece>();
        // The piece's category indexes the table's labels, which gives its tab; Assert.Single then
        // checks that the tab label was added only once.
        Assert.Equal("BiomeJungle", table.m_categoryLabels[(int)piece.m_category]);
        Assert.Single(table.m_categoryLabels, "BiomeJungle");
        Assert.Null(piece.m_craftingStation);
        Assert.Equal(("JungleWood", 50, true), (piece.m_resources.Single().m_resItem.gameObject.name, piece.m_resources[0].m_amount, piece.m_resources[0].m_recover));
        Assert.Equal("Jungle Wood Stak", Localization.instance.Localize(piece.m_name));
    }

    [Fact]
    public void ZoneSystem_HasTheJungleLocations()
    {
        // Keeps only the locations placed in biome 1024.
        var locations = ZoneSystem.instance.m_locations.Where(l => l.m_biome == (Heightmap.Biome)1024).ToList();
        Assert.Equal(new[] { ("LocationMineJungle", 400), ("LocationJungleRuin", 300) }, locations.Select(l => (l.m_prefabName, l.m_quantity)));
        Assert.All(locations, l => Assert.Equal(
            (Heightmap.BiomeArea.Everything, true, true, true, false, 500f, 10000f, 2f, 400f, 150f, 0f, 5f, true, false),
            (l.m_biomeArea, l.m_randomRotation, l.m_prioritized, l.m_clearArea, l.m_snapToWater, l.m_minDistance, l.m_maxDistance,
             l.m_minAltitude, l.m_maxAltitude, l.m_minDistanceFromSimilar, l.m_forestTresholdMin, l.m_forestTresholdMax, l.m_enable, l.m_unique)));
    }
}
