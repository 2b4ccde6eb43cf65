// Stand-in for the BepInEx mod loader: the plug-in attribute and base class, the config folder, a
// ConfigFile on a plain "[Section]" / "Key = value" file, log sources printing to the console, the
// main-thread dispatcher, and a Chainloader that loads plug-in assemblies as the loader does.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public Version Version { get; }
        public BepInPlugin(string GUID, string Name, string Version) { this.GUID = GUID; this.Name = Name; this.Version = new Version(Version); }
    }

    public static class Paths
    {
        /// <summary>BepInEx/config under the run's working directory.</summary>
        public static readonly string ConfigPath = Directory.CreateDirectory(Path.Combine(Environment.CurrentDirectory, "BepInEx", "config")).FullName;
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        public ConfigFile Config { get; }

        protected BaseUnityPlugin()
        {
            var meta = GetType().GetCustomAttribute<BepInPlugin>();
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, meta.GUID + ".cfg"), true);
        }
    }

    public class PluginInfo
    {
        public BepInPlugin Metadata { get; internal set; }
        public BaseUnityPlugin Instance { get; internal set; }
    }

    /// <summary>Runs on the main thread, in the frame loop, what other threads hand it.</summary>
    public sealed class ThreadingHelper : MonoBehaviour, ISynchronizeInvoke
    {
        public static ThreadingHelper Instance { get; private set; }
        public static ISynchronizeInvoke SynchronizingObject => Instance;
        private readonly Queue<Action> _queue = new();

        private void Awake() => Instance = this;

        private void Update()
        {
            while (true)
            {
                Action action;
                lock (_queue) { if (_queue.Count == 0) return; action = _queue.Dequeue(); }
                action();
            }
        }

        /// <summary>
        /// In this stub InvokeRequired is always true, so every caller queues its work; BepInEx's
        /// ThreadingHelper gives true only when it is called off the main thread.
        /// </summary>
        public bool InvokeRequired => true;

        /// <summary>
        /// BeginInvoke here returns null instead of an IAsyncResult, so nothing can wait on the
        /// queued call or read its result.
        /// </summary>
        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            lock (_queue) _queue.Enqueue(() => method.DynamicInvoke(args));
            return null;
        }

        public object EndInvoke(IAsyncResult result) => null;
        /// <summary>
        /// Invoke here only queues the delegate and returns null at once, whereas BepInEx's Invoke
        /// waits for the main thread to run it and returns its result.
        /// </summary>
        public object Invoke(Delegate method, object[] args) { BeginInvoke(method, args); return null; }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static GameObject ManagerObject { get; private set; }
        public static readonly Dictionary<string, PluginInfo> PluginInfos = new();
        private static readonly ManualLogSource Log = Logger.CreateLogSource("BepInEx");

        /// <summary>Loads each plug-in of the assemblies: every [BepInPlugin] type becomes a component of the manager object.</summary>
        public static void Start(params string[] pluginPaths)
        {
            ManagerObject = new GameObject("BepInEx_Manager");
            ManagerObject.AddComponent<ThreadingHelper>();
            // Plug-ins load from the given paths only, in the order their assemblies list their
            // types; the BepInEx chainloader scans its plugins folder and orders plug-ins by their
            // declared dependencies first.
            foreach (var type in pluginPaths.Select(Assembly.LoadFrom).SelectMany(a => a.GetTypes()))
            {
                var meta = type.GetCustomAttribute<BepInPlugin>();
                if (meta == null) continue;
                var info = PluginInfos[meta.GUID] = new PluginInfo { Metadata = meta };
                Log.LogInfo($"Loading [{meta.Name} {meta.Version}]");
                info.Instance = (BaseUnityPlugin)ManagerObject.AddComponent(type);
            }
            Log.LogMessage("Chainloader startup complete");
        }
    }
}

namespace BepInEx.Logging
{
    public enum LogLevel { Error, Warning, Message, Info, Debug }

    public class ManualLogSource
    {
        public string SourceName { get; }
        public ManualLogSource(string sourceName) => SourceName = sourceName;
        public void Log(LogLevel level, object data) => Console.WriteLine($"[{level,-7}:{SourceName,10}] {data}");
        public void LogError(object data) => Log(LogLevel.Error, data);
        public void LogWarning(object data) => Log(LogLevel.Warning, data);
        public void LogMessage(object data) => Log(LogLevel.Message, data);
        public void LogInfo(object data) => Log(LogLevel.Info, data);
        public void LogDebug(object data) => Log(LogLevel.Debug, data);
    }

    public static class Logger
    {
        public static ManualLogSource CreateLogSource(string sourceName) => new(sourceName);
    }
}

namespace BepInEx.Configuration
{
    public abstract class AcceptableValueBase { }

