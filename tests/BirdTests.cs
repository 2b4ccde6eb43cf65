/*
 * Spawns the bundle's JungleMacawBlue prefab at a fixed home point, advances the engine one frame
 * at a time, and reads or sets the bird's private fields by reflection to check its state,
 * waypoint and perch. Perches and birds come from helpers that record every created object, and
 * Dispose destroys them all and resets the time-of-day override and the local player. The
 * constructor fixes the time of day and the random seed, so each test sees the same choices.
 * RunUntil assumes 50 frames per second of game time, and SoundProbe counts the sound copies the
 * bird places.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace BiomesJungle.Tests;

/// <summary>Records where each copy of a sound prefab is placed.</summary>
public class SoundProbe : MonoBehaviour
{
    /// <summary>
    /// Shared by every probe, so a test clears it before it counts.
    /// </summary>
    public static readonly List<Vector3> Played = new();
    /// <summary>
    /// Only clones are recorded, so the template object a test builds by hand adds nothing when its
    /// own Awake runs.
    /// </summary>
    private void Awake() { if (name.EndsWith("(Clone)")) Played.Add(transform.position); }
}

/// <summary>Bird flight from the bundle's JungleMacawBlue prefab, run over the engine's frames.</summary>
[Collection("Game")]
public sealed class BirdTests : IDisposable
{
    private static readonly Vector3 Home = new(600f, 0f, 600f);
    private readonly List<GameObject> _objects = new();

    public BirdTests()
    {
        // The day tests run at debug time 0.5; the night test moves it to 0.9.
        EnvMan.instance.m_debugTimeOfDay = true;
        EnvMan.instance.m_debugTime = 0.5f;
        // A fixed seed makes waypoint and sound choices repeat from run to run.
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        // Destroys birds, perches and the sound template alike, since every helper adds to this
        // list.
        _objects.ForEach(Object.Destroy);
        EnvMan.instance.m_debugTimeOfDay = false;
        Player.m_localPlayer.transform.position = Vector3.zero;
        Player.m_localPlayer.m_ghostMode = false;
    }

    /// <summary>
    /// The bool result of GetSolidHeight is ignored; h is the surface height used to place birds
    /// and perches.
    /// </summary>
    private static float Ground(Vector3 p) { ZoneSystem.instance.GetSolidHeight(p, out float h); return h; }
    private static Traverse Field(SagaBirdAI bird, string name) => Traverse.Create(bird).Field(name);
    /// <summary>
    /// The state is compared as its name string, such as "Perched".
    /// </summary>
    private static string State(SagaBirdAI bird) => Field(bird, "m_state").GetValue().ToString();

    private SagaBirdAI Bird(Vector3 at)
    {
        var go = Object.Instantiate(ZNetScene.instance.GetPrefab("JungleMacawBlue"), at, Quaternion.identity);
        _objects.Add(go);
        return go.GetComponent<SagaBirdAI>();
    }

    private BirdPerchPoint Perch(Vector3 offset)
    {
        var go = new GameObject("perch" + _objects.Count);
        // Home.y and offset.y are 0, so the perch ends up 3 above the ground at its own spot:
        // offset (8,0,0) gives (608, ground+3, 600).
        go.transform.position = Home + offset + new Vector3(0f, Ground(Home + offset) + 3f, 0f);
        // The ZNetView is attached before the perch component, so it already exists when
        // BirdPerchPoint is added.
        go.AddComponent<ZNetView>();
        _objects.Add(go);
        return go.AddComponent<BirdPerchPoint>();
    }

    /// <summary>Runs frames until the bird is in the state, at most the given seconds.</summary>
    private static void RunUntil(SagaBirdAI bird, string state, float seconds = 600f)
    {
        // The default 600 seconds gives at most 30000 frames; the loop stops as soon as the state
        // matches, and the assert then reports a timeout.
        for (int i = 0; i < seconds * 50 && State(bird) != state; i++) Engine.RunFrames(1);
        Assert.Equal(state, State(bird));
    }

    private (SagaBirdAI, BirdPerchPoint) Perched()
    {
        // A single perch 8 units east of Home, so the bird has exactly one place to land.
        var perch = Perch(new Vector3(8f, 0f, 0f));
        var bird = Bird(Home + new Vector3(0f, Ground(Home) + 10f, 0f));
        RunUntil(bird, "Perched");
        return (bird, perch);
    }

    [Fact]
    public void Bird_FliesWaypointsAroundItsSpawnPoint()
    {
        var spawn = Home + new Vector3(0f, Ground(Home) + 10f, 0f);
        var bird = Bird(spawn);
        // The spawn point saved in the ZDO must equal the position the bird was instantiated at.
        Assert.Equal(spawn, bird.GetComponent<ZNetView>().GetZDO().GetVec3(ZDOVars.s_spawnPoint, Vector3.zero));
        var waypoints = new HashSet<Vector3>();
        // 40 seconds of frames, with each distinct waypoint collected once.
        for (int i = 0; i < 40 * 50; i++)
        {
            Engine.RunFrames(1);
            waypoints.Add(Field(bird, "m_waypoint").GetValue<Vector3>());
        }
        Assert.True(waypoints.Count >= 3);
        Assert.All(waypoints, w =>
        {
            Assert.InRange(Vector3.Distance(new Vector3(w.x, 0f, w.z), new Vector3(spawn.x, 0f, spawn.z)), 0f, 50f);
            // Height is measured from the ground or from 32, whichever is higher: over ground at
            // 10, a waypoint must lie between 38 and 47.
            Assert.InRange(w.y - Math.Max(Ground(w), 32f), 6f, 15f);
        });
        Assert.True(Vector3.Distance(bird.transform.position, spawn) > 1f);
    }

    [Fact]
    public void Bird_LandsExactlyOnTheNearestFreePerch_WhichReadsOccupiedFromTheStart()
    {
        var taken = Perch(new Vector3(2f, 0f, 2f));
        // The closest perch, about 2.8 units away, is taken beforehand, so the bird must pass it
        // over.
        taken.Occupy();
        // Distances from Home are 8, about 22.4 and about 25.5; the check below allows 0.5 of
        // slack.
        var perches = new[] { Perch(new Vector3(8f, 0f, 0f)), Perch(new Vector3(-20f, 0f, 10f)), Perch(new Vector3(5f, 0f, -25f)) };
        var bird = Bird(Home + new Vector3(0f, Ground(Home) + 10f, 0f));
        RunUntil(bird, "FlyingToPerch");
        var chosen = Field(bird, "m_currentPerch").GetValue<BirdPerchPoint>();
        Assert.Contains(chosen, perches);
        // The perch reads occupied as soon as the flight to it begins.
        Assert.True(chosen.IsOccupied);
        Assert.All(perches.Where(p => p != chosen), p => Assert.True(
            Vector3.Distance(bird.transform.position, chosen.transform.position) <= Vector3.Distance(bird.transform.position, p.transform.position) + 0.5f));
        RunUntil(bird, "Perched", 10f);
        Assert.Equal(chosen.transform.position, bird.transform.position);
    }

    [Fact]
    public void Bird_ReachesAFreePerchNearTheEdgeOfItsSearchRange()
    {
        var bird = Bird(Home + new Vector3(0f, Ground(Home) + 10f, 0f));
        // One frame passes before the perch exists, and the two timers are then pushed to 100
        // before the one-second limit.
        Engine.RunFrames(1);
        var perch = Perch(new Vector3(0f, 0f, -45f));
        Field(bird, "m_wpTimer").SetValue(100f);
        Field(bird, "m_flyTimer").SetValue(100f);
        RunUntil(bird, "FlyingToPerch", 1f);
        // The perch is 45 units away horizontally, and the height gap keeps the distance between
        // 40 and 50.
        Assert.InRange(Vector3.Distance(bird.transform.position, perch.transform.position), 40f, 50f);
        RunUntil(bird, "Perched", 20f);
    }

    [Fact]
    public void Bird_TakesOffAfterItsLandingTime_OrWhenAPlayerComesNear()
    {
        var (bird, perch) = Perched();
        // Leaving after the landing time also frees the perch.
        RunUntil(bird, "Flying", 61f);
        Assert.False(perch.IsOccupied);

        RunUntil(bird, "Perched");
        Player.m_localPlayer.transform.position = bird.transform.position + new Vector3(3f, 0f, 0f);
        // A ghost-mode player 3 units away does not start a takeoff; once ghost mode is cleared,
        // one frame is enough.
        Player.m_localPlayer.m_ghostMode = true;
        Engine.RunFrames(5);
        Assert.Equal("Perched", State(bird));
        Player.m_localPlayer.m_ghostMode = false;
        Engine.RunFrames(1);
        Assert.Equal("Flying", State(bird));
        Assert.False(perch.IsOccupied);
    }

    [Fact]
    public void Bird_StaysPerchedThroughTheNight_AndIsQuietThen()
    {
        var (bird, perch) = Perched();
        var sound = new GameObject("sound");
        sound.AddComponent<SoundProbe>();
        _objects.Add(sound);
        // The bird's sound becomes the probe template, with a 1 second interval and full chance.
        bird.m_randomSounds.m_effectPrefabs = new[] { new EffectList.EffectData { m_prefab = sound } };
        (bird.m_soundIntervalMin, bird.m_soundIntervalMax, bird.m_soundChance) = (1f, 1f, 1f);
        Field(bird, "m_currentSoundInterval").SetValue(1f);
        Field(bird, "m_soundTimer").SetValue(0f);
        SoundProbe.Played.Clear();
        // 155 frames are 3.1 seconds, which at one sound per second gives 3 sounds, each at the
        // bird.
        Engine.RunFrames(155);
        Assert.Equal(3, SoundProbe.Played.Count);
        Assert.All(SoundProbe.Played, p => Assert.Equal(bird.transform.position, p));

        EnvMan.instance.m_debugTime = 0.9f;
        SoundProbe.Played.Clear();
        // 100 seconds at debug time 0.9: the bird stays put, plays nothing and keeps its perch.
        Engine.RunFrames(100 * 50);
        Assert.Equal("Perched", State(bird));
        Assert.Empty(SoundProbe.Played);
        Assert.True(perch.IsOccupied);
    }

    [Fact]
    public void DestroyedBird_ReleasesItsPerch_AndABirdWithoutZdoTurnsOff()
    {
        var (bird, perch) = Perched();
        Object.Destroy(bird.gameObject);
        // The perch reads free right after the destroy call, with no frame run.
        Assert.False(perch.IsOccupied);

        // With ZDO setup forced off, the bird disables itself; the flag is restored even if the
        // assert fails.
        ZNetView.m_forceDisableInit = true;
        try { Assert.False(Bird(Home).enabled); }
        finally { ZNetView.m_forceDisableInit = false; }
    }
}
