// Replacement of the ServerSync helper library, written from the plug-in's calls: it keeps the
// entries a mod adds, with their SynchronizedConfig flag, and its locking entry.
using System.Collections.Generic;
using BepInEx.Configuration;

namespace ServerSync
{
    public abstract class OwnConfigEntryBase
    {
        public abstract ConfigEntryBase BaseConfig { get; }
        public bool SynchronizedConfig = true;
    }

    public class SyncedConfigEntry<T> : OwnConfigEntryBase
    {
        public readonly ConfigEntry<T> SourceConfig;
        public SyncedConfigEntry(ConfigEntry<T> sourceConfig) => SourceConfig = sourceConfig;
        public override ConfigEntryBase BaseConfig => SourceConfig;
    }

    public class ConfigSync
    {
        public readonly string Name;
        public string DisplayName;
        public string CurrentVersion;
        public string MinimumRequiredVersion;
        public bool ModRequired;
        internal readonly List<OwnConfigEntryBase> Entries = new();
        internal ConfigEntry<bool> LockingEntry;

        public ConfigSync(string name) => Name = name;

        public SyncedConfigEntry<T> AddConfigEntry<T>(ConfigEntry<T> configEntry)
        {
            var synced = new SyncedConfigEntry<T>(configEntry);
            Entries.Add(synced);
            return synced;
        }

        public void AddLockingConfigEntry(ConfigEntry<bool> lockingConfig) => LockingEntry = lockingConfig;
    }
}
