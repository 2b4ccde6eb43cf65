namespace BiomeManager;

/// <summary>The part of a biome region that vegetation grows in, as the game's Heightmap.BiomeArea.</summary>
public enum BiomeArea
{
    Edge = 1,
    Median = 2,
    Everything = 3,
}
