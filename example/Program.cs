// The start: does the engine's part of the game's first scene and runs the engine loop.
// Usage: Example <server url> [seconds of game time, default 5]
using System;
using System.Globalization;
using UnityEngine;

string domain = args.Length > 0 ? args[0] : "http://127.0.0.1:5055";
float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 5f;

// Blank placeholder for the art that the code loads from Resources.
EngineHost.RegisterResource("textures/but_close", new Texture2D(32, 32));

// The first scene: the UI camera and the objects the code finds there.
new GameObject("UI Root").AddComponent<UICamera>();
new GameObject("GameServer").AddComponent<GameServer>().domain = domain;
new GameObject("PriceManager").AddComponent<PriceManager>();
new GameObject("OpenIABManager").AddComponent<OpenIABManager>();
new GameObject("AdsController").AddComponent<AdsController>();
Game game = new GameObject("Game").AddComponent<Game>();
game.m_Debug = true;
game.m_Srv_Debug = true;
game.gameSettings.update_url = domain + "/static/update.html";

EngineHost.RunUntil(() => Application.loadedLevelName == "lobby", seconds);
EngineHost.RunFor(Math.Max(0f, seconds - Time.time));
Console.WriteLine("game time " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s, level \"" + Application.loadedLevelName + "\"");
