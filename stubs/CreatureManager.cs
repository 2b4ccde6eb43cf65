// Replacement of the CreatureManager helper library, written from the plug-in's calls: a creature
// from the plug-in's bundle, registered in ZNetScene, with one spawn entry that the game's
// SpawnSystem gets, its health, names and drops. Creature.Core also serves FaunaManager.
using System;
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using Stubs;
using UnityEngine;

namespace CreatureManager
{
    public enum SpawnArea { Edge = 1, Center = 2, Everywhere = 3 }
    public enum Forest { Yes, No, Both }
    public enum SpawnTime { Day, Night, Always }

    public struct Range
    {
        public float min, max;
        public Range(float min, float max) { this.min = min; this.max = max; }
    }

    public class Creature
    {
        private readonly Core _core;
        public Creature(string assetBundleFileName, string prefabName, string folderName = "assets") =>
            _core = new Core(assetBundleFileName, prefabName, folderName);

        public Creature ConfigureBiomeRaw(int biome, bool configurable) { _core.Biome(biome, configurable); return this; }
        public Creature ConfigureSpawnArea(SpawnArea area, bool configurable) { _core.Area((int)area, configurable); return this; }
        public Creature ConfigureRequiredAltitude(Range r, bool configurable) { _core.Altitude(r.min, r.max, configurable); return this; }
        public Creature ConfigureForestSpawn(Forest forest, bool configurable) { _core.Forest((int)forest, configurable); return this; }
        public Creature ConfigureSpawnRadius(Range r, bool configurable) { _core.SpawnRadius(r.min, r.max, configurable); return this; }
        public Creature ConfigureGroupSize(Range r, bool configurable) { _core.GroupSize(r.min, r.max, configurable); return this; }
        public Creature ConfigureSpawnTime(SpawnTime time, bool configurable) { _core.Time((int)time, configurable); return this; }
        public Creature ConfigureGroupRadius(float radius, bool configurable) { _core.GroupRadius(radius, configurable); return this; }
        public Creature ConfigureMaximum(int maximum, bool configurable) { _core.Maximum(maximum, configurable); return this; }
        public Creature ConfigureSpawnInterval(int seconds, bool configurable) { _core.Interval(seconds, configurable); return this; }
        public Creature ConfigureSpawnChance(float chance, bool configurable) { _core.Chance(chance, configurable); return this; }
        public Creature EnableSpawning(bool enabled, bool configurable) { _core.Enabled(enabled, configurable); return this; }

        /// <summary>With stars, the creature spawns at up to level 3 (two stars).</summary>
        public Creature EnableStars(bool stars, bool configurable)
        {
            _core.Set("Stars", stars, configurable, v => _core.Spawn.m_maxLevel = v ? 3 : 1);
            return this;
        }

        public Creature ConfigureHealth(float health, bool configurable)
        {
            _core.Set("Health", health, configurable, v => _core.Prefab.GetComponent<Character>().m_health = v);
            return this;
        }

        public Creature ConfigureRegenAllHpTime(float seconds, bool configurable)
        {
            _core.Set("Time to regenerate all health", seconds, configurable, v => _core.Prefab.GetComponent<Character>().m_regenAllHPTime = v);
            return this;
        }

        public Translations Localize() => _core.Localize();
        public DropList<Range> ConfigureDrops() => _core.Drops<Range>(r => (r.min, r.max));

        /// <summary>The work a creature and a bird share: one spawn entry, its settings, names and drops.</summary>
        internal sealed class Core
        {
            private static readonly List<Core> All = new();
            internal readonly GameObject Prefab;
            internal readonly SpawnSystem.SpawnData Spawn;
            private readonly string _name;
            private Func<IEnumerable<(string Item, float Min, float Max, float Chance)>> _drops = Enumerable.Empty<(string, float, float, float)>;

            internal Core(string bundle, string prefab, string folder)
            {
                _name = prefab;
                Prefab = Replacements.Prefab(bundle, prefab, folder);
                Spawn = new SpawnSystem.SpawnData { m_name = prefab, m_prefab = Prefab };
                All.Add(this);
            }

            internal void Set<T>(string key, T value, bool configurable, Action<T> apply) =>
                Replacements.Setting(_name, key, value, configurable, apply);

            private void Range(string key, float min, float max, bool configurable, Action<float> applyMin, Action<float> applyMax)
            {
                Set(key + " min", min, configurable, applyMin);
                Set(key + " max", max, configurable, applyMax);
            }