    public class ConfigDescription
    {
        public string Description { get; }
        public AcceptableValueBase AcceptableValues { get; }
        public object[] Tags { get; }

        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null, params object[] tags)
        {
            Description = description;
            AcceptableValues = acceptableValues;
            Tags = tags;
        }
    }

    public class ConfigDefinition
    {
        public string Section { get; }
        public string Key { get; }
        public ConfigDefinition(string section, string key) { Section = section; Key = key; }
    }

    public abstract class ConfigEntryBase
    {
        public ConfigFile ConfigFile { get; }
        public ConfigDefinition Definition { get; }
        public ConfigDescription Description { get; }
        public Type SettingType { get; }
        public abstract object BoxedValue { get; set; }

        protected ConfigEntryBase(ConfigFile file, ConfigDefinition definition, Type type, ConfigDescription description)
        {
            ConfigFile = file;
            Definition = definition;
            SettingType = type;
            Description = description;
        }

        public string GetSerializedValue() => BoxedValue is bool b ? (b ? "true" : "false") : Convert.ToString(BoxedValue, CultureInfo.InvariantCulture);

        public void SetSerializedValue(string value) => BoxedValue = SettingType.IsEnum
            ? Enum.Parse(SettingType, value.Trim(), true)
            : Convert.ChangeType(value.Trim(), SettingType, CultureInfo.InvariantCulture);
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        private T _value;
        public event EventHandler SettingChanged;

        internal ConfigEntry(ConfigFile file, ConfigDefinition definition, T defaultValue, ConfigDescription description)
            : base(file, definition, typeof(T), description) => _value = defaultValue;

        public T Value
        {
            get => _value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value)) return;
                _value = value;
                SettingChanged?.Invoke(this, EventArgs.Empty);
                ConfigFile.OnSettingChanged();
            }
        }

        public override object BoxedValue { get => Value; set => Value = (T)value; }
    }

    public class ConfigFile
    {
        public string ConfigFilePath { get; }
        public bool SaveOnConfigSet { get; set; } = true;
        private readonly List<ConfigEntryBase> _entries = new();
        private Dictionary<(string, string), string> _fileValues = new();
        /// <summary>Set while values are read from the file, which needs no save.</summary>
        private bool _loading;

        public ConfigFile(string configPath, bool saveOnInit)
        {
            ConfigFilePath = configPath;
            if (File.Exists(configPath)) _fileValues = Read();
            if (saveOnInit) Save();
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) =>
            Bind(section, key, defaultValue, new ConfigDescription(description));

        /// <summary>Binds an entry; a value already in the file wins over the default.</summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription = null)
        {
            var existing = _entries.FirstOrDefault(e => e.Definition.Section == section && e.Definition.Key == key);
            if (existing != null) return (ConfigEntry<T>)existing;
            var entry = new ConfigEntry<T>(this, new ConfigDefinition(section, key), defaultValue, configDescription ?? new ConfigDescription(""));
            if (_fileValues.TryGetValue((section, key), out var text)) Load(() => entry.SetSerializedValue(text));
            _entries.Add(entry);
            if (SaveOnConfigSet) Save();
            return entry;
        }

        internal void OnSettingChanged()
        {
            if (SaveOnConfigSet && !_loading) Save();
        }

        /// <summary>
        /// The file holds only sections, descriptions and values; BepInEx also writes a header and
        /// each setting's type and default value.
        /// </summary>
        public void Save()
        {
            var text = new StringBuilder();
            foreach (var section in _entries.GroupBy(e => e.Definition.Section))
            {
                text.Append('[').Append(section.Key).Append("]\n\n");
                foreach (var e in section)
                {
                    if (e.Description.Description.Length > 0) text.Append("## ").Append(e.Description.Description).Append('\n');
                    text.Append(e.Definition.Key).Append(" = ").Append(e.GetSerializedValue()).Append("\n\n");
                }
            }
            File.WriteAllText(ConfigFilePath, text.ToString());
        }

        /// <summary>Reads the file back into the bound entries; a value that does not parse throws.</summary>
        public void Reload()
        {
            _fileValues = Read();
            Load(() =>
            {
                foreach (var e in _entries)
                    if (_fileValues.TryGetValue((e.Definition.Section, e.Definition.Key), out var text)) e.SetSerializedValue(text);
            });
        }

        private void Load(Action read)
        {
            _loading = true;
            try { read(); }
            finally { _loading = false; }
        }

        private Dictionary<(string, string), string> Read()
        {
            var values = new Dictionary<(string, string), string>();
            string section = "";
            foreach (var raw in File.ReadAllLines(ConfigFilePath))
            {
                var line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2);
                else if (line.Length > 0 && !line.StartsWith("#") && line.Contains("="))
                    values[(section, line.Substring(0, line.IndexOf('=')).Trim())] = line.Substring(line.IndexOf('=') + 1).Trim();
            }
            return values;
        }
    }
}
