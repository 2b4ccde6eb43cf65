/*
 * On the primary instance, replaces translations of "biome_" words with custom display names. It
 * also routes enum TryParse, Parse and GetName for Heightmap.Biome through BiomeManager's name
 * tables, so added biome values parse and print by name. With the primary flag off, every patch
 * falls through to vanilla.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HarmonyLib;

namespace BiomeManager;

[HarmonyPatch(typeof(Localization), nameof(Localization.Translate))]
internal static class Patch_Translate
{
    private static void Postfix(string word, ref string __result)
    {
        if (!BiomeManager.IsPrimary || string.IsNullOrEmpty(word)) return;

        if (!word.StartsWith("biome_")) return;
        // Strips the six-character "biome_" prefix; for example, "biome_meadows" yields the key
        // "meadows".
        string key = word.Substring(6);
        if (BiomeManager.NameToEnum.TryGetValue(key, out var biome)
            && BiomeManager.TryGetData(biome, out var custom))
        {
            __result = custom.DisplayName;
        }
    }
}

[HarmonyPatch]
internal static class Patch_TryParseBiome
{
    /// <summary>
    /// Closes the first two TryParse overloads found by reflection over Heightmap.Biome; Harmony
    /// binds the prefix's value and result parameters by name, so those names must exist in both.
    /// </summary>
    private static IEnumerable<MethodBase> TargetMethods() =>
        typeof(Enum).GetMethods()
            .Where(method => method.Name == "TryParse")
            .Take(2)
            .Select(method => method.MakeGenericMethod(typeof(Heightmap.Biome)));

    private static bool Prefix(string value, ref Heightmap.Biome result, ref bool __result)
    {
        if (!BiomeManager.IsPrimary) return true;
        __result = BiomeManager.TryGetBiome(value, out result);
        return false;
    }
}

[HarmonyPatch(typeof(Enum), nameof(Enum.GetName), typeof(Type), typeof(object))]
internal static class Patch_GetName
{
    private static bool Prefix(Type enumType, object value, ref string __result)
    {
        if (!BiomeManager.IsPrimary) return true;
        if (enumType == typeof(Heightmap.Biome))
        {
            // A value missing from EnumToName yields "None" instead of the vanilla result.
            __result = BiomeManager.EnumToName.TryGetValue((Heightmap.Biome)value, out var name)
                ? name : "None";
            return false;
        }
        return true;
    }
}

[HarmonyPatch(typeof(Enum), nameof(Enum.Parse), typeof(Type), typeof(string))]
internal static class Patch_EnumParse
{
    private static bool Prefix(Type enumType, string value, ref object __result)
    {
        if (!BiomeManager.IsPrimary) return true;
        if (enumType == typeof(Heightmap.Biome))
        {
            if (BiomeManager.TryGetBiome(value, out var biome))
            {
                __result = biome;
                return false;
            }
        }
        // Names TryGetBiome does not know fall through to the vanilla parser.
        return true;
    }
}
