// Replacement of the ItemManager helper library, written from the plug-in's calls: items from the
// plug-in's bundle into ObjectDB and ZNetScene with their names, forge recipes and configurable
// stats; extra prefabs into ZNetScene; smelter conversions.
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using Stubs;
using UnityEngine;

namespace ItemManager
{
    public enum Configurability { Disabled, Stats }
    public enum CraftingTable { Forge }
    public enum ConversionPiece { BlastFurnace }

    public class CraftingStationList
    {
        internal readonly List<(CraftingTable Table, int Level)> Stations = new();
        public void Add(CraftingTable table, int level) => Stations.Add((table, level));
    }

    public class RequiredResourceList
    {
        internal readonly Dictionary<string, int> Amounts = new();
        public void Add(string itemName, int amount) => Amounts[itemName] = amount;
    }

    public class Item
    {
        private static readonly List<Item> All = new();
        internal readonly GameObject Prefab;
        public readonly Translations Name, Description;
        public readonly CraftingStationList Crafting = new();
        public readonly RequiredResourceList RequiredItems = new();
        public readonly RequiredResourceList RequiredUpgradeItems = new();
        private Configurability _configurable;

        public Item(string assetBundleFileName, string prefabName, string folderName = "assets")
        {
            Prefab = Replacements.Prefab(assetBundleFileName, prefabName, folderName);
            var shared = Prefab.GetComponent<ItemDrop>().m_itemData.m_shared;
            (Name, Description) = Replacements.Names("item", prefabName, (name, description) => (shared.m_name, shared.m_description) = (name, description));
            All.Add(this);
        }

        /// <summary>Stats binds each of the item's damages in the plug-in's config file, a section per item.</summary>
        public Configurability Configurable
        {
            get => _configurable;
            set
            {
                _configurable = value;
                if (value != Configurability.Stats) return;
                var damages = Prefab.GetComponent<ItemDrop>().m_itemData.m_shared.m_damages;
                foreach (var damage in typeof(HitData.DamageTypes).GetFields())
                    Replacements.Setting(Prefab.name, damage.Name.Substring(2, 1).ToUpper() + damage.Name.Substring(3),
                        (float)damage.GetValue(damages), true, v => damage.SetValue(damages, v));
            }
        }

        /// <summary>At the game's start-up: the items and their recipes into ObjectDB.</summary>
        [HarmonyPatch(typeof(ObjectDB), "Awake")]
        private static class Register
        {
            private static void Postfix(ObjectDB __instance)
            {
                foreach (var item in All)
                {
                    if (!__instance.m_items.Contains(item.Prefab)) __instance.m_items.Add(item.Prefab);
                    foreach (var (table, level) in item.Crafting.Stations)
                        __instance.m_recipes.Add(new Recipe
                        {
                            name = "Recipe_" + item.Prefab.name,
                            m_item = item.Prefab.GetComponent<ItemDrop>(),
                            m_craftingStation = ZNetScene.instance.GetPrefab(table.ToString().ToLower()).GetComponent<CraftingStation>(),
                            m_minStationLevel = level,
                            m_resources = item.RequiredItems.Amounts.Keys.Union(item.RequiredUpgradeItems.Amounts.Keys)
                                .Select(name => new Piece.Requirement
                                {
                                    m_resItem = __instance.GetItemPrefab(name).GetComponent<ItemDrop>(),
                                    m_amount = item.RequiredItems.Amounts.TryGetValue(name, out var a) ? a : 0,
                                    m_amountPerLevel = item.RequiredUpgradeItems.Amounts.TryGetValue(name, out var u) ? u : 0,
                                }).ToArray(),
                        });
                }
                foreach (var conversion in Conversion.All)
                    ZNetScene.instance.GetPrefab(conversion.Piece.ToString().ToLower()).GetComponent<Smelter>().m_conversion.Add(
                        new Smelter.ItemConversion
                        {
                            m_from = __instance.GetItemPrefab(conversion.Input).GetComponent<ItemDrop>(),
                            m_to = conversion.Item.Prefab.GetComponent<ItemDrop>(),
                        });
            }
        }
    }

    public static class PrefabManager
    {
        /// <summary>The bundle's prefab; it goes into ZNetScene at the game's start-up.</summary>
        public static GameObject RegisterPrefab(string assetBundleFileName, string prefabName, string folderName = "assets") =>
            Replacements.Prefab(assetBundleFileName, prefabName, folderName);
    }

    /// <summary>A smelter turns the item named by Input into this conversion's item.</summary>
    public class Conversion
    {
        internal static readonly List<Conversion> All = new();
        internal readonly Item Item;
        public string Input = "";
        public ConversionPiece Piece;

        public Conversion(Item item)
        {
            Item = item;
            All.Add(this);
        }
    }
}
