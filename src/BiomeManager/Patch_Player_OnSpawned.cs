/*
 * Once the local player spawns, records the first spawn time. On the primary instance with custom
 * biome data, it then restarts the world-map generation coroutine on the shared host object, so
 * the minimap is redrawn with the custom biome colors.
 */
using HarmonyLib;
using UnityEngine;
namespace BiomeManager;

[HarmonyPatch(typeof(Player), nameof(Player.OnSpawned))]
internal static class Patch_Player_OnSpawned
{
    private static void Postfix(Player __instance)
    {
        // Spawns of remote players are ignored, so only the local player triggers map generation.
        if (__instance != Player.m_localPlayer) return;

        // Grava o instante do primeiro spawn do jogador.
        if (BiomeManager._playerSpawnTime < 0f)
            BiomeManager._playerSpawnTime = Time.time;

        if (!BiomeManager.IsPrimary || BiomeManager.BiomeData.Count == 0) return;

        if (BiomeManager._host == null)
        {
            ZLog.LogWarning("[BiomeManager] OnSpawned: _host é null!");
            return;
        }
        if (Minimap.instance == null)
        {
            ZLog.LogWarning("[BiomeManager] OnSpawned: Minimap.instance é null!");
            return;
        }

        // Servidor dedicado não tem GPU — skip GenerateWorldMap (IncompatibleGraphics)
        if (SystemInfo.graphicsDeviceType == UnityEngine.Rendering.GraphicsDeviceType.Null) return;

        // Stops the earlier generation run so it does not keep going alongside the new one.
        if (Patch_GenerateWorldMap_Async._activeCoroutine != null)
            BiomeManager._host.StopCoroutine(Patch_GenerateWorldMap_Async._activeCoroutine);

        Patch_GenerateWorldMap_Async._activeCoroutine =
            BiomeManager._host.StartCoroutine(
                Patch_GenerateWorldMap_Async.GenerateAsync(Minimap.instance));
    }
}
