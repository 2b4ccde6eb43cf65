/*
 * Patches world generation so that, on the primary instance and outside the main menu, biome
 * placement comes from BiomeManager.GetBiomeAt and terrain height is reshaped per custom biome.
 * Initialize empties the per-biome offsets. On Pregenerate, the priority-700 prefix runs first and
 * seeds the offsets if they are empty; then the priority-500 prefix wipes the river cache.
 * GetBiomeHeight computes vanilla height for the remapped terrain biome and then rescales it with
 * the custom altitude settings.
 */
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace BiomeManager;

[HarmonyPatch(typeof(WorldGenerator), nameof(WorldGenerator.Initialize))]
internal static class Patch_Initialize
{
    private static void Prefix()
    {
        if (!BiomeManager.IsPrimary) return;
        BiomeManager.Offsets.Clear();
    }
}

[HarmonyPriority(500)]
[HarmonyPatch(typeof(WorldGenerator), nameof(WorldGenerator.Pregenerate))]
internal static class Patch_Pregenerate_ClearCache
{
    private static void Prefix(WorldGenerator __instance)
    {
        if (!BiomeManager.IsPrimary) return;

        // Zera o cache de rios
        __instance.m_riverCacheLock.EnterWriteLock();
        __instance.m_riverPoints    = new Dictionary<Vector2i, WorldGenerator.RiverPoint[]>();
        __instance.m_rivers         = new List<WorldGenerator.River>();
        __instance.m_streams        = new List<WorldGenerator.River>();
        __instance.m_lakes          = new List<Vector2>();
        // No real grid cell matches this cached cell, so the next river lookup misses the cache.
        __instance.m_cachedRiverGrid      = new Vector2i(-999999, -999999);
        __instance.m_cachedRiverPoints    = new WorldGenerator.RiverPoint[0];
        __instance.m_riverCacheLock.ExitWriteLock();
    }
}

[HarmonyPatch(typeof(WorldGenerator), nameof(WorldGenerator.Pregenerate))]
[HarmonyPriority(700)]
internal static class Patch_Pregenerate_Offsets
{
    private static void Prefix(WorldGenerator __instance)
    {
        if (!BiomeManager.IsPrimary) return;
        // Offsets persist until the next Initialize, so repeated Pregenerate calls keep the same
        // values.
        if (BiomeManager.Offsets.Count > 0) return;

        // Offsets de distorção por bioma
        Random.State state = Random.state;
        // Seeding with the world seed gives the same offsets for a given world; saving and
        // restoring Random.state leaves other users of Unity's Random unaffected.
        Random.InitState(__instance.m_world.m_seed);

        foreach (var biome in BiomeManager.BiomeData.Keys)
            BiomeManager.Offsets[biome] = Random.Range(-10000f, 10000f);

        Random.state = state;
    }
}

[HarmonyPatch(
    typeof(WorldGenerator),
    nameof(WorldGenerator.GetBiome),
    typeof(float), typeof(float), typeof(float), typeof(bool))]
internal static class Patch_GetBiome
{
    private static bool Prefix(
        WorldGenerator __instance,
        float wx, float wy,
        float oceanLevel,
        bool waterAlwaysOcean,
        ref Heightmap.Biome __result)
    {
        if (!BiomeManager.IsPrimary) return true;
        if (__instance.m_world.m_menu) return true;

        Heightmap.Biome biome = BiomeManager.GetBiomeAt(__instance, wx, wy);
        // None — fluxo original do vanilla roda normalmente
        if (biome == Heightmap.Biome.None) return true;

        // Even inside a custom biome, a point at or below oceanLevel reports Ocean when the caller
        // asks for it.
        if (waterAlwaysOcean && __instance.GetHeight(wx, wy) <= oceanLevel)
        {
            __result = Heightmap.Biome.Ocean;
            return false;
        }

        __result = biome;
        return false;
    }
}

[HarmonyPatch(typeof(WorldGenerator), nameof(WorldGenerator.GetBiomeHeight))]
internal static class Patch_GetBiomeHeight
{
    private static void Prefix(
        WorldGenerator __instance,
        ref Heightmap.Biome biome,
        out Heightmap.Biome __state)
    {
        __state = Heightmap.Biome.None;
        if (!BiomeManager.IsPrimary) return;
        if (__instance.m_world.m_menu) return;
        // __state keeps the biome before GetTerrain remaps it, so the postfix can look up the
        // custom settings.
        __state = biome;
        biome = BiomeManager.GetTerrain(biome);
    }

    private static void Postfix(
        WorldGenerator __instance,
        Heightmap.Biome __state,
        Heightmap.Biome biome,
        float wx, float wy,
        ref Color mask,
        ref float __result)
    {
        if (!BiomeManager.IsPrimary) return;
        if (__instance.m_world.m_menu) return;
        if (!BiomeManager.TryGetData(__state, out var custom)) return;

        // Example: with ExcessFactor 0.5 and MaximumAltitude 100, a height 164 above water becomes
        // 100 + sqrt(64) = 108; with ExcessFactor -0.5, the sign flips and it becomes 92.
        float sign   = Mathf.Sign(custom.ExcessFactor);
        float factor = Mathf.Abs(custom.ExcessFactor);

        // Relative to water level, then rescale
        __result -= WorldInfo.WaterLevel;
        __result *= custom.AltitudeMultiplier;
        __result += custom.AltitudeDelta;

        if (__result < 0f)
            __result *= custom.WaterDepthMultiplier;

        if (__result > custom.MaximumAltitude)
            __result = custom.MaximumAltitude + sign *
                Mathf.Pow(__result - custom.MaximumAltitude, factor);

        if (__result < custom.MinimumAltitude)
            __result = custom.MinimumAltitude - sign *
                Mathf.Pow(custom.MinimumAltitude - __result, factor);

        __result += WorldInfo.WaterLevel;
    }
}
