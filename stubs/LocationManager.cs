// Replacement of the LocationManager helper library, written from the plug-in's calls: a location
// from the plug-in's bundle, registered in ZNetScene, whose properties become one location entry
// that the game's ZoneSystem gets at its start-up.
using System.Collections.Generic;
using HarmonyLib;
using Stubs;
using UnityEngine;

namespace LocationManager
{
    public enum Rotation { Random }

    public struct Range
    {
        public float min, max;
        public Range(float min, float max) { this.min = min; this.max = max; }
    }

    public class Location
    {
        private static readonly List<Location> All = new();
        private readonly GameObject _prefab;
        public Heightmap.Biome Biome;
        public Heightmap.BiomeArea SpawnArea = Heightmap.BiomeArea.Everything;
        public Rotation Rotation;
        public bool Prioritize, ClearArea, SnapToWater, Unique, CanSpawn = true;
        public Range SpawnDistance = new(0, 10000), SpawnAltitude = new(0, 1000), ForestThreshold = new(0, 5);
        public float MinimumDistanceFromGroup;
        public int Count = 1;

        public Location(string assetBundleFileName, string prefabName, string folderName = "assets")
        {
            _prefab = Replacements.Prefab(assetBundleFileName, prefabName, folderName);
            All.Add(this);
        }

        [HarmonyPatch(typeof(ZoneSystem), "Awake")]
        private static class Register
        {
            private static void Postfix(ZoneSystem __instance)
            {
                foreach (var l in All)
                    __instance.m_locations.Add(new ZoneSystem.ZoneLocation
                    {
                        m_prefabName = l._prefab.name, m_prefab = l._prefab, m_enable = l.CanSpawn,
                        m_biome = l.Biome, m_biomeArea = l.SpawnArea, m_randomRotation = l.Rotation == Rotation.Random,
                        m_prioritized = l.Prioritize, m_clearArea = l.ClearArea, m_snapToWater = l.SnapToWater,
                        m_minDistance = l.SpawnDistance.min, m_maxDistance = l.SpawnDistance.max,
                        m_minAltitude = l.SpawnAltitude.min, m_maxAltitude = l.SpawnAltitude.max,
                        m_minDistanceFromSimilar = l.MinimumDistanceFromGroup,
                        m_forestTresholdMin = l.ForestThreshold.min, m_forestTresholdMax = l.ForestThreshold.max,
                        m_quantity = l.Count, m_unique = l.Unique,
                    });
            }
        }
    }
}
