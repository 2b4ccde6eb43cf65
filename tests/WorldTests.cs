/*
 * Tests the Jungle, biome value 1024, in the world that WorldGenerator builds: where it lies, its
 * height, colours, how game checks see it, and its names. Ring samples 720 points on a circle of
 * radius share × 10000 in half-degree steps, and Map turns two rings into a biome fingerprint.
 * Every test that changes the biome's settings or the world seed restores the defaults in finally.
 * Other tests depend on those defaults, such as altitudes −20 to 25, delta 5 and water depth
 * multiplier 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Biome = Heightmap.Biome;

namespace BiomesJungle.Tests;

/// <summary>The Jungle in the generated world: placement, height, colours, nature and names.</summary>
[Collection("Game")]
public class WorldTests
{
    private const Biome Jungle = (Biome)1024;
    private static WorldGenerator World => WorldGenerator.instance;
    private static BiomeManager.CustomBiome Custom => BiomeManager.BiomeManager.BiomeData[Jungle];

    /// <summary>Points on rings around the centre, at the given shares of the world radius.</summary>
    internal static IEnumerable<Vector2> Ring(float share) => Enumerable.Range(0, 720)
        .Select(i => new Vector2((float)Math.Sin(i * Math.PI / 360) * share * 10000f, (float)Math.Cos(i * Math.PI / 360) * share * 10000f));

    /// <summary>
    /// Takes the first Jungle point on the 5500 radius ring; First throws if that ring has none.
    /// </summary>
    internal static Vector2 JunglePoint() => Ring(0.55f).First(p => World.GetBiome(p.x, p.y) == Jungle);
    /// <summary>
    /// Height above the water level, where negative means under water.
    /// </summary>
    private static float Altitude(Vector2 p) => World.GetBaseHeight(p.x, p.y, false) - WorldInfo.WaterLevel;
    /// <summary>
    /// Gives 1440 biome samples at radii 5500 and 5800, compared whole to detect layout changes.
    /// </summary>
    private static Biome[] Map() => Ring(0.55f).Concat(Ring(0.58f)).Select(p => World.GetBiome(p.x, p.y)).ToArray();

    /// <summary>
    /// Rebuilds the generator for a seed and menu flag, then always rebuilds the fixture's seed, so
    /// later tests see the same world.
    /// </summary>
    private static void WithWorld(int seed, bool menu, Action test)
    {
        WorldGenerator.Initialize(new World("Test", seed, menu));
        World.Pregenerate();
        try { test(); }
        finally
        {
            WorldGenerator.Initialize(new World("World", GameFixture.Seed));
            World.Pregenerate();
        }
    }

    [Fact]
    public void Placement_JungleCoversTheBandWhereItsAltitudesHold()
    {
        var band = Ring(0.55f).ToList();
        // Requires Jungle exactly where the altitude is within −20..25 along the band, checked in
        // both directions.
        Assert.All(band, p => Assert.Equal(Altitude(p) >= -20f && Altitude(p) <= 25f, World.GetBiome(p.x, p.y) == Jungle));
        Assert.Contains(band, p => World.GetBiome(p.x, p.y) == Jungle);
        Assert.Contains(band, p => World.GetBiome(p.x, p.y) != Jungle);
        // Rings at 4700, 6300 and 2000 lie outside the band.
        Assert.DoesNotContain(Jungle, Ring(0.47f).Concat(Ring(0.63f)).Concat(Ring(0.2f)).Select(p => World.GetBiome(p.x, p.y)));
    }

    [Fact]
    public void Placement_BandEdgesAreExactWithoutWiggle_AndAmountLimitsTheNoise()
    {
        // Without wiggle and with the altitude limits removed, the band has sharp edges: 5010 and
        // 5990 are Jungle, while 4990 and 6010 are not.
        Custom.SetWiggleDistance(false).SetMinAltitude(-1000f).SetMaxAltitude(1000f);
        try
        {
            Assert.All(Ring(0.501f).Concat(Ring(0.599f)), p => Assert.Equal(Jungle, World.GetBiome(p.x, p.y)));
            Assert.DoesNotContain(Jungle, Ring(0.499f).Concat(Ring(0.601f)).Select(p => World.GetBiome(p.x, p.y)));
            // At amount 0.5, some but not all of the 1440 samples are Jungle; at 0, none are.
            Custom.SetAmount(0.5f);
            var half = Map().Count(b => b == Jungle);
            Assert.InRange(half, 1, Map().Length - 1);
            Custom.SetAmount(0f);
            Assert.DoesNotContain(Jungle, Map());
        }
        finally { Custom.SetWiggleDistance(true).SetMinAltitude(-20f).SetMaxAltitude(25f).SetAmount(1f); }
    }

    [Fact]
    public void Placement_FollowsTheSeed_AndOffsetsAreSeededWithoutShiftingRandom()
    {
        // Another seed must change both the map and the offsets, and restoring the seed must bring
        // both back.
        var first = Map();
        var offset = BiomeManager.BiomeManager.Offsets[Jungle];
        WithWorld(999, false, () =>
        {
            Assert.NotEqual(first, Map());
            Assert.NotEqual(offset, BiomeManager.BiomeManager.Offsets[Jungle]);
        });
        Assert.Equal(first, Map());
        Assert.Equal(offset, BiomeManager.BiomeManager.Offsets[Jungle]);

        // Saves Unity's random state, draws one value and rewinds, then checks that rebuilding the
        // world does not consume any random number.
        var state = UnityEngine.Random.state;
        var expected = UnityEngine.Random.value;
        UnityEngine.Random.state = state;
        WithWorld(GameFixture.Seed, false, () => Assert.Equal(expected, UnityEngine.Random.value));
    }

    [Fact]
    public void Placement_MenuWorldStaysVanilla_AndWaterAlwaysOceanGivesOcean()
    {
        WithWorld(GameFixture.Seed, true, () => Assert.DoesNotContain(Jungle, Map()));

        // Needs a Jungle point at or below the water level; with the last flag set it is Ocean,
        // otherwise Jungle.
        var wet = Ring(0.55f).Concat(Ring(0.52f)).First(p => World.GetBiome(p.x, p.y) == Jungle && World.GetHeight(p.x, p.y) <= WorldInfo.WaterLevel);
        Assert.Equal(Jungle, World.GetBiome(wet.x, wet.y, WorldInfo.WaterLevel, false));
        Assert.Equal(Biome.Ocean, World.GetBiome(wet.x, wet.y, WorldInfo.WaterLevel, true));
    }

    [Fact]
    public void Pregenerate_ResetsTheRiverCache()
    {
        // Fills the river cache with fake data; Pregenerate must reset the grid x to −999999 and
        // empty the points.
        World.m_cachedRiverGrid = new Vector2i(3, 4);
        World.m_riverPoints[new Vector2i(3, 4)] = new WorldGenerator.RiverPoint[1];
        World.Pregenerate();
        Assert.Equal(-999999, World.m_cachedRiverGrid.x);
        Assert.Empty(World.m_riverPoints);
    }

    [Fact]
    public void Height_IsTheMeadowsHeightShapedByDeltaAndWaterDepth()
    {
        foreach (var p in Ring(0.55f).Where(p => World.GetBiome(p.x, p.y) == Jungle))
        {
            // Example: a Meadows height of −8 relative to water plus delta 5 gives −3, and the
            // multiplier 2 below water makes −6; a height of 3 gives 8, unchanged.
            float meadows = World.GetBiomeHeight(Biome.Meadows, p.x, p.y, out _) - WorldInfo.WaterLevel + 5f;
            float expected = (meadows < 0f ? meadows * 2f : meadows) + WorldInfo.WaterLevel;
            Assert.Equal(expected, World.GetBiomeHeight(Jungle, p.x, p.y, out _), 3);
        }
    }

    [Theory]
    [InlineData(29f, 0.5f, 23f)]
    [InlineData(29f, -0.5f, 17f)]
    [InlineData(-29f, 0.5f, -23f)]
    [InlineData(-29f, -0.5f, -17f)]
    public void Height_PastALimit_IsShapedByTheExcessFactor(float height, float factor, float expected)
    {
        var p = JunglePoint();
        float meadows = World.GetBiomeHeight(Biome.Meadows, p.x, p.y, out _) - WorldInfo.WaterLevel;
        // The delta is chosen so the relative height is exactly the given value before the ±20
        // limits apply. Example: 29 is 9 past 20 and comes out as 23 with factor 0.5 or 17 with
        // −0.5; −29 mirrors this.
        Custom.AltitudeDelta = height - meadows;
        Custom.WaterDepthMultiplier = 1f;
        Custom.ExcessFactor = factor;
        Custom.MaximumAltitude = 20f;
        Custom.MinimumAltitude = -20f;
        try { Assert.Equal(expected + WorldInfo.WaterLevel, World.GetBiomeHeight(Jungle, p.x, p.y, out _), 3); }
        finally
        {
            // Restores the defaults that Height_IsTheMeadowsHeightShapedByDeltaAndWaterDepth
            // expects.
            Custom.SetAltitudeDelta(5f).SetWaterDepthMultiplier(2f);
            (Custom.ExcessFactor, Custom.MaximumAltitude, Custom.MinimumAltitude) = (1f, 1000f, -1000f);
        }
    }

    [Fact]
    public void Colours_MapColourIsTheJungles_TerrainAndMaskAreMeadows()
    {
        var map = Minimap.instance.GetPixelColor(Jungle);
        Assert.Equal((0.65f, 0.75f, 0.05f, 1f), (map.r, map.g, map.b, map.a));
        // With the default terrain colour of all zeros, alpha is 0, and the mask colour is the
        // same as Meadows'.
        Assert.Equal(0, Heightmap.GetBiomeColor(Jungle).a);
        Assert.Equal(Minimap.instance.GetMaskColor(1f, 2f, 30f, Biome.Meadows), Minimap.instance.GetMaskColor(1f, 2f, 30f, Jungle));

        Custom.SetTerrainColor(1f, 0f, 0f, 1f);
        // The colour comes back as bytes, so a red of 1 reads as 255.
        try { Assert.Equal(255, Heightmap.GetBiomeColor(Jungle).r); }
        finally { Custom.SetTerrainColor(0f, 0f, 0f, 0f); }
    }

    [Fact]
    public void Nature_PlantsBeehivesAndPlacementTreatTheJungleAsMeadows()
    {
        var p = JunglePoint();
        var position = new Vector3(p.x, 0f, p.y);
        // One object at a Jungle point carries a plant, a beehive and a piece that all require
        // Meadows.
        var go = new GameObject("nature");
        go.transform.position = position;
        var plant = go.AddComponent<Plant>();
        var hive = go.AddComponent<Beehive>();
        var piece = go.AddComponent<Piece>();
        hive.m_biome = plant.m_biome = piece.m_onlyInBiome = Biome.Meadows;
        try
        {
            plant.UpdateHealth();
            Assert.Equal(Plant.Status.Healthy, plant.m_status);
            Assert.True(hive.CheckBiome());
            // As the placement ghost, the piece goes through the player's biome check; it is
            // cleared before the object is destroyed.
            Player.m_localPlayer.m_placementGhost = go;
            Player.m_localPlayer.UpdatePlacementGhost(false);
            Assert.Equal(Player.PlacementStatus.Valid, Player.m_localPlayer.m_placementStatus);
            Assert.Equal(Jungle, Heightmap.FindBiome(position));

            // With a Plains requirement the plant reports the wrong biome, so the Meadows match is
            // not a blanket pass.
            plant.m_biome = Biome.Plains;
            plant.UpdateHealth();
            Assert.Equal(Plant.Status.WrongBiome, plant.m_status);
        }
        finally
        {
            Player.m_localPlayer.m_placementGhost = null;
            UnityEngine.Object.Destroy(go);
        }
    }

    [Fact]
    public void Names_TranslateGetNameAndParseKnowTheJungle()
    {
        Assert.Equal("Jungle", Localization.instance.Translate("biome_sagaland"));
        Assert.Equal("SagaLand", Enum.GetName(typeof(Biome), Jungle));
        Assert.Equal("Meadows", Enum.GetName(typeof(Biome), Biome.Meadows));
        // An undefined value such as 4096 must name as "None".
        Assert.Equal("None", Enum.GetName(typeof(Biome), (Biome)4096));
        Assert.True(Enum.TryParse("SagaLand", out Biome parsed));
        Assert.Equal(Jungle, parsed);
        Assert.True(Enum.TryParse("Plains", true, out parsed));
        Assert.Equal(Biome.Plains, parsed);
        Assert.False(Enum.TryParse("Nowhere", out parsed));
        // The lowercase "sagaland" must parse, while an unknown name throws ArgumentException.
        Assert.Equal(Jungle, Enum.Parse(typeof(Biome), "sagaland"));
        Assert.Throws<ArgumentException>(() => Enum.Parse(typeof(Biome), "Nowhere"));
    }
}
