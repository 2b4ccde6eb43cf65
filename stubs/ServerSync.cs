// Replacement of the ServerSync helper library, written from the plug-in's calls: it keeps the
// entries a mod adds, with their SynchronizedConfig flag, and its locking entry. Through the game's
// routed RPC, a server sends its version and its synchronized values, lock included, to each
// client that connects, and refuses a client that is too old or lacks the mod; a locked client
// takes the server's values and keeps them.
using System;
using System.Collections.Generic;
using System.Linq;
using BepInEx.Configuration;
using HarmonyLib;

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
        private static readonly List<ConfigSync> ConfigSyncs = new();
        public readonly string Name;
        public string DisplayName;
        public string CurrentVersion;
        public string MinimumRequiredVersion;
        public bool ModRequired;
        private readonly List<OwnConfigEntryBase> _entries = new();
        private ConfigEntry<bool> _lockingEntry;
        private ZRoutedRpc _network;
        private readonly Dictionary<long, string> _peerVersions = new();
        /// <summary>On a locked client, the server's value of each synchronized entry.</summary>
        private readonly Dictionary<ConfigEntryBase, string> _serverValues = new();

        /// <summary>A ConfigSync made before the game's network joins the first network the game makes.</summary>
        static ConfigSync() => new Harmony("ServerSync").Patch(AccessTools.Constructor(typeof(ZRoutedRpc), new[] { typeof(bool) }),
            postfix: new HarmonyMethod(typeof(ConfigSync), nameof(JoinNetwork)));

        private static void JoinNetwork(ZRoutedRpc __instance)
        {
            foreach (var sync in ConfigSyncs.Where(s => s._network == null)) sync.Join(__instance);
        }

        public ConfigSync(string name)
        {
            Name = name;
            ConfigSyncs.Add(this);
            if (ZRoutedRpc.instance != null) Join(ZRoutedRpc.instance);
        }

        private void Join(ZRoutedRpc network)
        {
            _network = network;
            network.Register(Name + " VersionCheck", (peer, package) => _peerVersions[peer] = package.ReadString());
            network.Register(Name + " ConfigSync", ReceiveConfig);
            network.m_onNewPeer += OnNewPeer;
        }

        public SyncedConfigEntry<T> AddConfigEntry<T>(ConfigEntry<T> configEntry)
        {
            var synced = new SyncedConfigEntry<T>(configEntry);
            _entries.Add(synced);
            // While the client is locked, a local change to a synchronized entry goes back to the server's value.
            configEntry.SettingChanged += (_, _) =>
            {
                if (synced.SynchronizedConfig && _serverValues.TryGetValue(configEntry, out var server) && configEntry.GetSerializedValue() != server)
                    configEntry.SetSerializedValue(server);
            };
            return synced;
        }

        public void AddLockingConfigEntry(ConfigEntry<bool> lockingConfig) => _lockingEntry = lockingConfig;

        private void OnNewPeer(long peer)
        {
            if (!_network.m_server)
            {
                var version = new ZPackage();
                version.Write(CurrentVersion);
                _network.InvokeRoutedRPC(peer, Name + " VersionCheck", version);
                return;
            }
            if (!_peerVersions.TryGetValue(peer, out var clientVersion))
            {
                if (ModRequired) _network.Disconnect(peer, $"Mod {DisplayName} {CurrentVersion} is required");
                return;
            }
            if (new Version(clientVersion) < new Version(MinimumRequiredVersion))
            {
                _network.Disconnect(peer, $"Mod {DisplayName} requires version {MinimumRequiredVersion}, the client has {clientVersion}");
                return;
            }
            var synced = _entries.Where(e => e.SynchronizedConfig).Select(e => e.BaseConfig).ToList();
            var package = new ZPackage();
            package.Write(CurrentVersion);
            package.Write(_lockingEntry?.Value ?? false);
            package.Write(synced.Count);
            foreach (var entry in synced)
            {
                package.Write(entry.Definition.Section);
                package.Write(entry.Definition.Key);
                package.Write(entry.GetSerializedValue());
            }
            _network.InvokeRoutedRPC(peer, Name + " ConfigSync", package);
        }

        /// <summary>With the server's lock on, its values replace the client's synchronized ones; with it off, the client keeps its own.</summary>
        private void ReceiveConfig(long server, ZPackage package)
        {
            var serverVersion = package.ReadString();
            if (new Version(serverVersion) < new Version(MinimumRequiredVersion))
            {
                _network.Disconnect(server, $"Mod {DisplayName} requires version {MinimumRequiredVersion}, the server has {serverVersion}");
                return;
            }
            bool locked = package.ReadBool();
            _serverValues.Clear();
            for (int count = package.ReadInt(); count > 0; count--)
            {
                string section = package.ReadString(), key = package.ReadString(), value = package.ReadString();
                var entry = _entries.FirstOrDefault(e => e.SynchronizedConfig && e.BaseConfig.Definition.Section == section && e.BaseConfig.Definition.Key == key);
                if (!locked || entry == null) continue;
                _serverValues[entry.BaseConfig] = value;
                entry.BaseConfig.SetSerializedValue(value);
            }
        }
    }
}
