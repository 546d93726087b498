/*
 * Tests the database layer against a seeded data model. Each test seeds the database through
 * Harness, using the INSERT statements in All or the defaults, and connects a DataModelAccess to
 * AppConfig.dataModelPath. It then checks either the values handed back by the query methods or
 * the caches Connect and Start fill on CacheManager (aliased CM) and other static managers. These
 * caches and TutorialState.CurrentStep are static and outlive a single connect. Harness.Exec
 * changes the database between connects, so within a test the order of steps decides each expected
 * result.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Xunit;
using CM = CacheManager;

/// <summary>
/// Most expected bundleId values end in the bundle number stored in their row, e.g. 30002 for the 2
/// in EVENT_INFO_FEATURE, with a different leading part per table.
/// </summary>
public class DataDbTests
{
	// Every feature on but guildWars.
	static readonly string[] All = new[]
	{
		"FEATURES SELECT column1,'t','1',1,1 FROM (VALUES ('generalOffer'),('moreMenu'),('specialDungeons'),('friendInvite'),('eventInfo'),('welcomeOffer'),('raidBoss'),('eventPoints'),('eliteCards'))",
		"FEATURES VALUES ('guildWars','t','1',1,0)",
		"GAME_DEFAULTS VALUES ('friend-mission-reward-refresh-hours','2'),('max-loaded-asset-bundles-droid','4'),('max-loaded-asset-bundles-phone','6')",
		"cards VALUES (1,'Imp',3,1,1,0,1,30,10,20,100,200,'imp'),(2,'Orc',6,2,1,0,1,40,11,21,101,201,'orc')",
		"card_assets VALUES ('imp',5,1,0.5,2.0,0.05,0.3,3),('orc',4,1,0.1,0.2,0.5,0,1)",
		"ASSET_BUNDLES VALUES (7,2,'ih','ah',''),(3,1,'i3','a3','')",
		"MISSIONS VALUES (10,'Cave',5,0,100),(11,'Lair',6,1,100),(12,'Reef',1,0,101)",
		"REGIONS VALUES (100,'Woods','Dark',2,'ew',1000)",
		"WORLDS VALUES (1000,'World1','e1')",
		"EVENT_INFO_FEATURE VALUES ('map','ev',2)",
		"WELCOME_OFFERS VALUES ('w1','wo',1,NULL,3,60)",
		"MORE_MENU VALUES ('mm',4)",
		"TIMERS VALUES ('sale',17)",
		"TUTORIAL_TEXT VALUES ('MeetWanderer','Hello'),('Bogus','x')",
		"HELP_MESSAGES VALUES ('it''s','Help!')",
		"TUTORIAL_KEY_VALUE VALUES ('a','b')",
		"GACHA_OFFERS VALUES ('g1',2,100,'friend',10,NULL,'yes','v','p',NULL,NULL,3),('g2',1,50,'energy',1,'iap','no','v','p2','dp',5,4)",
		"GENERAL_OFFERS VALUES ('o1','Offer','s1',1,0,'friend',1,NULL,'no','v','p',NULL,NULL,2,'energy',NULL,NULL,NULL,'T','X')",
		"STORES VALUES ('s1','Store')",
		"RAID_BOSSES VALUES (1,'Golem',5,3,100000,50,'eg',90,1.5,1,3,0.1,0.2,0.3,0.4,10,2,'friend',5,1.5,'energy',2,'friend',1,'friend',2,'friend',3,'imp',6)",
		"RAID_BOSS_CONFIG VALUES ('bosses-list-refresh-interval','30')",
		"EVENT_POINTS_CONFIG VALUES ('event-point-currency','ep')",
		"EVENT_POINTS_REWARDS_POINTS VALUES (100,'Currency','friend',5),(500,'Card','1',1)",
		"ENVIRONMENT_ASSETS VALUES ('ew',3,1),('es',1,2)",
		"SPECIAL_DUNGEON_CONFIG VALUES ('map-prefab','map')",
		"SPECIAL_DUNGEON_ATTRIBUTES VALUES ('d1','Crypt')",
		"SPECIAL_DUNGEON_FLOORS VALUES (1,'d1',0,2,'ec',4),(2,'d1',1,2,'ec',3)",
		"SPECIAL_DUNGEON_MISSIONS VALUES (50,1,1,2,7),(51,1,2,2,8),(52,2,1,2,9)",
		"ELITE_CARDS_TYPES VALUES (1,1.5,'gold','Gold','Shiny')",
		"ELITE_CARDS_ACTIVE VALUES (1,2)",
		"FRIEND_INVITE_CONFIG VALUES ('google-play-link','gp'),('app-store-link','as'),('invite-question-delay-droid','5')",
		"FRIEND_INVITE_REWARDS VALUES (1,'Invite','Sub','inviteFriend',3,'Currency','friend','10','Card','1','1',NULL,NULL,NULL),(2,'No','No','other',1,'Currency','friend','1',NULL,NULL,NULL,NULL,NULL,NULL)",
		"SKILLS VALUES (1,'Burn')",
		"SKILL_EFFECTS SELECT *,NULL,NULL,NULL,2,'attack','single',NULL,NULL,NULL,NULL,NULL,NULL,NULL FROM (VALUES (1,1,'imp',1,10,NULL,5,0.5,3,'dmg',1.5),(2,1,'imp',1,10,'orc',9,1,0,'heal',2),(3,1,'imp',5,10,NULL,1,1,0,'x',0))",
		"SKILL_PAIN_POINTS VALUES ('uc1',1,3)",
		"LOADING_PREFABS VALUES ('lp',1)",
		"CARD_PARTICLE_PREFABS VALUES ('cp','pp',2)",
		"LOCALIZATION VALUES ('k','v')",
	}.Select(r => "INSERT INTO " + r).ToArray();

	/// <summary>
	/// Hands back the error instead of asserting on it, so tests can check both failed and
	/// successful connects; each call builds a fresh DataModelAccess.
	/// </summary>
	static DataModelAccess Connect(out ConnectDataModel m, out Error e)
	{
		DataModelAccess dma = new DataModelAccess();
		e = dma.Connect(AppConfig.dataModelPath, out m);
		return dma;
	}

	/// <summary>
	/// Null as the first argument together with All seeds every table in All; a failed connect
	/// stops the test here.
	/// </summary>
	static DataModelAccess Connected()
	{
		Harness.Setup(null, All);
		DataModelAccess dma = Connect(out _, out Error e);
		Assert.Null(e);
		return dma;
	}

	[Fact]
	public void ConnectStoresTheFilesMd5AsHash()
	{
		Harness.Setup();
		// The expected hash is worked out apart from the code under test, as lower-case hex of the
		// MD5 over the whole file.
		string md5 = Convert.ToHexStringLower(MD5.HashData(File.ReadAllBytes(AppConfig.dataModelPath)));
		Connect(out ConnectDataModel m, out Error e);
		// One tuple compare checks all four values at once, so a failure shows every actual value
		// together.
		Assert.Equal((null, md5, 1, "http://assets.invalid/"), (e, m.hash, m.version, m.assetUrl));
		File.WriteAllText(Harness.Dir + "/e", "");
		// The empty file pins FileMD5 to a fixed digest in the same lower-case hex form.
		Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", new LanvetixOut().FileMD5(Harness.Dir + "/e"));
	}

	[Fact]
	public void StartCachesTheTablesTheGameReads()
	{
		Harness.Start(null, All);
		var cm = DataModel.current;
		// The phone row ('6') is read, not the droid row ('4'); 2 refresh hours come back as 2 *
		// 3600 * 1000 = 7200000.
		Assert.Equal((6, 7200000), (cm.constantsDM.maxLoadedAssetBundles, ConstantsDataModel.instance.friendMissionRewardRefreshHours));
		Assert.Equal((100, 1f, 60), (CM.cardXpCurveDM.curve[1], CM.affinityRelationshipsDM[4], CurrencyDataModel.GetKnown(CurrencyDataModel.KnownType.energy).max));
		var g = CM.GachaOffersDM;
		// The list is not in insertion order: g2 comes first. For g1, the NULL columns come back
		// as null, "" and 0 by field, and 'yes' becomes true.
		Assert.Equal(("g2", 20003, null, true, "", 0, "energy"), (g[0].name, g[1].bundleId, g[1].iapAlternative, g[1].showConfirmationDialog, g[1].disabledPrefabName, g[1].summonLimit, g[0].currencyDM.name));
		Assert.Equal((120002, null, "Store", 30002, 0, 17L, "gp"), (CM.GeneralOffersDM[0].bundleId, CM.GeneralOffersDM[0].rewardCurrencyName2, CM.StoresDM[0].title, CM.eventInfoFeatureListDM[0].bundleId,
			CM.welcomeOfferListDM[0].priority, CM.timersListDM["sale"].endDateTimeStamp, CM.friendInviteConfig.appStoreLink));
		// The '30' text becomes 30f, and the highest reward threshold, 500 of 100 and 500, becomes
		// maxRequiredPoints.
		Assert.Equal((30f, "ep", 500), (RaidBossManager.instance.defaultBossesRefreshInterval, EventPointsManager.Config.eventPointCurrencyName, EventPointsManager.maxRequiredPoints));
		Assert.Equal(("Gold", "mm", "Crypt", "map"), (CM.eliteCardsDM[2].title, cm.moreMenuDM.prefabName, cm.specialDungeonNamesDM["d1"], CM.specialDungeonConfig.mapPrefabName));
		// guildWars is off because its FEATURES row ends in 0, while the SELECT row turns every
		// other feature on.
		Assert.Equal((false, "Orc", 52, "lp", "pp", "v"), (FeatureDataModel.IsFeatureEnabledInDB(Features.guildWars), cm.cardDMsById[2].name, cm.specialDungeonMissionDMsById[52].id, cm.loadingPrefabDMs[0].prefabName, cm.cardParticlePrefabDMs[0].prefabName, cm.localizationDM["k"].engValue));
	}

	[Fact]
	public void ConnectRejectsOldVersionsAndMissingKeysAndSkipsFeaturesOff()
	{
		Connected();
		// Setting the cache to null first proves that this connect, made at a step before Done,
		// reloads the tutorial table.
		TutorialState.CurrentStep = TutorialState.Step.MeetWanderer;
		CM.tutorialKeyValueDM = null;
		Connect(out _, out Error e);
		Assert.Equal((null, "b"), (e, CM.tutorialKeyValueDM["a"]));
		TutorialState.CurrentStep = TutorialState.Step.Done;
		// Features off: their tables are not read, their caches emptied.
		Harness.Exec("UPDATE FEATURES SET enabled_android=0; DELETE FROM RAID_BOSS_CONFIG");
		Connect(out _, out e);
		// Feature caches are emptied (count 0) or set to null, and the raid boss feature reads as
		// disabled.
		Assert.Equal((null, 0, null, 0, false), (e, CM.GeneralOffersDM.Count, CM.eliteCardsDM, CM.specialDungeonNames.Count, RaidBossManager.IsFeatureEnabledInDB()));
		// With raidBoss back on but its config rows gone, connecting fails with NotFound and
		// leaves the access unconnected.
		Harness.Exec("UPDATE FEATURES SET enabled_android=1 WHERE id='raidBoss'");
		DataModelAccess dma = Connect(out _, out e);
		Assert.Equal((Error.Code.NotFound, false), (e.code, dma.IsConnected()));
		Harness.Exec("UPDATE CONFIG SET VALUE='0' WHERE KEY='VERSION'");
		// Nulling the currency cache lets the next assertion show that a rejected version does not
		// reload it.
		CM.CurrenciesDM = null;
		dma = Connect(out ConnectDataModel m, out e);
		// The raid config is still missing here, yet OldVersion is the error, and m still reports
		// the version it read, 0.
		Assert.Equal((Error.Code.OldVersion, 0, null, false), (e.code, m.version, CM.CurrenciesDM, dma.IsConnected()));
		Harness.Exec("DELETE FROM CONFIG WHERE KEY='ASSET_URL'");
		// With VERSION still 0 and ASSET_URL gone, the error is Exception and no model comes back.
		dma = Connect(out m, out e);
		Assert.Equal((Error.Code.Exception, null, false), (e.code, m, dma.IsConnected()));
	}

	[Fact]
	public void QueriesAnswerFromTheDatabase()
	{
		DataModelAccess d = Connected();
		d.GetSingleCard(1, out var c);
		// Card 1 is checked against its row in cards, and its focus and portrait values against
		// the imp row of card_assets.
		Assert.Equal(("Imp", "Rare", 1f, 0.1f, 0.25f, Affinity.Fire), (c.name, c.rarityString, c.focusY, c.focusSize, c.portraitX, c.affinity));
		d.GetSomeCards(new[] { 1, 2 }, out var cards);
		d.GetSomeCardAssets(new[] { "imp", "orc" }, out var assets);
		d.GetWorldMissions(1000, out var ms);
		d.GetAllEnvironmentAssets(out var env);
		// For level 3 with targets "" and "orc", effects 1 and 2 match. Effect 3 drops out because
		// its fourth value is 5, not 1, so level 3 falls outside its range.
		d.GetSkillEffectDataModelsForCard("imp", 3, new[] { "", "orc" }, out var se);
		// Cards come back as Orc, Imp even though ids 1, 2 were asked for. Mission 12 (Reef) is
		// missing because its region, 101, has no REGIONS row, while region 100 leads to world
		// 1000.
		Assert.Equal("Orc Imp orc imp 10 11 40001 40003 2 1", string.Join(" ", cards.Select(x => x.name).Concat(assets.Select(x => x.assetName))
			.Concat(ms.Select(x => "" + x.id)).Concat(env.Select(x => "" + x.bundleId)).Concat(se.Select(x => "" + x.id))));
		// se[1] is effect 1: its label "Burn" comes from the SKILLS row of skill 1, and its NULL
		// idle effect becomes "".
		Assert.Equal(("Burn", 0f, 110002, ""), (se[1].flyoffLabel, se[1].funcArg2, se[1].bundleId, se[1].idleEffect));
		d.GetSingleCardAsset("orc", out var a);
		d.GetSingleAssetBundle(7, out var b);
		d.GetSingleMoreMenu(out var mm);
		// The key holds a quote (seeded as 'it''s'), so the lookup must pass it through intact.
		d.GetSingleHelpMessage("it's", out string help);
		d.GetSingleEnvironmentAsset("ew", out var e1);
		d.GetSpecialDungeonConfig(out var sc);
		// Mission 50 is followed by 51, the next one on floor 1; past 51 there is nothing (see
		// NotFound below), because 52 sits on floor 2.
		d.GetNextSpecialDungeonMission(50, out var next);
		d.GetFriendInviteConfig(out var fc);
		d.GetSkillPainPointCount("uc1", 1, out int pain);
		Assert.Equal((Affinity.Water, "ah", 100004, "Help!", 1, "map", 51, "gp", 3), (a.affinity, b.androidHash, mm.bundleId, help, e1.bundlePriority, sc.mapPrefabName, next.mission, fc.appStoreLink, pain));
		d.GetSingleMission(11, out var mi);
		// One lookup follows mission 11 to region 100 and on to world 1000's name.
		Assert.Equal(("Lair", 1, 100, Affinity.Earth, "World1"), (mi.name, mi.bossFlag, mi.regionDM.id, mi.regionDM.affinity, mi.regionDM.worldDM.name));
		d.GetAllTutorialText(out var tt);
		d.GetAllSkillEffectDataModels(out se);
		// The 'Bogus' tutorial key gives a null entry, not an error; all three skill effects are
		// counted.
		Assert.Equal(("Hello", null, 3), (tt[0].text, tt[1], se.Count));
		d.GetRaidBoss(1, out var rb);
		d.GetSomeRaidBosses(new[] { 1 }, out var rbs);
		Assert.Equal((100000L, "ep", 5f, 3f, "Golem", 0.5f, 1), (rb.health, rb.eventPointReward.name, rb.mvpRewards[1].quantity, rb.finisherRewards[0].quantity, rb.cardDM.name, rb.cardDM.focusX, rbs[0].id));
		d.GetSingleSpecialDungeonMission(51, out var sd);
		d.GetAllFriendInviteRewards(out var fr);
		// Mission 51 gives energy cost 8 from its row and 2 floors from dungeon d1; both friend
		// invite rewards are returned.
		Assert.Equal(("Crypt", 2, "ec", Affinity.Death, 8, 10f, "Imp", 2), (sd.dungeonName, sd.numFloors, sd.environment, sd.affinity, sd.energyCost, fr[0].quantity, fr[1].cardDM.name, fr.Count));
	}

	[Fact]
	public void WritesUpdateOrInsertAndQueriesKeepTheirEdges()
	{
		DataModelAccess d = Connected();
		Assert.Null(d.InsertAssetBundle(new AssetBundleDataModel { id = 7, androidHash = "a2", iPhoneHash = "i2" }));
		// An existing id is updated: id 3 takes the new iPhone hash i4, while its android hash a3
		// stays because none was given.
		Assert.Null(d.InsertAssetBundle(new AssetBundleDataModel { id = 3, iPhoneHash = "i4" }));
		Assert.Null(d.InsertAssetBundle(new AssetBundleDataModel { id = 9, iPhoneHash = "i9", androidHash = "a9" }));
		// Id 9 now exists, and a second insert of it with no hashes returns an error.
		Assert.NotNull(d.InsertAssetBundle(new AssetBundleDataModel { id = 9 }));
		d.GetAllAssetBundles(out var b);
		// The list order is 9, 3, 7, not ascending by id.
		Assert.Equal("9 i9 a9,3 i4 a3,7 ih a2", string.Join(",", b.Select(x => x.id + " " + x.iPhoneHash + " " + x.androidHash)));
		d.UpsertSkillPainPoint("uc1", 1, out int pain);
		d.UpsertSkillPainPoint("o'k", 1, out int first);
		d.UpsertSkillPainPoint("o'k", 1, out int second);
		d.GetSkillPainPointCount("o'k", 1, out int got);
		// uc1 goes from its seeded 3 to 4. The new key "o'k", which holds a quote, starts at 1 and
		// then counts up to 2, and the read agrees.
		Assert.Equal((4, 1, 2, 2), (pain, first, second, got));
		// A key with no row gives NotFound and leaves the count at 0.
		Assert.Equal((Error.Code.NotFound, 0), (d.GetSkillPainPointCount("none", 1, out got).code, got));
		Assert.Equal(Error.Code.NotFound, d.GetNextSpecialDungeonMission(51, out _).code);
		d.GetSkillEffectDataModelsForCard("imp", 7, new string[0], out var se);
		// At level 7 with no extra targets, effect 3 now matches. Effect 2 drops out because it
		// needs "orc" among the targets.
		Assert.Equal(new[] { 1, 3 }, se.Select(x => x.id));
		d.GetSomeCards(new int[0], out var cards);
		d.GetSomeRaidBosses(new int[0], out var rbs);
		// Empty id lists give empty lists rather than an error.
		Assert.Equal((0, 0), (cards.Count, rbs.Count));
	}
}
