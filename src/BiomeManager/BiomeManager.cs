using System;
using System.Collections.Generic;
using System.Linq;
using BepInEx;
using UnityEngine;

namespace BiomeManager;

/// <summary>
/// Holds the registered custom biomes and answers the patches: which biome covers a world point,
/// the terrain and nature biome of each, and the biome names.
/// </summary>
public static class BiomeManager
{
    /// <summary>The world's radius in metres; the distance band of a biome is a share of it.</summary>
    private const float WorldRadius = 10000f;

    internal static BaseUnityPlugin _host;
    internal static float _playerSpawnTime = -1f;

    /// <summary>Only the primary copy of BiomeManager patches the game.</summary>
    internal static bool IsPrimary;

    internal static readonly Dictionary<Heightmap.Biome, CustomBiome> BiomeData = new();
    internal static readonly Dictionary<string, Heightmap.Biome> NameToEnum = new(StringComparer.OrdinalIgnoreCase);
    internal static readonly Dictionary<Heightmap.Biome, string> EnumToName = new();

    /// <summary>Each biome's noise offset in the current world, seeded from the world seed.</summary>
    internal static readonly Dictionary<Heightmap.Biome, float> Offsets = new();

    /// <summary>The game's own biomes stand in the name maps too, so every name lookup can use them.</summary>
    static BiomeManager()
    {
        var names = Enum.GetNames(typeof(Heightmap.Biome));
        var values = (Heightmap.Biome[])Enum.GetValues(typeof(Heightmap.Biome));
        for (int i = 0; i < names.Length; i++)
        {
            NameToEnum[names[i]] = values[i];
            EnumToName[values[i]] = names[i];
        }
    }

    /// <summary>Keeps the plug-in that runs the map coroutine and makes this copy the primary one.</summary>
    public static void SetHost(BaseUnityPlugin host)
    {
        _host = host;
        IsPrimary = true;
    }

    /// <summary>Gives the biome the next free bit after every known biome and enters it in the maps.</summary>
    internal static Heightmap.Biome Register(CustomBiome custom)
    {
        var biome = (Heightmap.Biome)((int)EnumToName.Keys.Max() << 1);
        BiomeData[biome] = custom;
        NameToEnum[custom.Name] = biome;
        EnumToName[biome] = custom.Name;
        return biome;
    }

    internal static bool TryGetData(Heightmap.Biome biome, out CustomBiome custom) => BiomeData.TryGetValue(biome, out custom);

    internal static bool TryGetBiome(string name, out Heightmap.Biome biome)
    {
        biome = Heightmap.Biome.None;
        return name != null && NameToEnum.TryGetValue(name.Trim(), out biome);
    }

    /// <summary>A custom biome's terrain biome; any other biome is its own.</summary>
    internal static Heightmap.Biome GetTerrain(Heightmap.Biome biome) => TryGetData(biome, out var custom) ? custom.Terrain : biome;

    /// <summary>A custom biome counts as its terrain biome for plants, beehives and placement.</summary>
    internal static Heightmap.Biome GetNature(Heightmap.Biome biome) => GetTerrain(biome);

    /// <summary>
    /// The custom biome that covers a point, or None to let the game decide. A biome covers a point
    /// inside its distance band (its edges bent by noise when WiggleDistance is on), where its noise,
    /// scaled by Stretch and shifted by the world's offset, stays within Amount, and where the land's
    /// base height over the water lies between its placement altitudes. GetBiome and GetHeight are
    /// not called here, as they come back through the patches.
    /// </summary>
    internal static Heightmap.Biome GetBiomeAt(WorldGenerator worldGen, float wx, float wy)
    {
        float distance = Mathf.Sqrt(wx * wx + wy * wy) / WorldRadius;
        foreach (var pair in BiomeData)
        {
            var custom = pair.Value;
            Offsets.TryGetValue(pair.Key, out float offset);
            float wiggle = custom.WiggleDistance
                ? (Mathf.PerlinNoise((wx + offset) * 0.0005f, (wy - offset) * 0.0005f) - 0.5f) * 0.05f
                : 0f;
            if (distance < custom.MinDistance + wiggle || distance > custom.MaxDistance + wiggle) continue;

            float noise = Mathf.PerlinNoise((wx + offset) * 0.001f / custom.Stretch, (wy + offset) * 0.001f / custom.Stretch);
            if (noise > custom.Amount) continue;

            float altitude = worldGen.GetBaseHeight(wx, wy, false) - WorldInfo.WaterLevel;
            if (altitude < custom.MinAltitude || altitude > custom.MaxAltitude) continue;
            return pair.Key;
        }
        return Heightmap.Biome.None;
    }
}
