using System.IO;
using BepInEx;
using BepInEx.Bootstrap;
using BiomesJungle;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BiomesJungle.Tests;

/// <summary>
/// Starts the plug-in once through the Chainloader, before any test runs (Harmony cannot reach a
/// call compiled before its patch), then the game for a seed, as the example host does.
/// </summary>
public sealed class GameFixture
{
    public const int Seed = 12345;
    public static readonly string ConfigFile = Path.Combine(Paths.ConfigPath, "quaririx.BiomesJungle.cfg");

    public GameFixture()
    {
        File.Delete(ConfigFile);
        Chainloader.Start(typeof(BiomesJunglePlugin).Assembly.Location);
        Game.StartGame(Seed);
        Engine.RunFrames(1);
    }
}

[CollectionDefinition("Game")]
public sealed class GameCollection : ICollectionFixture<GameFixture> { }
