// Shared by the helper libraries' replacements (ItemManager, PieceManager, CreatureManager,
// FaunaManager, LocationManager): loading a plug-in's embedded bundle, binding a setting in the
// plug-in's own config file, names per language, and the Harmony hooks on the game's start-up
// through which each replacement puts its data into the game.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;

namespace Stubs
{
    internal static class Replacements
    {
        private static readonly Dictionary<string, AssetBundle> Bundles = new();
        /// <summary>Every prefab loaded from a bundle; they go into ZNetScene.</summary>
        internal static readonly List<GameObject> Prefabs = new();
        private static readonly List<Translations> Words = new();
        private static ConfigFile _config;

        static Replacements() => new Harmony("stubs.replacements").PatchAll(typeof(Replacements).Assembly);

        /// <summary>A prefab of a bundle embedded in a plug-in's assembly as folder/bundle.</summary>
        internal static GameObject Prefab(string bundleName, string prefabName, string folder)
        {
            if (!Bundles.TryGetValue(bundleName, out var bundle))
            {
                var suffix = "." + folder + "." + bundleName;
                var (owner, resource) = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                    .SelectMany(a => a.GetManifestResourceNames().Select(r => (Assembly: a, Name: r))).First(r => r.Name.EndsWith(suffix));
                using var stream = owner.GetManifestResourceStream(resource);
                Bundles[bundleName] = bundle = AssetBundle.LoadFromStream(stream);
                _config = Chainloader.ManagerObject.GetComponents<BaseUnityPlugin>().First(p => p.GetType().Assembly == owner).Config;
            }
            var prefab = bundle.LoadAsset<GameObject>(prefabName)
                         ?? throw new ArgumentException($"{prefabName} is not in the bundle {bundleName}");
            if (!Prefabs.Contains(prefab)) Prefabs.Add(prefab);
            return prefab;
        }

        /// <summary>
        /// Applies a value now; when configurable, the value comes from an entry bound in the plug-in's
        /// config file, and each change of that entry is applied again.
        /// </summary>
        internal static void Setting<T>(string section, string key, T value, bool configurable, Action<T> apply)
        {
            if (!configurable) { apply(value); return; }
            var entry = _config.Bind(section, key, value, new ConfigDescription(""));
            apply(entry.Value);
            entry.SettingChanged += (_, _) => apply(entry.Value);
        }

        /// <summary>
        /// Gives a prefab the name and description tokens of its kind ("item", "piece") and returns the
        /// words of both, to be filled per language.
        /// </summary>
        internal static (Translations Name, Translations Description) Names(string kind, string prefabName, Action<string, string> setTokens)
        {
            var token = kind + "_" + prefabName.ToLower();
            setTokens("$" + token, "$" + token + "_description");
            return (Translations(token), Translations(token + "_description"));
        }

        internal static Translations Translations(string token)
        {
            var words = new Translations(token);
            Words.Add(words);
            return words;
        }

        [HarmonyPatch(typeof(Localization), nameof(Localization.SetupLanguage))]
        private static class AddWords
        {
            private static void Postfix(Localization __instance, string language)
            {
                foreach (var words in Words)
                    if (words.Texts.TryGetValue(language, out var text) || words.Texts.TryGetValue("English", out text))
                        __instance.AddWord(words.Token, text);
            }
        }

        [HarmonyPatch(typeof(ZNetScene), "Awake")]
        private static class AddPrefabs
        {
            private static void Prefix(ZNetScene __instance) => __instance.m_prefabs.AddRange(Prefabs.Except(__instance.m_prefabs));
        }
    }

    /// <summary>A name in each language given; a language without one shows the English text.</summary>
    public sealed class Translations
    {
        internal readonly string Token;
        internal readonly Dictionary<string, string> Texts = new();
        internal Translations(string token) => Token = token;

        public Translations English(string text) => Add("English", text);
        public Translations Portuguese_Brazilian(string text) => Add("Portuguese_Brazilian", text);

        private Translations Add(string language, string text)
        {
            Texts[language] = text;
            return this;
        }
    }
}
