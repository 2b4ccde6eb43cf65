/*
 * Reads the game's registries after the mod has added its Jungle content, checking environments,
 * music, clutter and vegetation values, the forest factor and the minimap repaint. Biome
 * comparisons use the raw value 1024. The minimap tests run frames around player spawns and follow
 * the repaint coroutine through its static field.
 */
using System.Linq;
using BiomeManager;
using UnityEngine;
using Xunit;
using Biome = Heightmap.Biome;

namespace BiomesJungle.Tests;

/// <summary>The Jungle's environments, music, clutter, vegetation and forest in the game, and the minimap repaint.</summary>
[Collection("Game")]
public class ContentTests
{
    private const Biome Jungle = (Biome)1024;

    [Fact]
    public void EnvMan_HasTheJunglesEnvironmentsAndMusic()
    {
        var setup = EnvMan.instance.m_biomes.Single(b => b.m_biome == Jungle);
        Assert.Equal(new[] { ("Clear", 0.5f), ("LightRain", 0.5f) }, setup.m_environments.Select(e => (e.m_env.m_name, e.m_weight)));
        Assert.Equal(("junglemusicday", "junglemusicnight"), (setup.m_musicDay, setup.m_musicNight));
    }

    [Fact]
    public void ClutterAndVegetation_ReachTheGameWithTheirValues()
    {
        // Entries are listed in registration order, each prefab appearing once for uncleared and
        // once for cleared ground.
        var clutter = ClutterSystem.instance.m_clutter.Where(c => c.m_biome == Jungle).ToList();
        Assert.Equal(new[] { "instanced_meadows_grass", "instanced_meadows_grass", "instanced_ormbunke", "instanced_ormbunke" },
            clutter.Select(c => c.m_prefab.name));
        Assert.Equal(new[] { true, false, true, false }, clutter.Select(c => c.m_onUncleared));
        Assert.Equal(new[] { false, true, false, true }, clutter.Select(c => c.m_onCleared));
        // The third entry is the first fern entry, the uncleared one.
        var fern = clutter[2];
        Assert.Equal((80, 0.5f, 0.8f, 0f, 1f, 0f, 1000f, 0f, 35f, false, 0.5f),
            (fern.m_amount, fern.m_scaleMin, fern.m_scaleMax, fern.m_noiseMin, fern.m_noiseMax, fern.m_minAlt, fern.m_maxAlt,
             fern.m_minTilt, fern.m_maxTilt, fern.m_snapToWater, fern.m_randomOffset));

        var vegetation = ZoneSystem.instance.m_vegetation.Where(v => v.m_biome == Jungle).ToList();
        Assert.Equal(new[] { "JungleTree1", "JungleTree2", "JungleTree1_small1", "JungleTree1_small2", "AnthuriumBrush", "Heliconia" },
            vegetation.Select(v => v.m_prefab.name));
        var heliconia = vegetation[5];
        Assert.Equal((true, 4f, 8f, 0.6f, 1f, 0f, Heightmap.BiomeArea.Everything, false, 1f, 1000f),
            (heliconia.m_enable, heliconia.m_min, heliconia.m_max, heliconia.m_scaleMin, heliconia.m_scaleMax, heliconia.m_randTilt,
             heliconia.m_biomeArea, heliconia.m_blockCheck, heliconia.m_minAltitude, heliconia.m_maxAltitude));
        Assert.Equal((0f, 45f, 2f, 1f, 1.2f, 3, 8, 8f, true),
            (heliconia.m_minTilt, heliconia.m_maxTilt, heliconia.m_maxTerrainDelta, heliconia.m_forestTresholdMin,
             heliconia.m_forestTresholdMax, heliconia.m_groupSizeMin, heliconia.m_groupSizeMax, heliconia.m_groupRadius, heliconia.m_inForest));
    }

    [Fact]
    public void ForestFactor_IsMultipliedByFourInTheJungleOnly()
    {
        var p = WorldTests.JunglePoint();
        var points = new[] { new Vector3(p.x, 0f, p.y), new Vector3(100f, 0f, 100f) };
        var custom = global::BiomeManager.BiomeManager.BiomeData[Jungle];
        // Factors are taken first with the multiplier in force, then again after it is set to 1,
        // so each ratio is that multiplier: 4 for the Jungle point and 1 for the point at (100,
        // 100).
        var multiplied = points.Select(WorldGenerator.GetForestFactor).ToArray();
        custom.SetForestMultiplier(1f);
        // Rounding to four places absorbs float error in the ratio, and the finally block restores
        // 4.
        try { Assert.Equal(new[] { 4f, 1f }, points.Select((pos, i) => (float)System.Math.Round(multiplied[i] / WorldGenerator.GetForestFactor(pos), 4))); }
        finally { custom.SetForestMultiplier(4f); }
    }

    [Fact]
    public void Minimap_IsRepaintedOverSeveralFramesWithTheJunglesColour()
    {
        Engine.RunFrames(20);
        Player.m_localPlayer.OnSpawned();
        Engine.RunFrames(4);
        var first = Patch_GenerateWorldMap_Async._activeCoroutine;
        // The replaced coroutine must not be the one still held.
        Player.m_localPlayer.OnSpawned(); // a second spawn stops the first run
        Assert.NotSame(first, Patch_GenerateWorldMap_Async._activeCoroutine);
        Engine.RunFrames(13);
        // The repaint is still running 13 frames after the second spawn and is finished 5 frames
        // later.
        Assert.NotNull(Patch_GenerateWorldMap_Async._activeCoroutine);
        Engine.RunFrames(5);
        Assert.Null(Patch_GenerateWorldMap_Async._activeCoroutine);

        var map = Minimap.instance;
        int jungle = 0;
        // Checks every third pixel in both directions.
        for (int y = 0; y < map.m_textureSize; y += 3)
            for (int x = 0; x < map.m_textureSize; x += 3)
            {
                // Pixel 64 maps to world 0; for example, x = 67 gives 3 times the pixel size.
                float wx = (x - 64) * map.m_pixelSize, wy = (y - 64) * map.m_pixelSize;
                var biome = WorldGenerator.instance.GetBiome(wx, wy);
                // Jungle pixels must have the fixed colour, and every other pixel the game's own
                // colour for its biome.
                var expected = biome == Jungle ? new Color(0.65f, 0.75f, 0.05f, 1f) : map.GetPixelColor(biome);
                Assert.Equal(expected, map.m_mapTexture.GetPixel(x, y));
                if (biome == Jungle) jungle++;
            }
        // Makes sure at least one sampled pixel was Jungle, so the colour check actually ran.
        Assert.True(jungle > 0);
    }

    [Fact]
    public void Minimap_WithoutGraphics_IsNotRepainted()
    {
        Engine.RunFrames(20);
        // A Null graphics device means no coroutine starts; the finally block restores Vulkan.
        SystemInfo.graphicsDeviceType = UnityEngine.Rendering.GraphicsDeviceType.Null;
        try
        {
            Player.m_localPlayer.OnSpawned();
            Assert.Null(Patch_GenerateWorldMap_Async._activeCoroutine);
        }
        finally { SystemInfo.graphicsDeviceType = UnityEngine.Rendering.GraphicsDeviceType.Vulkan; }
    }
}
