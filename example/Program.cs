// The short host program: does the mod loader's part and the game's part, nothing more. It loads
// the plug-in through the Chainloader, starts the game for the seed in its first argument, runs a
// few frames, and quits the way the game does.
using System;
using System.IO;
using BepInEx.Bootstrap;
using UnityEngine;

int seed = args.Length > 0 ? int.Parse(args[0]) : 12345;
Chainloader.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BiomesJungle.dll"));
Game.StartGame(seed);
Engine.RunFrames(30);
Application.Quit();
