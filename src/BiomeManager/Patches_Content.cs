using System.Linq;
using HarmonyLib;
using UnityEngine;

namespace BiomeManager;

/// <summary>
/// Each custom biome gets a biome setup with its environments and music when EnvMan sets up its
/// biomes.
/// </summary>
[HarmonyPatch(typeof(EnvMan), "Awake")]
internal static class Patch_EnvMan_Biomes
{
    private static void Postfix(EnvMan __instance)
    {
        if (!BiomeManager.IsPrimary) return;
        foreach (var pair in BiomeManager.BiomeData)
        {
            foreach (var entry in pair.Value.Environments) entry.m_env = __instance.GetEnv(entry.m_environment);
            __instance.m_biomes.Add(new EnvMan.BiomeEnvSetup
            {
                m_name = pair.Value.Name, m_biome = pair.Key, m_environments = pair.Value.Environments,
                m_musicDay = pair.Value.MusicDay, m_musicNight = pair.Value.MusicNight,
            });
        }
    }
}

/// <summary>Each AddClutter becomes a clutter entry of the biome, on the game's clutter of that prefab.</summary>
[HarmonyPatch(typeof(ClutterSystem), "Awake")]
internal static class Patch_ClutterSystem_Clutter
{
    private static void Postfix(ClutterSystem __instance)
    {
        if (!BiomeManager.IsPrimary) return;
        foreach (var pair in BiomeManager.BiomeData)
            foreach (var clutter in pair.Value.Clutter)
            {
                var game = __instance.m_clutter.FirstOrDefault(c => c.m_prefab != null && c.m_prefab.name == clutter.m_name);
                if (game == null) continue;
                clutter.m_prefab = game.m_prefab;
                clutter.m_biome = pair.Key;
                __instance.m_clutter.Add(clutter);
            }
    }
}

/// <summary>Each AddVegetation becomes a vegetation entry of the biome with the registered prefab.</summary>
[HarmonyPatch(typeof(ZoneSystem), "Awake")]
internal static class Patch_ZoneSystem_Vegetation
{
    private static void Postfix(ZoneSystem __instance)
    {
        if (!BiomeManager.IsPrimary) return;
        foreach (var pair in BiomeManager.BiomeData)
            foreach (var vegetation in pair.Value.Vegetation)
            {
                vegetation.m_prefab = ZNetScene.instance.GetPrefab(vegetation.m_name);
                vegetation.m_biome = pair.Key;
                __instance.m_vegetation.Add(vegetation);
            }
    }
}

/// <summary>Inside a custom biome the forest factor is multiplied by its ForestMultiplier.</summary>
[HarmonyPatch(typeof(WorldGenerator), nameof(WorldGenerator.GetForestFactor))]
internal static class Patch_GetForestFactor
{
    private static void Postfix(Vector3 pos, ref float __result)
    {
        if (!BiomeManager.IsPrimary || WorldGenerator.instance == null) return;
        if (BiomeManager.TryGetData(WorldGenerator.instance.GetBiome(pos.x, pos.z), out var custom))
            __result *= custom.ForestMultiplier;
    }
}