            internal void Biome(int biome, bool c) => Set("Biome", biome, c, v => Spawn.m_biome = (Heightmap.Biome)v);
            internal void Area(int area, bool c) => Set("Spawn area", (SpawnArea)area, c, v => Spawn.m_biomeArea = (Heightmap.BiomeArea)v);
            internal void Altitude(float min, float max, bool c) =>
                Range("Altitude", min, max, c, v => Spawn.m_minAltitude = v, v => Spawn.m_maxAltitude = v);
            internal void SpawnRadius(float min, float max, bool c) =>
                Range("Spawn radius", min, max, c, v => Spawn.m_spawnRadiusMin = v, v => Spawn.m_spawnRadiusMax = v);
            internal void GroupSize(float min, float max, bool c) =>
                Range("Group size", min, max, c, v => Spawn.m_groupSizeMin = (int)v, v => Spawn.m_groupSizeMax = (int)v);
            internal void GroupRadius(float radius, bool c) => Set("Group radius", radius, c, v => Spawn.m_groupRadius = v);
            internal void Maximum(int maximum, bool c) => Set("Maximum", maximum, c, v => Spawn.m_maxSpawned = v);
            internal void Interval(int seconds, bool c) => Set("Spawn interval", seconds, c, v => Spawn.m_spawnInterval = v);
            internal void Chance(float chance, bool c) => Set("Spawn chance", chance, c, v => Spawn.m_spawnChance = v);
            internal void Enabled(bool enabled, bool c) => Set("Spawning", enabled, c, v => Spawn.m_enabled = v);

            /// <summary>Forest: 0 only inside forests, 1 only outside, 2 both.</summary>
            internal void Forest(int forest, bool c) => Set("Forest", (CreatureManager.Forest)forest, c, v =>
            {
                Spawn.m_inForest = v != CreatureManager.Forest.No;
                Spawn.m_outsideForest = v != CreatureManager.Forest.Yes;
            });

            /// <summary>Time: 0 by day, 1 by night, 2 always.</summary>
            internal void Time(int time, bool c) => Set("Spawn time", (SpawnTime)time, c, v =>
            {
                Spawn.m_spawnAtDay = v != SpawnTime.Night;
                Spawn.m_spawnAtNight = v != SpawnTime.Day;
            });

            internal Translations Localize()
            {
                var token = "enemy_" + _name.ToLower();
                if (Prefab.GetComponent<Character>() is { } character) character.m_name = "$" + token;
                return Replacements.Translations(token);
            }

            internal DropList<TRange> Drops<TRange>(Func<TRange, (float Min, float Max)> read)
            {
                var drops = new DropList<TRange>();
                _drops = () => drops.Select(d => { var (min, max) = read(d.Value.Amount); return (d.Key, min, max, d.Value.DropChance); });
                return drops;
            }

            /// <summary>At the game's start-up: the drop lists from ZNetScene's items, the spawn entries for SpawnSystem.</summary>
            [HarmonyPatch(typeof(SpawnSystem), "Awake")]
            private static class Register
            {
                private static void Postfix(SpawnSystem __instance)
                {
                    foreach (var core in All.Where(c => c.Prefab.GetComponent<CharacterDrop>() != null))
                        core.Prefab.GetComponent<CharacterDrop>().m_drops = core._drops().Select(d => new CharacterDrop.Drop
                        {
                            m_prefab = ZNetScene.instance.GetPrefab(d.Item),
                            m_amountMin = (int)d.Min, m_amountMax = (int)d.Max, m_chance = d.Chance / 100f,
                        }).ToList();
                    __instance.m_spawnLists.Add(new SpawnSystemList { m_spawners = All.Select(c => c.Spawn).ToList() });
                }
            }
        }
    }
}

namespace Stubs
{
    /// <summary>A drop: its amount range and its chance in percent (100 = always).</summary>
    public sealed class Drop<TRange>
    {
        public TRange Amount;
        public float DropChance = 100f;
    }

    /// <summary>Drops keyed by item prefab name; a name read for the first time adds its drop.</summary>
    public sealed class DropList<TRange> : Dictionary<string, Drop<TRange>>
    {
        public new Drop<TRange> this[string item] => TryGetValue(item, out var drop) ? drop : base[item] = new Drop<TRange>();
    }
}
