/*
 * Harmony patches that, on the primary instance, replace terrain and map colors for biomes with
 * custom data, and map biome values to their terrain or nature forms. A color override applies
 * only when the stored color has nonzero alpha; otherwise the vanilla method runs. While plant
 * health, beehive biome checks and the placement ghost run, a static flag makes GetBiome and
 * FindBiome report the nature biome instead.
 */
using HarmonyLib;
using UnityEngine;

namespace BiomeManager;

[HarmonyPatch(typeof(Heightmap), nameof(Heightmap.GetBiomeColor), typeof(Heightmap.Biome))]
internal static class Patch_GetBiomeColor
{
    private static bool Prefix(Heightmap.Biome biome, ref Color32 __result)
    {
        if (!BiomeManager.IsPrimary) return true;
        if (!BiomeManager.TryGetData(biome, out var custom)) return true;
        if (custom.TerrainColor.a == 0f) return true; // TerrainColor não setado — vanilla decide
        __result = custom.TerrainColor;
        return false;
    }
}

[HarmonyPatch(typeof(Minimap), "GetPixelColor")]
internal static class Patch_GetPixelColor
{
    private static bool Prefix(Heightmap.Biome biome, ref Color __result)
    {
        if (!BiomeManager.IsPrimary) return true;
        if (!BiomeManager.TryGetData(biome, out var custom)) return true;
        if (custom.MapColor.a == 0f) return true; // MapColor não setado — vanilla decide
        __result = custom.MapColor;
        return false;
    }
}

[HarmonyPatch(typeof(Minimap), nameof(Minimap.GetMaskColor))]
internal static class Patch_GetMaskColor
{
    /// <summary>
    /// Rewrites the argument before vanilla runs, so the mask color is computed for the terrain
    /// biome that GetTerrain maps this biome to.
    /// </summary>
    private static void Prefix(ref Heightmap.Biome biome)
    {
        if (!BiomeManager.IsPrimary) return;
        biome = BiomeManager.GetTerrain(biome);
    }
}

/// <summary>
/// Converte biomas terrain para nature enquanto rodam
/// Plant.UpdateHealth, Beehive.CheckBiome e Player.UpdatePlacementGhost.
/// Cada um liga um flag estático no Prefix e o desliga no Finalizer.
/// </summary>
[HarmonyPatch(typeof(Heightmap), nameof(Heightmap.GetBiome))]
internal static class Patch_GetBiomeHM
{
    /// <summary>
    /// Set by the three Prefixes below and cleared by their Finalizers; both the GetBiome and
    /// FindBiome postfixes read it.
    /// </summary>
    internal static bool UseNature;

    private static Heightmap.Biome Postfix(Heightmap.Biome biome)
        => (BiomeManager.IsPrimary && UseNature)
            ? BiomeManager.GetNature(biome)
            : biome;
}

[HarmonyPatch(typeof(Heightmap), nameof(Heightmap.FindBiome))]
internal static class Patch_FindBiome
{
    private static Heightmap.Biome Postfix(Heightmap.Biome biome)
        => (BiomeManager.IsPrimary && Patch_GetBiomeHM.UseNature)
            ? BiomeManager.GetNature(biome)
            : biome;
}

[HarmonyPatch(typeof(Plant), nameof(Plant.UpdateHealth))]
internal static class Patch_PlantNature
{
    private static void Prefix()
    {
        if (BiomeManager.IsPrimary) Patch_GetBiomeHM.UseNature = true;
    }
    /// <summary>
    /// Harmony runs a Finalizer even when the original throws, so the flag cannot stay on and turn
    /// later unrelated biome lookups into nature biomes.
    /// </summary>
    private static void Finalizer() => Patch_GetBiomeHM.UseNature = false;
}

[HarmonyPatch(typeof(Beehive), nameof(Beehive.CheckBiome))]
internal static class Patch_BeehiveNature
{
    private static void Prefix()
    {
        if (BiomeManager.IsPrimary) Patch_GetBiomeHM.UseNature = true;
    }
    private static void Finalizer() => Patch_GetBiomeHM.UseNature = false;
}

[HarmonyPatch(typeof(Player), nameof(Player.UpdatePlacementGhost))]
internal static class Patch_PlacementNature
{
    private static void Prefix()
    {
        if (BiomeManager.IsPrimary) Patch_GetBiomeHM.UseNature = true;
    }
    private static void Finalizer() => Patch_GetBiomeHM.UseNature = false;
}
