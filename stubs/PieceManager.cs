// Replacement of the PieceManager helper library, written from the plug-in's calls: a build piece
// from the plug-in's bundle into ZNetScene and the Hammer's piece table, under its own build-menu
// tab, with its station, names and requirements.
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using Stubs;
using UnityEngine;

namespace PieceManager
{
    /// <summary>
    /// This stub's enum has only None, while PieceManager's own CraftingTable also lists the game's
    /// crafting stations, such as Workbench and Forge.
    /// </summary>
    public enum CraftingTable { None }

    public class BuildPieceCategory
    {
        internal string Name = "Misc";
        public void Set(string category) => Name = category;
    }

    public class CraftingStationSetting
    {
        internal CraftingTable Table;
        /// <summary>
        /// The stored table is never read in this stub, so a piece gets no crafting station
        /// whatever is set, unlike PieceManager, which gives the piece the chosen station.
        /// </summary>
        public void Set(CraftingTable table) => Table = table;
    }

    public class RequiredResourcesList
    {
        internal readonly List<(string Item, int Amount, bool Recover)> Requirements = new();
        public void Add(string itemName, int amount, bool recover) => Requirements.Add((itemName, amount, recover));
    }

    public class BuildPiece
    {
        private static readonly List<BuildPiece> All = new();
        internal readonly GameObject Prefab;
        public readonly BuildPieceCategory Category = new();
        public readonly CraftingStationSetting Crafting = new();
        public readonly Translations Name, Description;
        public readonly RequiredResourcesList RequiredItems = new();

        public BuildPiece(string assetBundleFileName, string prefabName, string folderName = "assets")
        {
            Prefab = Replacements.Prefab(assetBundleFileName, prefabName, folderName);
            var piece = Prefab.GetComponent<Piece>();
            (Name, Description) = Replacements.Names("piece", prefabName, (name, description) => (piece.m_name, piece.m_description) = (name, description));
            All.Add(this);
        }

        /// <summary>At the game's start-up: each piece into the Hammer's table, one tab per category name.</summary>
        [HarmonyPatch(typeof(ObjectDB), "Awake")]
        private static class Register
        {
            private static void Postfix(ObjectDB __instance)
            {
                var table = __instance.GetItemPrefab("Hammer").GetComponent<ItemDrop>().m_itemData.m_shared.m_buildPieces;
                foreach (var buildPiece in All)
                {
                    var piece = buildPiece.Prefab.GetComponent<Piece>();
                    if (!table.m_categoryLabels.Contains(buildPiece.Category.Name)) table.m_categoryLabels.Add(buildPiece.Category.Name);
                    piece.m_category = (Piece.PieceCategory)table.m_categoryLabels.IndexOf(buildPiece.Category.Name);
                    piece.m_craftingStation = null; // CraftingTable.None, the only table the plug-in names
                    piece.m_resources = buildPiece.RequiredItems.Requirements.Select(r => new Piece.Requirement
                    {
                        m_resItem = ZNetScene.instance.GetPrefab(r.Item).GetComponent<ItemDrop>(),
                        m_amount = r.Amount,
                        m_recover = r.Recover,
                    }).ToArray();
                    if (!table.m_pieces.Contains(buildPiece.Prefab)) table.m_pieces.Add(buildPiece.Prefab);
                }
            }
        }
    }
}
