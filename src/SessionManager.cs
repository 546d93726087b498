/*
 * Each public call builds a small JSON body and passes it to Send, which runs Post as a coroutine
 * on this singleton, so the reply arrives in a later frame. Post adds the revision, waits for the
 * WWW, and turns either a transport failure or the answer's error object into response.error. It
 * logs that error, then calls the callback when one was given. Apply is the shared state path: rev
 * and the profile, allies, inbox and raid boss data in the other managers are replaced only when
 * their key is in the answer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using FuzionServer;
using UnityEngine;
using ServerError = FuzionServer.Error;

/// <summary>
/// Talks to the game server: each request is POSTed as JSON to AppConfig.serverUrl + its path. The
/// answer's parts (profile, allies, inbox, raid bosses) are applied before the callback runs. Each
/// request carries the state revision this client last saw; on a stale one the server answers
/// OutOfSync with the current state.
/// </summary>
public class SessionManager : Singleton<SessionManager>
{
	/// <summary>
	/// IncludeFields is needed because FriendRecord, InboxRecord and UserProfile hold their data in
	/// public fields; without it the deserializer would leave those fields at their defaults.
	/// </summary>
	public static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };

	/// <summary>
	/// The last revision any answer carried. It stays 0 until the first answer with a "rev" key.
	/// </summary>
	private long rev;

	public void Login(GenericCallback cb) { Send("login", new JsonObject(), cb); }
	public void GetFriendList(GenericCallback cb) { Send("getFriendList", new JsonObject(), cb); }
	public void GetInbox(GenericCallback cb) { Send("getInbox", new JsonObject(), cb); }
	public void GetRaidBosses(GenericCallback cb) { Send("getRaidBosses", new JsonObject(), cb); }
	public void DeleteAlly(long allyId, GenericCallback cb) { Send("deleteAlly", new JsonObject { ["id"] = allyId }, cb); }
	public void AcceptAllyRequest(long requestId, GenericCallback cb) { Send("acceptAllyRequest", new JsonObject { ["id"] = requestId }, cb); }
	public void RejectAllyRequest(long requestId, GenericCallback cb) { Send("rejectAllyRequest", new JsonObject { ["id"] = requestId }, cb); }
	public void SendAllyRequest(long playerId, GenericCallback cb) { Send("sendAllyRequest", new JsonObject { ["id"] = playerId }, cb); }
	public void ChangeDeckName(string name, int deckIndex, GenericCallback cb) { Send("changeDeckName", new JsonObject { ["name"] = name, ["index"] = deckIndex }, cb); }
	public void SetFavoriteDeck(int deckIndex, GenericCallback cb) { Send("setFavoriteDeck", new JsonObject { ["index"] = deckIndex }, cb); }
	public void ConsumeItem(string itemName, GenericCallback cb) { Send("consumeItem", new JsonObject { ["name"] = itemName }, cb); }
	public void Purchase(string productId, string receipt, GenericCallback cb) { Send("purchase", new JsonObject { ["productId"] = productId, ["receipt"] = receipt }, cb); }
	public void SendIds(string[] ids, GenericCallback cb) { Send("sendIds", new JsonObject { ["ids"] = JsonSerializer.SerializeToNode(ids) }, cb); }

	public void CompleteMission(long missionInstanceId, long allyId, bool won, GenericCallback cb)
	{
		Send("completeMission", new JsonObject { ["id"] = missionInstanceId, ["allyId"] = allyId, ["won"] = won }, cb);
	}

	private void Send(string path, JsonObject body, GenericCallback cb)
	{
		StartCoroutine(Post(path, body, cb));
	}

	private IEnumerator Post(string path, JsonObject body, GenericCallback cb)
	{
		// The revision is stamped when the request is built, so two requests sent before either
		// answers carry the same value.
		body["rev"] = rev;
		WWW www = new WWW(AppConfig.serverUrl + path, Encoding.UTF8.GetBytes(body.ToJsonString()),
			new Dictionary<string, string> { { "Content-Type", "application/json" } });
		yield return www;

		Response response = new Response();
		// On a transport failure data stays null and Apply never runs, so no shared state changes.
		if (www.error != null)
		{
			response.error = new ServerError { code = ServerError.Code.NetworkError, message = www.error };
		}
		else
		{
			response.data = JsonNode.Parse(www.text).AsObject();
			// Apply runs before the error check, so an error answer still updates state from
			// whatever parts it carries.
			Apply(response.data);
			JsonNode error = response.data["error"];
			// The code text must name a ServerError.Code member; otherwise Enum.Parse throws, the
			// coroutine stops, and the callback is never called.
			if (error != null)
				response.error = new ServerError { code = Enum.Parse<ServerError.Code>((string)error["code"]), message = (string)error["message"] };
		}
		if (response.error != null)
			Log.Warning(path + " failed: " + response.error.code + " " + response.error.message);
		if (cb != null)
			cb(response);
	}

	private void Apply(JsonObject answer)
	{
		if (answer["rev"] != null)
			rev = (long)answer["rev"];
		if (answer["allies"] != null)
			UserProfileManager.instance.UserAllies = answer["allies"].Deserialize<List<FriendRecord>>(json);
		if (answer["inbox"] != null)
			InboxManager.instance.inbox = answer["inbox"].Deserialize<List<InboxRecord>>(json);
		if (answer["raidBosses"] != null)
			RaidBossManager.instance.SetList(answer["raidBosses"].AsArray().Select(b => (long)b["id"]).ToList());
		if (answer["profile"] != null)
			UserProfileManager.instance.SetUserProfile(answer["profile"].Deserialize<UserProfile>(json));
	}
}
