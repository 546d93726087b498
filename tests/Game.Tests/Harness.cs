using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using Mono.Data.Sqlite;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The start as the game runs it: a fresh engine, a device that has done the tutorial, a game database
/// (schema.sql, DefaultRows and the test's rows), the server stand-in seeded with DefaultSeed merged with the test's JSON, and an
/// InitializationManager in the scene.
/// </summary>
public static class Harness
{
	public static GameServer Server;
	public static string Dir;
	public static InitializationManager Init;

	public static readonly string[] DefaultRows =
	{
		"INSERT INTO CONFIG VALUES ('VERSION','1'),('ASSET_URL','http://assets.invalid/')",
		"INSERT INTO CARD_XP_CURVE VALUES (1,0),(2,100)",
		"INSERT INTO affinity_relationships VALUES (0,1,1,1,1,1)",
		"INSERT INTO GAME_DEFAULTS VALUES ('energy-recharge-rate','300')",
		"INSERT INTO USER_RANK_CURVE VALUES (1,0,5),(2,100,10),(3,300,15)",
		"INSERT INTO CURRENCIES VALUES ('energy','Energy','energy',300,60),('friend','Ally Jewels','friend',0,0),('energyPotion','Energy Potion','potion',0,0)",
	};

	public const string DefaultSeed = @"{""energyMax"":60,""products"":{""Fuzion_1xEnergyPotion"":{""energyPotion"":1}},
		""profile"":{""id"":1001,""nickname"":""Player"",""stats"":{""xp"":0,""highestMissionId"":0,""cardSlots"":50},
		""energy"":60,""energyTime"":0,""currencies"":{""energyPotion"":0,""friend"":0},
		""ownedCards"":{""1"":{""id"":1,""cardId"":1,""equipped"":true}},""equippedCards"":[1],
		""decks"":[{""name"":""Deck1"",""cards"":[1,0,0,0,0,0,0,0,0]}],""deckFor"":{""MASTER"":0,""NORMAL_MISSION"":0}}}";

	/// <summary>
	/// Everything but running frames; objects the test builds next start in the same frame.
	/// </summary>
	public static void Setup(string seedJson = null, params string[] rows)
	{
		Host.Reset();
		Server?.Stop();
		AppStore.Billing.TestPays(false);
		PopupManager.shown.Clear();
		SceneTransitionManager.CurrentSceneDM = null;
		Reporting.events.Clear();
		while (UICamera.IsBlockingInput())
			UICamera.StopBlockingInput();
		TutorialState.CurrentStep = TutorialState.Step.Done;
		Dir = Directory.CreateTempSubdirectory("game").FullName;
		Application.persistentDataPath = Dir;
		// A player who has done the tutorial; a test of a new player deletes this.
		File.WriteAllText(Path.Combine(Dir, "tutorial.octo"), "Done");
		AppConfig.dataModelPath = Path.Combine(Dir, "game.db");
		Exec(DefaultRows.Prepend(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql"))).Concat(rows).ToArray());
		JsonObject seed = JsonNode.Parse(DefaultSeed).AsObject();
		if (seedJson != null)
			Merge(seed, JsonNode.Parse(seedJson).AsObject());
		Server = new GameServer(seed.ToJsonString());
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Server.Start(port);
		AppConfig.serverUrl = "http://127.0.0.1:" + port + "/";
		Init = new GameObject("InitializationManager").AddComponent<InitializationManager>();
	}

	/// <summary>
	/// Runs SQL on the game database.
	/// </summary>
	public static void Exec(params string[] sqls)
	{
		using SqliteConnection db = new SqliteConnection("Data Source=" + AppConfig.dataModelPath);
		db.Open();
		foreach (string sql in sqls)
			using (SqliteCommand cmd = db.CreateCommand())
			{
				cmd.CommandText = sql;
				cmd.ExecuteNonQuery();
			}
	}

	/// <summary>
	/// Runs frames until the game is online.
	/// </summary>
	public static void Online()
	{
		for (int i = 0; i < 20 && Init.state != InitializationManager.State.OnlineReady; i++)
			Host.Frame();
		Assert.True(Init.state == InitializationManager.State.OnlineReady, string.Join("\n", Host.exceptions));
	}

	public static void Start(string seedJson = null, params string[] rows)
	{
		Setup(seedJson, rows);
		Online();
	}

	/// <summary>
	/// Objects merge key by key; anything else replaces.
	/// </summary>
	static void Merge(JsonObject into, JsonObject from)
	{
		foreach (var kv in from.ToList())
			if (kv.Value is JsonObject o && into[kv.Key] is JsonObject t)
				Merge(t, o);
			else
				into[kv.Key] = kv.Value?.DeepClone();
	}

	/// <summary>
	/// A component on a new child object, as a prefab would hold it.
	/// </summary>
	public static T Child<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	public static UILabel Label(GameObject parent, string name, string text)
	{
		UILabel label = Child<UILabel>(parent, name);
		label.text = text;
		return label;
	}
}
