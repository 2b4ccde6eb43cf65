using System.Collections.Generic;
using UnityEngine;

namespace BiomeManager;

/// <summary>
/// A custom biome, built with its setters and then registered. Fields no setter changes keep
/// defaults that leave the game's terrain as it is.
/// </summary>
public class CustomBiome
{
    internal readonly string Name;
    internal string DisplayName;
    internal Heightmap.Biome Terrain = Heightmap.Biome.Meadows;
    internal float ForestMultiplier = 1f;

    // Placement: the share of the world radius, the noise amount and stretch, and the altitudes over
    // the water level that the biome is built at.
    internal float MinDistance, MaxDistance = 1f, Amount = 1f, Stretch = 1f;
    internal float MinAltitude = -1000f, MaxAltitude = 1000f;
    internal bool WiggleDistance;

    // Height shaping, relative to the water level. A height past a limit is pushed out (positive
    // ExcessFactor) or pulled back (negative) by the excess to the power of the factor's magnitude.
    internal float AltitudeDelta, AltitudeMultiplier = 1f, WaterDepthMultiplier = 1f, ExcessFactor = 1f;
    internal float MinimumAltitude = -1000f, MaximumAltitude = 1000f;

    internal Color MapColor = Color.clear, TerrainColor = Color.clear;
    internal string MusicDay = "", MusicNight = "";
    internal readonly List<EnvMan.EnvEntry> Environments = new();
    internal readonly List<ClutterSystem.Clutter> Clutter = new();
    internal readonly List<ZoneSystem.ZoneVegetation> Vegetation = new();

    public CustomBiome(string name)
    {
        Name = name;
        DisplayName = name;
    }

    public CustomBiome SetDisplayName(string displayName) { DisplayName = displayName; return this; }

    /// <summary>The game biome whose ground, masks, plants and height the custom biome uses.</summary>
    public CustomBiome SetTerrain(string biomeName)
    {
        BiomeManager.TryGetBiome(biomeName, out Terrain);
        return this;
    }

    public CustomBiome SetForestMultiplier(float multiplier) { ForestMultiplier = multiplier; return this; }
    public CustomBiome SetAltitudeDelta(float delta) { AltitudeDelta = delta; return this; }
    public CustomBiome SetWaterDepthMultiplier(float multiplier) { WaterDepthMultiplier = multiplier; return this; }
    public CustomBiome SetMinDistance(float share) { MinDistance = share; return this; }
    public CustomBiome SetMaxDistance(float share) { MaxDistance = share; return this; }
    public CustomBiome SetAmount(float amount) { Amount = amount; return this; }
    public CustomBiome SetMinAltitude(float altitude) { MinAltitude = altitude; return this; }
    public CustomBiome SetMaxAltitude(float altitude) { MaxAltitude = altitude; return this; }
    public CustomBiome SetWiggleDistance(bool wiggle) { WiggleDistance = wiggle; return this; }
    public CustomBiome SetStretch(float stretch) { Stretch = stretch; return this; }
    public CustomBiome SetMapColor(float r, float g, float b, float a) { MapColor = new Color(r, g, b, a); return this; }
    public CustomBiome SetTerrainColor(float r, float g, float b, float a) { TerrainColor = new Color(r, g, b, a); return this; }
    public CustomBiome SetMusicDay(string music) { MusicDay = music; return this; }
    public CustomBiome SetMusicNight(string music) { MusicNight = music; return this; }

    /// <summary>An environment by name, its weight, and its two override flags.</summary>
    public CustomBiome AddEnvironment(string environment, float weight, bool ashlandsOverride, bool deepnorthOverride)
    {
        Environments.Add(new EnvMan.EnvEntry
        {
            m_environment = environment, m_weight = weight,
            m_ashlandsOverride = ashlandsOverride, m_deepnorthOverride = deepnorthOverride,
        });
        return this;
    }

    /// <summary>
    /// Clutter built on the game's clutter of the prefab name; onUncleared puts it on uncleared
    /// ground, otherwise on cleared ground.
    /// </summary>
    public CustomBiome AddClutter(string prefabName, int amount, float scaleMin, float scaleMax, bool onUncleared,
        float noiseMin, float noiseMax, float minAltitude, float maxAltitude, float minTilt, float maxTilt,
        bool snapToWater, float randomOffset)
    {
        Clutter.Add(new ClutterSystem.Clutter
        {
            m_name = prefabName, m_amount = amount, m_scaleMin = scaleMin, m_scaleMax = scaleMax,
            m_onUncleared = onUncleared, m_onCleared = !onUncleared, m_noiseMin = noiseMin, m_noiseMax = noiseMax,
            m_minAlt = minAltitude, m_maxAlt = maxAltitude, m_minTilt = minTilt, m_maxTilt = maxTilt,
            m_snapToWater = snapToWater, m_randomOffset = randomOffset,
        });
        return this;
    }

    /// <summary>Vegetation of a prefab that the plug-in registers, placed in the biome.</summary>
    public CustomBiome AddVegetation(string prefabName, bool enabled, float min, float max, float scaleMin,
        float scaleMax, float randomTilt, BiomeArea biomeArea, bool blockCheck, float minAltitude, float maxAltitude,
        float minTilt, float maxTilt, float maxTerrainDelta, float forestThresholdMin, float forestThresholdMax,
        int groupSizeMin, int groupSizeMax, float groupRadius, bool inForest)
    {
        Vegetation.Add(new ZoneSystem.ZoneVegetation
        {
            m_name = prefabName, m_enable = enabled, m_min = min, m_max = max, m_scaleMin = scaleMin,
            m_scaleMax = scaleMax, m_randTilt = randomTilt, m_biomeArea = (Heightmap.BiomeArea)biomeArea,
            m_blockCheck = blockCheck, m_minAltitude = minAltitude, m_maxAltitude = maxAltitude, m_minTilt = minTilt,
            m_maxTilt = maxTilt, m_maxTerrainDelta = maxTerrainDelta, m_forestTresholdMin = forestThresholdMin,
            m_forestTresholdMax = forestThresholdMax, m_groupSizeMin = groupSizeMin, m_groupSizeMax = groupSizeMax,
            m_groupRadius = groupRadius, m_inForest = inForest,
        });
        return this;
    }

    /// <summary>Registers the biome under the next free biome value.</summary>
    public void Register() => BiomeManager.Register(this);
}
