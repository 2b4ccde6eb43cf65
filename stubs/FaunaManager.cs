// Replacement of the FaunaManager helper library, written from the plug-in's calls: a bird from the
// plug-in's bundle with one spawn entry for the game's SpawnSystem, its names and drops. Its work
// is CreatureManager's (Creature.Core); it adds the bird's spawn altitude, closeness to players and
// spawn distance.
using Stubs;
using Core = CreatureManager.Creature.Core;

namespace FaunaManager
{
    public enum SpawnArea { Edge = 1, Center = 2, Everywhere = 3 }
    public enum Forest { Yes, No, Both }
    public enum SpawnTime { Day, Night, Always }

    public struct Range
    {
        public float min, max;
        public Range(float min, float max) { this.min = min; this.max = max; }
    }

    public class Fauna
    {
        private readonly Core _core;
        public Fauna(string assetBundleFileName, string prefabName, string folderName = "assets") =>
            _core = new Core(assetBundleFileName, prefabName, folderName);

        public Fauna EnableSpawning(bool enabled, bool configurable) { _core.Enabled(enabled, configurable); return this; }
        public Fauna ConfigureBiomeRaw(int biome, bool configurable) { _core.Biome(biome, configurable); return this; }
        public Fauna ConfigureGroupSize(Range r, bool configurable) { _core.GroupSize(r.min, r.max, configurable); return this; }
        public Fauna ConfigureGroupRadius(float radius, bool configurable) { _core.GroupRadius(radius, configurable); return this; }
        public Fauna ConfigureMaximum(int maximum, bool configurable) { _core.Maximum(maximum, configurable); return this; }
        public Fauna ConfigureSpawnChance(float chance, bool configurable) { _core.Chance(chance, configurable); return this; }
        public Fauna ConfigureSpawnInterval(int seconds, bool configurable) { _core.Interval(seconds, configurable); return this; }
        public Fauna ConfigureAltitude(Range r, bool configurable) { _core.Altitude(r.min, r.max, configurable); return this; }
        public Fauna ConfigureSpawnTime(SpawnTime time, bool configurable) { _core.Time((int)time, configurable); return this; }
        public Fauna ConfigureSpawnArea(SpawnArea area, bool configurable) { _core.Area((int)area, configurable); return this; }
        public Fauna ConfigureForest(Forest forest, bool configurable) { _core.Forest((int)forest, configurable); return this; }
        public Fauna ConfigureSpawnRadius(Range r, bool configurable) { _core.SpawnRadius(r.min, r.max, configurable); return this; }

        /// <summary>How high above the ground the bird appears.</summary>
        public Fauna ConfigureSpawnAltitude(float altitude, bool configurable)
        {
            _core.Set("Spawn altitude", altitude, configurable, v => _core.Spawn.m_groundOffset = v);
            return this;
        }

        public Fauna ConfigureCanSpawnNearPlayer(bool canSpawn, bool configurable)
        {
            _core.Set("Can spawn near player", canSpawn, configurable, v => _core.Spawn.m_canSpawnCloseToPlayer = v);
            return this;
        }

        public Fauna ConfigureSpawnDistance(float distance, bool configurable)
        {
            _core.Set("Spawn distance", distance, configurable, v => _core.Spawn.m_spawnDistance = v);
            return this;
        }

        public Translations Localize() => _core.Localize();
        public DropList<Range> ConfigureDrops() => _core.Drops<Range>(r => (r.min, r.max));
    }
}
