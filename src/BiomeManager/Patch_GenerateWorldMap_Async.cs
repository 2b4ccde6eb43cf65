using System.Collections;
using UnityEngine;

namespace BiomeManager;

/// <summary>
/// Repaints the minimap from the world generator over several frames, so the custom biomes show on
/// the map without stalling the game.
/// </summary>
internal static class Patch_GenerateWorldMap_Async
{
    private const int RowsPerFrame = 8;

    /// <summary>The running repaint, kept so a new spawn can stop it first.</summary>
    internal static Coroutine _activeCoroutine;

    /// <summary>
    /// Colours every pixel through the Minimap's own colour methods (so the patched colours show),
    /// yields after each few rows, and applies the textures at the end.
    /// </summary>
    internal static IEnumerator GenerateAsync(Minimap minimap)
    {
        int size = minimap.m_textureSize, half = size / 2;
        var map = new Color[size * size];
        var mask = new Color[size * size];
        var heights = new Color[size * size];
        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                float wx = (x - half) * minimap.m_pixelSize, wy = (y - half) * minimap.m_pixelSize;
                Heightmap.Biome biome = WorldGenerator.instance.GetBiome(wx, wy);
                float height = WorldGenerator.instance.GetBiomeHeight(biome, wx, wy, out _);
                map[y * size + x] = minimap.GetPixelColor(biome);
                mask[y * size + x] = minimap.GetMaskColor(wx, wy, height, biome);
                heights[y * size + x] = new Color(height, 0f, 0f);
            }
            if (y % RowsPerFrame == RowsPerFrame - 1) yield return null;
        }
        minimap.m_mapTexture.SetPixels(map);
        minimap.m_mapTexture.Apply();
        minimap.m_forestMaskTexture.SetPixels(mask);
        minimap.m_forestMaskTexture.Apply();
        minimap.m_heightTexture.SetPixels(heights);
        minimap.m_heightTexture.Apply();
        _activeCoroutine = null;
    }
}
