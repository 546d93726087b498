// Plain stand-in for the game's server: one player's state in memory (profile, allies, inbox, decks,
// items, raid bosses, device ids, missions), seeded from JSON, served over HTTP on 127.0.0.1.
// Each request (POST /<name> with a JSON body) is applied to the state and answered with the parts
// it changed, or with {"error":{"code","message"}}. "rev" is the state's revision as changed elsewhere
// (the host raises it when it changes the state as another device or player would); a change asked
// on an older rev is answered OutOfSync with the whole current state.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public class GameServer
{
	public const int DeckSize = 9;
	public const long Day = 24L * 60 * 60 * 1000;

	public readonly JsonObject State;
	private HttpListener listener;

	public GameServer(string seedJson)
	{
		State = JsonNode.Parse(seedJson).AsObject();
		foreach (string key in new[] { "profile", "missions", "products" })
			State[key] ??= new JsonObject();
		foreach (string key in new[] { "allies", "inbox", "sentRequests", "raidBosses", "deviceIds", "receipts" })
			State[key] ??= new JsonArray();
		State["rev"] ??= 1L;
	}

	public void Start(int port)
	{
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Close();
	}

	private void Serve()
	{
		while (true)
		{
			HttpListenerContext c;
			try { c = listener.GetContext(); }
			catch (Exception) { return; }
			string body = new StreamReader(c.Request.InputStream).ReadToEnd();
			string answer;
			lock (State)
				answer = Handle(c.Request.Url.AbsolutePath.Trim('/'), (body == "" ? new JsonObject() : JsonNode.Parse(body)).AsObject()).ToJsonString();
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			c.Response.ContentType = "application/json";
			c.Response.OutputStream.Write(bytes, 0, bytes.Length);
			c.Response.Close();
		}
	}

	private static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }
	private JsonArray List(string name) { return State[name].AsArray(); }

	private static JsonObject Find(JsonArray list, long id)
	{
		return (JsonObject)list.FirstOrDefault(e => Num(e["id"]) == id);
	}

	private static JsonObject Obj(JsonObject o, string name)
	{
		return (o[name] ??= new JsonObject()).AsObject();
	}

	// Any JSON number (seeded, parsed or set here) as a long; 0 when missing.
	private static long Num(JsonNode n)
	{
		return n == null ? 0 : long.Parse(n.ToJsonString());
	}

	private static int Int(JsonObject o, string name)
	{
		return (int)Num(o[name]);
	}

	/// <summary>
	/// Applies one request; returns the answer.
	/// </summary>
	public JsonObject Handle(string path, JsonObject req)
	{
		JsonObject p = State["profile"].AsObject();
		long id = Num(req["id"]);
		string error = null;
		string[] parts;
		bool reads = path == "login" || path.StartsWith("get");
		if (!reads && req["rev"] != null && Num(req["rev"]) < Num(State["rev"]))
			return Answer("OutOfSync", "The client's view is older than the server's", "profile", "allies", "inbox", "raidBosses");
		switch (path)
		{
			case "login":
				parts = new[] { "profile", "allies", "inbox" };
				break;
			case "getFriendList":
				parts = new[] { "allies" };
				break;
			case "getInbox":
				parts = new[] { "inbox" };
				break;
			case "getRaidBosses":
				parts = new[] { "raidBosses" };
				break;
			case "deleteAlly":
				JsonObject ally = Find(List("allies"), id);
				if (ally == null)
					error = "NotFound";
				else
					List("allies").Remove(ally);
				parts = new[] { "allies" };
				break;
			case "acceptAllyRequest":
			case "rejectAllyRequest":
				JsonObject request = Find(List("inbox"), id);
				if (request == null)
					error = "NotFound";
				else
				{
					List("inbox").Remove(request);
					if (path == "acceptAllyRequest")
						List("allies").Add(request["friendRecord"].DeepClone());
				}
				parts = new[] { "inbox", "allies" };
				break;
			case "sendAllyRequest":
				if (Find(List("allies"), id) != null)
					error = "BadRequest";
				else if (!List("sentRequests").Any(e => Num(e) == id))
					List("sentRequests").Add(id);
				parts = new string[0];
				break;
			case "changeDeckName":
			case "setFavoriteDeck":
				int deck = Int(req, "index") / DeckSize;
				if (Int(req, "index") < 0 || deck >= p["decks"].AsArray().Count)
					error = "BadRequest";
				else if (path == "changeDeckName")
					p["decks"][deck]["name"] = (string)req["name"];
				else
					Obj(p, "deckFor")["MASTER"] = deck;
				parts = new[] { "profile" };
				break;
			case "consumeItem":
				string item = (string)req["name"];
				JsonObject currencies = Obj(p, "currencies");
				if (Int(currencies, item) <= 0)
					error = "NotEnough";
				else
				{
					currencies[item] = Int(currencies, item) - 1;
					if (item == "energyPotion")
					{
						p["energy"] = Math.Max(Int(p, "energy"), Int(State, "energyMax"));
						p["energyTime"] = Now;
					}
				}
				parts = new[] { "profile" };
				break;
			case "completeMission":
				error = CompleteMission(p, id, Num(req["allyId"]), (bool)req["won"]);
				parts = new[] { "profile", "missionResult" };
				break;
			case "sendIds":
				State["deviceIds"] = req["ids"].DeepClone();
				parts = new string[0];
				break;
			case "purchase":
				JsonNode product = State["products"][(string)req["productId"] ?? ""];
				string receipt = (string)req["receipt"];
				if (product == null)
					error = "NotFound";
				else if (string.IsNullOrEmpty(receipt) || List("receipts").Any(r => (string)r == receipt))
					error = "BadRequest";
				else
				{
					List("receipts").Add(receipt);
					foreach (var credit in product.AsObject())
						Obj(p, "currencies")[credit.Key] = Int(Obj(p, "currencies"), credit.Key) + Int(product.AsObject(), credit.Key);
				}
				parts = new[] { "profile" };
				break;
			default:
				return Answer("NotFound", "Unknown request " + path);
		}
		if (error != null)
			return Answer(error, path + " was refused", parts);
		return Answer(null, null, parts);
	}

	/// <summary>
	/// A won mission adds its xp and may raise the highest mission; a given ally is blocked for a day,
	/// and gives its reward in friend points unless it was already blocked.
	/// </summary>
	private string CompleteMission(JsonObject p, long id, long allyId, bool won)
	{
		State.Remove("missionResult");
		JsonObject mission = (JsonObject)State["missions"][id.ToString()];
		JsonObject ally = Find(List("allies"), allyId);
		if (mission == null || (allyId != -1 && ally == null))
			return "NotFound";
		State["missions"].AsObject().Remove(id.ToString());
		JsonObject stats = Obj(p, "stats"), result = new JsonObject { ["xp"] = 0, ["friend"] = 0 };
		if (won)
		{
			result["xp"] = Int(mission, "xp");
			stats["xp"] = Int(stats, "xp") + Int(mission, "xp");
			stats["highestMissionId"] = Math.Max(Int(stats, "highestMissionId"), Int(mission, "missionId"));
		}
		if (ally != null)
		{
			JsonObject blocked = Obj(p, "missionBlockedAllies");
			if (Num(blocked[allyId.ToString()]) <= Now)
			{
				result["friend"] = Int(mission, "allyReward");
				Obj(p, "currencies")["friend"] = Int(Obj(p, "currencies"), "friend") + Int(mission, "allyReward");
			}
			blocked[allyId.ToString()] = Now + Day;
		}
		State["missionResult"] = result;
		return null;
	}

	private JsonObject Answer(string error, string message, params string[] parts)
	{
		JsonObject answer = new JsonObject { ["rev"] = State["rev"].DeepClone() };
		foreach (string part in parts)
			if (State[part] != null)
				answer[part] = State[part].DeepClone();
		if (error != null)
			answer["error"] = new JsonObject { ["code"] = error, ["message"] = message };
		return answer;
	}
}
