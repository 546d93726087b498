// The host's part, short: a game database and a server with a small player, the main menu's objects
// as its scene would hold them, frames until the game is online, one button pressed.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Mono.Data.Sqlite;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		// Both the app data path and the database file live in a fresh temporary directory.
		string dir = Directory.CreateTempSubdirectory("game").FullName;
		Application.persistentDataPath = dir;
		AppConfig.dataModelPath = Path.Combine(dir, "game.db");
		// The database is built before any game code runs, because AccessBase.Connect opens with
		// FailIfMissing and fails on a missing file.
		using (SqliteConnection db = new SqliteConnection("Data Source=" + AppConfig.dataModelPath))
		{
			db.Open();
			SqliteCommand cmd = db.CreateCommand();
			// schema.sql beside the executable creates the tables, the appended INSERTs seed the
			// rows the game reads, and ExecuteNonQuery runs the whole batch at once.
			cmd.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql"))
				+ "INSERT INTO CONFIG VALUES ('VERSION','1'),('ASSET_URL','http://assets.invalid/');"
				+ "INSERT INTO CARD_XP_CURVE VALUES (1,0),(2,100);"
				+ "INSERT INTO affinity_relationships VALUES (0,1,1,1,1,1);"
				+ "INSERT INTO GAME_DEFAULTS VALUES ('energy-recharge-rate','300');"
				+ "INSERT INTO USER_RANK_CURVE VALUES (1,0,5),(2,100,10),(3,300,15);"
				+ "INSERT INTO CURRENCIES VALUES ('energy','Energy','energy',300,60),('friend','Ally Jewels','friend',0,0);"
				+ "INSERT INTO TUTORIAL_KEY_VALUE VALUES ('first-mission','1');"
				+ "INSERT INTO GACHA_OFFERS VALUES ('allySummon',1,100,'friend',1,'','no','','','',0,0);";
			cmd.ExecuteNonQuery();
		}

		// Port 0 lets the system pick a free loopback port; the probe is stopped so GameServer can
		// bind that port itself.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		// energyTime is the current Unix time in milliseconds, taken when the profile text is
		// built.
		GameServer server = new GameServer(@"{""profile"":{""id"":4242,""nickname"":""Ada"",""stats"":{""xp"":120,""cardSlots"":50},
			""energy"":35,""energyTime"":" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + @",""currencies"":{""friend"":350}}}");
		server.Start(port);
		AppConfig.serverUrl = "http://127.0.0.1:" + port + "/";

		InitializationManager init = new GameObject("InitializationManager").AddComponent<InitializationManager>();
		GameObject bar = new GameObject("TopBar");
		bar.AddComponent<UIPanel>();
		TopBarController top = bar.AddComponent<TopBarController>();
		top.nicknameLabel = Label(bar, "Nickname", "");
		top.rankLabel = Label(bar, "Rank", "Rank {0}");
		top.energyLabel = Label(bar, "Energy", "Energy {0}/{1}");
		top.xpBar = new GameObject("XpBar").AddComponent<UIFilledSprite>();
		top.enBar = new GameObject("EnergyBar").AddComponent<UIFilledSprite>();
		// Runs at most 20 frames and stops early once the InitializationManager reaches
		// OnlineReady; if it never does, the menu is set up anyway.
		for (int i = 0; i < 20 && init.state != InitializationManager.State.OnlineReady; i++)
			Host.Frame();

		GameObject menu = new GameObject("MainMenu");
		UILabel id = Label(new GameObject("PlayerId"), "Id", "");
		// The label's parent is the PlayerId object, which goes under the menu and gets
		// SetUserIdOnLabel.
		id.transform.parent.parent = menu.transform;
		id.transform.parent.gameObject.AddComponent<SetUserIdOnLabel>();
		SummonMainScreenButtonController summon = menu.AddComponent<SummonMainScreenButtonController>();
		summon.gashaSpinsLabel = Label(menu, "Spins", "{0} free spins");
		GameObject inferno = new GameObject("InfernoButton");
		inferno.AddComponent<MainMenuInfernoPrefabController>();
		ButtonController button = inferno.AddComponent<ButtonController>();
		// On a click, ButtonController sends this name to its own object, since no target is set,
		// where MainMenuInfernoPrefabController sits.
		button.functionName = "OnClicInfernoButton";
		Host.Frame();
		inferno.SendMessage("OnClick");

		Console.WriteLine("Player " + top.nicknameLabel.text + " (id " + id.text + ")");
		Console.WriteLine(top.rankLabel.text + ", XP bar " + top.xpBar.fillAmount.ToString("0.00"));
		Console.WriteLine(top.energyLabel.text);
		Console.WriteLine("Summon: " + summon.gashaSpinsLabel.text);
		Console.WriteLine("Inferno button pressed, scene loaded: " + Application.loadedLevelName);
		server.Stop();
	}

	/// <summary>
	/// Creates a child object carrying a UILabel with the given starting text.
	/// </summary>
	static UILabel Label(GameObject parent, string name, string text)
	{
		UILabel label = new GameObject(name).AddComponent<UILabel>();
		label.transform.parent = parent.transform;
		label.text = text;
		return label;
	}
}
