/*
 * Tests the plugin's live config file: entries it writes, edits picked up by the file watcher,
 * save on quit, the server lock and the version check between peers. WaitFor sleeps and runs
 * frames so that watcher events, passed on through the main-thread dispatcher, take effect. Edit
 * rewrites the file with a single text replacement. Peer builds an extra ZRoutedRpc with its own
 * ConfigSync by briefly swapping the global router instance.
 */
using System;
using System.IO;
using System.Threading;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using HarmonyLib;
using ServerSync;
using UnityEngine;
using Xunit;

namespace BiomesJungle.Tests;

/// <summary>The config file, its reload on edit, save on quit, the server lock and the version check.</summary>
[Collection("Game")]
public class ConfigTests
{
    /// <summary>
    /// The plugin instance is looked up in the chainloader by its GUID.
    /// </summary>
    private static BiomesJunglePlugin Plugin => (BiomesJunglePlugin)Chainloader.PluginInfos["quaririx.BiomesJungle"].Instance;

    /// <summary>Runs frames, so the main-thread dispatcher hands on the watcher's events, until the condition holds.</summary>
    private static void WaitFor(Func<bool> condition)
    {
        // At most 200 rounds of 50 ms, about 10 seconds of wall time.
        for (int i = 0; i < 200 && !condition(); i++)
        {
            Thread.Sleep(50);
            Engine.RunFrames(1);
        }
        Assert.True(condition());
    }

    private static void Edit(string from, string to)
    {
        var text = File.ReadAllText(GameFixture.ConfigFile);
        // The string must be present, or the write would silently leave the file unchanged.
        Assert.Contains(from, text);
        File.WriteAllText(GameFixture.ConfigFile, text.Replace(from, to));
    }

    /// <summary>A peer of the game's network with its own ConfigSync of the mod.</summary>
    private static ZRoutedRpc Peer(bool server, string version, out ConfigSync sync)
    {
        var local = ZRoutedRpc.instance;
        // The ConfigSync is built while the new router is the global instance, so anything it
        // reads from the instance during construction sees the peer.
        ZRoutedRpc.instance = new ZRoutedRpc(server);
        sync = new ConfigSync("quaririx.BiomesJungle") { DisplayName = "BiomesJungle", CurrentVersion = version, MinimumRequiredVersion = version, ModRequired = true };
        (ZRoutedRpc.instance, local) = (local, ZRoutedRpc.instance);
        return local;
    }

    [Fact]
    public void File_ShowsTheServerLock_AndAModConfigEntryTakesAnEditedValue()
    {
        Assert.Contains("## Force Server Config [Synced with Server]\nForce Server Config = true", File.ReadAllText(GameFixture.ConfigFile));
        // ModConfig entries are synced by default; passing false, as on 261, marks them Not
        // Synced.
        var entry = Plugin.ModConfig("Test", "Radius", 10, "A radius");
        Assert.Contains("## A radius [Synced with Server]\nRadius = 10", File.ReadAllText(GameFixture.ConfigFile));
        Edit("Radius = 10", "Radius = 25");
        WaitFor(() => entry.Value == 25);
    }

    [Fact]
    public void UnreadableFile_LogsThePluginsErrors_AndTheGameGoesOn()
    {
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            // "perhaps" cannot be read as a bool, so the reload fails and the plugin writes its
            // errors to the console.
            Edit("Force Server Config = true", "Force Server Config = perhaps");
            WaitFor(() => log.ToString().Contains("Please check your config entries for spelling and format!"));
            Assert.Contains("There was an issue loading your quaririx.BiomesJungle.cfg", log.ToString());
        }
        finally
        {
            Console.SetOut(console);
            // Saving rewrites the file from the values held in memory, so later tests read a valid
            // file again.
            Plugin.Config.Save();
        }
        Engine.RunFrames(1);
    }

    [Fact]
    public void Quitting_SavesTheConfig()
    {
        var entry = Plugin.ModConfig("Test", "Height", 1f, "A height", false);
        // With save-on-set off, setting the value leaves the file alone until OnDestroy, called
        // through reflection, writes it.
        Plugin.Config.SaveOnConfigSet = false;
        try
        {
            entry.Value = 7.5f;
            Assert.DoesNotContain("Height = 7.5", File.ReadAllText(GameFixture.ConfigFile));
            Traverse.Create(Plugin).Method("OnDestroy").GetValue();
            Assert.Contains("## A height [Not Synced with Server]\nHeight = 7.5", File.ReadAllText(GameFixture.ConfigFile));
        }
        finally { Plugin.Config.SaveOnConfigSet = true; }
    }

    [Fact]
    public void Client_OfALockedServer_TakesItsSyncedValues_AndKeepsItsOwnUnsyncedOnes()
    {
        var client = ZRoutedRpc.instance;
        var synced = Plugin.ModConfig("Sync", "Synced", 1, "");
        var unsynced = Plugin.ModConfig("Sync", "Unsynced", 2, "", false);
        // Each call builds a version 0.0.4 server peer whose own temp-file config holds the lock,
        // a synced entry and an unsynced entry.
        ZRoutedRpc Server(bool locked, int value, out ConfigFile file)
        {
            var server = Peer(true, "0.0.4", out var sync);
            file = new ConfigFile(Path.Combine(Path.GetTempPath(), "BiomesJungle.server.cfg"), false) { SaveOnConfigSet = false };
            var lockEntry = file.Bind("General", "Force Server Config", locked);
            sync.AddLockingConfigEntry(lockEntry);
            sync.AddConfigEntry(lockEntry);
            sync.AddConfigEntry(file.Bind("Sync", "Synced", value));
            sync.AddConfigEntry(file.Bind("Sync", "Unsynced", value)).SynchronizedConfig = false;
            return server;
        }

        // The game's router is marked as a client while connected, and both settings are restored
        // in the finally block.
        client.m_server = false;
        try
        {
            Server(true, 50, out _).Connect(client);
            // The synced entry takes the server's 50; the unsynced one keeps its local 2.
            Assert.Equal((50, 2), (synced.Value, unsynced.Value));
            synced.Value = 3;
            unsynced.Value = 4;
            // Under the lock a local write to the synced entry does not stick, while the unsynced
            // entry takes 4.
            Assert.Equal((50, 4), (synced.Value, unsynced.Value));

            Server(false, 70, out _).Connect(client);
            // After connecting to an unlocked server holding 70, the synced value stays at 50, and
            // a local write then holds.
            Assert.Equal(50, synced.Value);
            synced.Value = 5;
            Assert.Equal(5, synced.Value);
        }
        finally
        {
            client.m_server = true;
            client.m_peers.Clear();
        }
    }

    [Fact]
    public void Server_RefusesAnOlderClient_AndOneWithoutTheMod()
    {
        var server = ZRoutedRpc.instance;
        var older = Peer(false, "0.0.3", out _);
        var bare = new ZRoutedRpc(false);
        var current = Peer(false, "0.0.4", out _);
        server.Connect(older);
        server.Connect(bare);
        server.Connect(current);
        // Only the peer with a matching version stays connected; each refused peer gets a reason,
        // and the accepted one gets none.
        Assert.Equal(new[] { current }, server.m_peers);
        Assert.Equal("Mod BiomesJungle requires version 0.0.4, the client has 0.0.3", older.m_disconnectReason);
        Assert.Equal("Mod BiomesJungle 0.0.4 is required", bare.m_disconnectReason);
        Assert.Null(current.m_disconnectReason);
        server.m_peers.Clear();
    }
}
