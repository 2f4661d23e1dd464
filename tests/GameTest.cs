using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a clean engine, a fresh server stand-in (its data folder may be replaced
/// file by file), and the first scene built as the start builds it.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected WebApplication server;
	protected string domain;
	protected Game game;

	protected GameTest()
	{
		EngineHost.Reset();
		FB.Reset();
		OpenIAB.Store.Reset();
	}

	/// <summary>Starts the server; each (file name, text) pair replaces that data file.</summary>
	protected void StartServer(params (string file, string text)[] data)
	{
		string dir = null;
		if (data.Length > 0)
		{
			dir = Path.Combine(Path.GetTempPath(), "slot-data-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			foreach (var d in data)
				File.WriteAllText(Path.Combine(dir, d.file), d.text);
		}
		server = ServerApp.Start("http://127.0.0.1:0", dir);
		domain = server.Urls.First();
	}

	/// <summary>The first scene, then frames until the player is read and the lobby is loaded.</summary>
	protected void Boot(params (string file, string text)[] data)
	{
		if (server == null)
			StartServer(data);
		EngineHost.RegisterResource("textures/but_close", new Texture2D(32, 32));
		new GameObject("UI Root").AddComponent<UICamera>();
		new GameObject("GameServer").AddComponent<GameServer>().domain = domain;
		new GameObject("PriceManager").AddComponent<PriceManager>();
		new GameObject("OpenIABManager").AddComponent<OpenIABManager>();
		new GameObject("AdsController").AddComponent<AdsController>();
		game = new GameObject("Game").AddComponent<Game>();
		game.gameSettings.update_url = "http://store.example/slot";
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "lobby", 30f));
	}

	public void Dispose()
	{
		EngineHost.Reset();
		if (server != null)
			server.StopAsync().Wait();
	}
}
