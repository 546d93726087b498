/*
 * Checks the game's data rules on their own or against a running game: how the battle log packs
 * entries for the server, how goal criteria compare, how summon and purchase types convert, when
 * allies count as taken or active, how device ids reach the file and the server, how a mission
 * result hands over its response, how the energy ball picks its resources and how reference keys
 * find objects. Each test first resets the engine, through Host.Reset or through Harness.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using T = ActionLogEntry.EntryType;
using W = ActionLogEntry.Who;
using C = Goal.EvalCriteria.Criteria;
using I = IAPDataModel;

public class DataRulesTests
{
	[Fact]
	public void ActionLogCollectsAndPacksEveryKind()
	{
		Host.Reset();
		ActionLogManager log = new GameObject("Battle").AddComponent<ActionLogManager>();
		// A frame runs the new manager before any entry is added.
		Host.Frame();
		log.Add(new OrbDamageLogEntry(T.OrbDamage, W.Player, 2, 1, Affinity.Fire, EnemyController.HitType.Normal));
		log.Add(new SkillActivatedLogEntry(T.SkillActivated, W.Ally, 1, 7, 4));
		log.Add(new SkillActivatedLogEntry(T.SkillActivated, W.Player, 0, 7));
		log.Add(new SkillCompletedLogEntry(T.SkillCompleted, W.Player, 0, 7, SkillCompletedLogEntry.Why.ApplyDone));
		log.Add(new SkillAppliedEnemyLogEntry(T.SkillAppliedEnemy, W.Wanderer, 0, 7, 3, Affinity.Earth));
		log.Add(new SkillAppliedCardLogEntry(T.SkillAppliedCard, W.Player, 0, 7, 5));
		log.Add(new SkillMissActivateLogEntry(T.SkillMissActivation, W.Player, 0, 7, 6));
		log.Add(new SyncDice(T.SyncDice, W.Server, 3.5f, 2));
		Assert.Equal(8, log.Count);
		// Every entry packs as its type number, then its Who (Player 1, Wanderer 2, Ally 3, Server
		// 4), then its own fields. The SkillActivated built without a fourth number packs one
		// field fewer, ApplyDone packs as 2, and SyncDice puts its count before its float, set off
		// by spaces.
		Assert.Equal("[[1,1,2,1,3,0],[2,3,1,7,4],[2,1,0,7],[3,1,0,7,2],[4,2,0,7,3,2],[5,1,0,7,5],[9,1,0,7,6],[10,4, 2, 3.5]]", log.PackForServer());
		// A device whose locale writes decimals with a comma packs the same.
		CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		CultureInfo.CurrentCulture = comma;
		Assert.EndsWith("[10,4, 2, 3.5]]", log.PackForServer());
		// Restores the culture so later tests run under the one they started with.
		CultureInfo.CurrentCulture = culture;
		// Clear leaves an empty array.
		log.Clear();
		Assert.Equal("[]", log.PackForServer());
		log.Add(new SyncDice(T.SyncDice, W.Server, 1, 1));
		// Reset also drops every entry.
		log.Reset();
		Assert.Equal(0, log.Count);
	}

	[Fact]
	public void GoalCriteriaCompareTargetWithAchieved()
	{
		Goal.EvalCriteria ec = new Goal.EvalCriteria();
		// The made function takes the target first and the achieved value second, so LessThan
		// holds for (5, 4) because 4 is below 5.
		var cases = new (C, bool, bool, bool)[] // target 5 with achieved 4, 5, 6
		{
			(C.LessThan, true, false, false), (C.LessThanEquals, true, true, false), (C.Equals, false, true, false),
			(C.GreaterThan, false, false, true), (C.GreaterThanEquals, false, true, true),
		};
		foreach (var (c, below, at, above) in cases)
			Assert.Equal((below, at, above), (ec.MakeEvalFunc(c)(5, 4), ec.MakeEvalFunc(c)(5, 5), ec.MakeEvalFunc(c)(5, 6)));
		// An unknown criterion gives no function instead of throwing.
		Assert.Null(ec.MakeEvalFunc((C)99));
		// Assert.Throws needs exactly Exception, not a subclass, from every goal type.
		foreach (GoalFactory.GoalType type in Enum.GetValues<GoalFactory.GoalType>())
			Assert.Throws<Exception>(() => GoalFactory.CreateGoal(type));
	}

	[Fact]
	public void ConversionsNameSummonAndPurchaseTypes()
	{
		// A summon type with no name converts to an empty string, which leaves the trailing comma.
		Assert.Equal("Ally Jewels,Magic Jewels,", string.Join(",", new[] { SummonType.friend, SummonType.premium, (SummonType)9 }.Select(SummonTypeConversion.ToUIString)));
		// Null and unknown strings both map to Unknown.
		Assert.Equal("EnergyPotion,PremiumCurrency,Unknown,Unknown", string.Join(",", new[] { "energy_potion", "premium_currency", null, "gold" }.Select(I.TypeStringToEnum)));
		// Unknown converts back to an empty string, not to a name.
		Assert.Equal("energy_potion,premium_currency,", string.Join(",", new[] { I.Type.EnergyPotion, I.Type.PremiumCurrency, I.Type.Unknown }.Select(I.TypeEnumToString)));
	}

	[Fact]
	public void AlliesAreTakenWhileBlockedAndActiveWithinADay()
	{
		// UnixTs counts milliseconds here, so an hour is 3600000.
		long now = TimeUtility.UnixTs, hour = 3600000;
		// Ally 5 acted an hour ago and is blocked for one more hour, so it is taken and active.
		// Ally 6 acted 25 hours ago and its block ended an hour ago, so neither holds. Ally 7 has
		// no time and no block.
		Harness.Start(@"{""allies"":[{""id"":5,""lastActionTime"":" + (now - hour) + @"},{""id"":6,""lastActionTime"":" + (now - 25 * hour)
			+ @"},{""id"":7}],""profile"":{""missionBlockedAllies"":{""5"":" + (now + hour) + @",""6"":" + (now - hour) + "}}}");
		Assert.Equal(new[] { (true, true), (false, false), (false, false) }, UserProfileManager.instance.UserAllies.Select(a => (a.AlreadyTaken, a.IsActive)));
	}

	[Fact]
	public void DeviceIdsAreKeptOnFileAndSentToTheServer()
	{
		// Setup runs no frame, so the device file is not written yet.
		Harness.Setup();
		string file = Path.Combine(Harness.Dir, "deviceIDs.octo");
		Assert.False(SaveLoad.ExistData());
		Harness.Online();
		// Going online writes the profile id 1001 from DefaultSeed to the file.
		Assert.Equal((true, "1001"), (SaveLoad.ExistData(), File.ReadAllText(file).Trim()));
		SaveLoad.AddNewUserId(2002);
		Host.Frame();
		// A new id reaches the server after a frame, sent together with the ids already kept.
		Assert.Equal("[\"1001\",\"2002\"]", Harness.Server.State["deviceIds"].ToJsonString());
		Assert.Equal(new[] { "1001", "2002" }, File.ReadAllLines(file));
		// With the server's list emptied, adding a known id sends nothing and leaves two lines on
		// file.
		Harness.Server.State["deviceIds"] = new JsonArray();
		SaveLoad.AddNewUserId(1001);
		Host.Frame();
		Assert.Equal(("[]", 2), (Harness.Server.State["deviceIds"].ToJsonString(), File.ReadAllLines(file).Length));
		// Loading trims spaces and skips blank and non-numeric lines.
		File.WriteAllText(file, "1001\n\nabc\n 2002 \n");
		Assert.Equal(new long[] { 1001, 2002 }, SaveLoad.LoadCurrentIds().ids);
	}

	[Fact]
	public void MissionResultHandsOverTheServersAnswerWhicheverComesFirst()
	{
		// Mission 77 gives 50 xp and 10 for the ally; mission 78 gives 20 xp.
		Harness.Start(@"{""allies"":[{""id"":6}],""missions"":{""77"":{""xp"":50,""missionId"":3,""allyReward"":10},""78"":{""xp"":20}}}");
		FriendRecord ally = UserProfileManager.instance.UserAllies[0];
		FuzionServer.Response got = null;
		// Completes a mission and clears the last response, so each check sees only what comes
		// after.
		MissionResultSceneDataModel Send(long id, FriendRecord a, bool won)
		{
			var m = new MissionResultSceneDataModel(new MissionInstance { id = id }, a, won, false, false, false);
			m.CompleteMission();
			got = null;
			return m;
		}
		var dm = Send(77, ally, true);
		// When the callback is asked for before the answer arrives, it waits for the next frame.
		dm.GetCompleteMissionResponse(r => got = r);
		Assert.Null(got);
		Host.Frame();
		// The ally reward comes back as friend in the result, and the ally is then taken.
		Assert.Equal((null, 50, 10, true), (got.error, (int)got.data["missionResult"]["xp"], (int)got.data["missionResult"]["friend"], ally.AlreadyTaken));
		dm = Send(78, null, false);
		Host.Frame();
		// When the callback is asked for after the answer has arrived, it runs at once.
		dm.GetCompleteMissionResponse(r => got = r);
		// A lost mission gives 0 xp, so the profile keeps the 50 from mission 77.
		Assert.Equal((0, 50), ((int)got.data["missionResult"]["xp"], UserProfileManager.instance.UserProfile.stats.xp));
		// Completing 78 a second time is refused with NotFound.
		Send(78, null, true).GetCompleteMissionResponse(r => got = r);
		Host.Frame();
		Assert.Equal(FuzionServer.Error.Code.NotFound, got.error.code);
	}

	[Fact]
	public void EnergyBallPicksAttackResourcesFromTheSquad()
	{
		Host.Reset();
		// A user card that holds only the card data the energy ball reads.
		UserCard Card(Affinity a, int evo, int rarity) => new UserCard { cardDM = new CardDataModel { affinity = a, evolutionStage = evo, rarity = rarity } };
		// Drops the first 14 characters of each resource name and compares the rest.
		string Names(EnergyBallConfiguration e) => string.Join(" ", new[] { e.coreEv, e.coreRa, e.orbitEv, e.orbitRa, e.tailEv, e.tailRa }.Select(o => o.name.Substring(14)));
		// Fire at evolution 2 and rarity 7 gives core Ev2 and Ra5. Water in the second slot gives
		// Ice orbit names, and its rarity 0 becomes Ra1. With no third card the tail takes Fire at
		// Ev1 Ra1.
		Assert.Equal("FireCoreEv2 FireCoreRa5 IceOrbitEv3 IceOrbitRa1 FireTailEv1 FireTailRa1",
			Names(EnergyBallConfiguration.FromSquad(Card(Affinity.Fire, 2, 7), Card(Affinity.Water, 3, 0), null)));
		// With no first or second card, core and orbit fall back to Neutral at level 1, and the
		// Death card sets the tail.
		Assert.Equal("NeutralCoreEv1 NeutralCoreRa1 NeutralOrbitEv1 NeutralOrbitRa1 DeathTailEv1 DeathTailRa4",
			Names(EnergyBallConfiguration.FromSquad(null, null, Card(Affinity.Death, 1, 4))));
	}

	[Fact]
	public void ReferenceKeysFindKeyedObjects()
	{
		Host.Reset();
		GameObject root = new GameObject("root");
		root.AddComponent<ReferenceKey>().key = "root";
		// Three children of root share the key btn, in the order a, b, c.
		GameObject[] k = new[] { "a", "b", "c" }.Select(n => { var r = Harness.Child<ReferenceKey>(root, n); r.key = "btn"; return r.gameObject; }).ToArray();
		// c is made inactive, so GameObjectsForKey leaves it out.
		k[2].SetActive(false);
		UILabel la = k[0].AddComponent<UILabel>(), la2 = k[0].AddComponent<UILabel>(), lb = k[1].AddComponent<UILabel>();
		// The first keyed object and its first label are returned, and HasReferenceKey looks only
		// at the object's own key, not at its children's.
		Assert.Equal((k[0], la, true, false), (root.GameObjectForKey("btn"), root.ComponentForKey<UILabel>("btn"), root.HasReferenceKey("root"), root.HasReferenceKey("btn")));
		Assert.Equal(new[] { k[0], k[1] }, root.GameObjectsForKey("btn"));
		// Components come from every matching object, in object order.
		Assert.Equal(new[] { la, la2, lb }, root.ComponentsForKey<UILabel>("btn"));
		Assert.Null(root.ComponentForKey<UILabel>("none"));
		Assert.Empty(root.GameObjectsForKey("none"));
		// Called on null, the lookup gives null instead of throwing.
		Assert.Null(((GameObject)null).GameObjectForKey("btn"));
	}
}
