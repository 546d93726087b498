/*
 * Tests game widgets one at a time against a fresh harness. Each test seeds the profile and config
 * tables through Harness.Setup or Harness.Start and builds GameObjects with the components and
 * children the widget reads. It then goes online or steps frames through Host and compares widget
 * state with expected tuples. Small static builders make the shapes the widgets expect, such as
 * Tree's switch-and-children subtree or Options' controller with two targets. Server edits
 * followed by SessionManager.Login show how widgets react to refreshed data, and every test ends
 * by checking that Host recorded no exceptions.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Holoville.HOTween;
using UnityEngine;
using Xunit;
using H = Harness;

public class WidgetTests
{
	/// <summary>
	/// Builds an insert for the FEATURES table with the given id and the rank in the fourth column;
	/// the other three values are fixed.
	/// </summary>
	static string Feature(string id, int rank = 1) { return "INSERT INTO FEATURES VALUES ('" + id + "','t','0'," + rank + ",1)"; }

	// A subtree as a prefab holds it: the switch and a widget on the root, a widget with a collider, particles with a child.
	static GameObject Tree<T>() where T : Component
	{
		GameObject root = new GameObject(typeof(T).Name);
		root.AddComponent<UISprite>();
		root.AddComponent<T>();
		// The collider starts disabled, so an enabled collider later can only come from the switch
		// on the root; this child is index 0 and the particles are index 1.
		H.Child<UISprite>(root, "W").gameObject.AddComponent<BoxCollider>().enabled = false;
		Go(H.Child<ParticleSystem>(root, "P").gameObject, "G");
		return root;
	}

	static GameObject Go(GameObject parent, string name) { GameObject g = new GameObject(name); g.transform.parent = parent.transform; return g; }
	/// <summary>
	/// Walks child indexes from the root, so (1, 0) reaches the particles' own child "G".
	/// </summary>
	static Transform Kid(GameObject g, params int[] path) { Transform t = g.transform; foreach (int i in path) t = t.GetChild(i); return t; }
	static bool On(GameObject g, params int[] path) { return Kid(g, path).gameObject.activeSelf; }
	/// <summary>
	/// W and C read child 0 of a Tree, the widget and its collider.
	/// </summary>
	static bool W(GameObject g) { return Kid(g, 0).GetComponent<UISprite>().enabled; }
	static bool C(GameObject g) { return Kid(g, 0).GetComponent<BoxCollider>().enabled; }

	[Fact]
	public void EventVisibilityFollowsRankAndTimer()
	{
		// rank 1 below the feature's rank 2; rank 2 with the event running; rank 2 after it ended.
		foreach (var (xp, hours, see, play) in new[] { (0, 1, false, false), (150, 1, true, true), (150, -1, true, false) })
		{
			H.Setup(@"{""profile"":{""stats"":{""xp"":" + xp + "}}}", Feature("eventInfo", 2),
				"INSERT INTO TIMERS VALUES ('event'," + (TimeUtility.UnixTs + hours * 3600000L) + ")");
			GameObject cantPlay = Tree<ShowIfUserCantPlay>(), list = Tree<HideIfUserCantPlayMissionList>();
			GameObject hide = Tree<HideIfUserCantSeeTheEvent>(), show = Tree<ShowIfUserCantSeeTheEvent>();
			H.Online();
			// This widget is enabled exactly when the player can't play, the inverse of the play
			// flag.
			Assert.Equal(!play, cantPlay.GetComponent<UISprite>().enabled);
			// The mission list switch follows visibility for the widget and particles but never
			// turns the collider on.
			Assert.Equal(new[] { see, false, see }, new[] { W(list), C(list), On(list, 1) });
			// The hide switch enables all four parts, collider and grandchild included, when the
			// event can be seen.
			Assert.Equal(new[] { see, see, see, see }, new[] { W(hide), C(hide), On(hide, 1), On(hide, 1, 0) });
			// The show switch is the inverse of the hide switch on the widget, collider and
			// particles.
			Assert.Equal(new[] { !see, !see, !see }, new[] { W(show), C(show), On(show, 1) });
			Assert.Empty(Host.exceptions);
		}
	}

	[Fact]
	public void TopPlayerBorderAndGuildOptionsByWarPeriod()
	{
		H.Start(@"{""profile"":{""topTen"":[1001,7]}}", Feature("guildWars"));
		GameObject row = new GameObject("Row");
		RemarkTopPlayers remark = row.AddComponent<RemarkTopPlayers>();
		UISprite border = H.Child<UISprite>(row, "Border");
		ParticleSystem fx = H.Child<ParticleSystem>(row, "Fx");
		Animation glow = H.Child<Animation>(row, "Glow");
		UISprite spark = H.Child<UISprite>(glow.gameObject, "Spark");
		Host.Frame();
		// After one frame every part of the border is on before any id has been checked.
		Assert.Equal((true, true, true, true), (border.enabled, fx.enableEmission, fx.isPlaying, glow.gameObject.activeSelf));
		// 8 is not in the profile's topTen list, so the border, emission, playback and glow all
		// turn off.
		remark.hideBorderForNotTopPlayers(8);
		Assert.False(border.enabled || fx.enableEmission || fx.isPlaying || glow.gameObject.activeSelf);
		remark.hideBorderForNotTopPlayers(7);
		// 7 is in the list, so the parts come back and the glow's child sprite is enabled too.
		Assert.True(border.enabled && fx.enableEmission && glow.gameObject.activeSelf && spark.enabled);
		// NONE shows neither; ATTACK guild options whatever the guild; DEFENSE by guild (none sent: no guild).
		foreach (var (war, guild, g, n) in new[] { (0, 0, false, false), (0, 4, false, false), (1, 0, true, false), (1, 4, true, false), (2, 0, false, true), (2, 4, true, false) })
		{
			// myGuild is left out when guild is 0, so that case has no guild at all rather than
			// guild 0.
			H.Server.State["profile"]["eventState"] = guild == 0 ? new JsonObject { ["warState"] = war } : new JsonObject { ["warState"] = war, ["myGuild"] = guild };
			SessionManager.instance.Login(null);
			Host.Frame();
			// A new controller is built for each case, so it reads the freshly logged-in profile
			// rather than keeping old state.
			PlayOptionsGuildHideController options = Options();
			Assert.Equal((g, n), (options.guild.activeSelf, options.noGuild.activeSelf));
		}
		// Restarting without the guildWars feature hides both options, even for DEFENSE with a
		// guild, which otherwise shows the guild option.
		H.Start(@"{""profile"":{""eventState"":{""warState"":2,""myGuild"":4}}}");
		PlayOptionsGuildHideController off = Options();
		Assert.False(off.guild.activeSelf || off.noGuild.activeSelf);
		Assert.Empty(Host.exceptions);
	}

	static PlayOptionsGuildHideController Options()
	{
		GameObject root = new GameObject("PlayOptions");
		PlayOptionsGuildHideController c = root.AddComponent<PlayOptionsGuildHideController>();
		c.guild = Go(root, "Guild");
		c.noGuild = Go(root, "NoGuild");
		// The frame lets the controller run before the caller reads its targets.
		Host.Frame();
		return c;
	}

	/// <summary>
	/// Replaces the server's raid boss list with objects that carry only an id; no arguments gives
	/// an empty list.
	/// </summary>
	static void Bosses(params int[] ids) { H.Server.State["raidBosses"] = new JsonArray(ids.Select(i => (JsonNode)new JsonObject { ["id"] = i }).ToArray()); }

	[Fact]
	public void RaidBossCountersFollowTheServerList()
	{
		H.Setup(null, Feature("eventInfo"), Feature("raidBoss"), "INSERT INTO TIMERS VALUES ('event'," + (TimeUtility.UnixTs + 3600000L) + ")",
			"INSERT INTO RAID_BOSS_CONFIG VALUES ('bosses-list-refresh-interval','1')");
		GameObject counter = new GameObject("Counter");
		counter.AddComponent<RaidBossCounterController>();
		UILabel count = H.Label(counter, "Count", "{0}");
		UISprite back = H.Child<UISprite>(counter, "Back");
		GameObject button = new GameObject("RaidButton");
		RaidBossInfoButtonController info = button.AddComponent<RaidBossInfoButtonController>();
		info.upperButtonLabel = H.Label(button, "Upper", "Missions");
		info.lowerButtonLabel = H.Label(button, "Lower", "No boss");
		info.upperAvailableBossText = "Raid";
		info.lowerAvailableBossText = "Bosses!";
		H.Online();
		Host.Frames(2);
		// Before any list arrives, the counter and its back sit at alpha 0.001 and the button
		// keeps its own texts.
		Assert.Equal((0.001f, 0.001f, "Missions", "No boss"), (count.alpha, back.alpha, info.upperButtonLabel.text, info.lowerButtonLabel.text));
		// With no bosses the button loads the mission list scene.
		button.SendMessage("OnRaidBossButton");
		Assert.Equal("MissionListScene", Application.loadedLevelName);
		Bosses(3, 4);
		Host.Frames(5);
		// Five frames are not enough for the new list to reach the manager.
		Assert.Empty(RaidBossManager.instance.raidBosses);
		Host.Frames(10);
		// Two bosses give the count "2", full alpha and the texts set on the controller.
		Assert.Equal(("2", 1f, 1f, "Raid", "Bosses!"), (count.text, count.alpha, back.alpha, info.upperButtonLabel.text, info.lowerButtonLabel.text));
		button.SendMessage("OnRaidBossButton");
		Assert.Equal("RaidBossListScene", Application.loadedLevelName);
		Bosses();
		Host.Frames(15);
		// An empty list gives "0", alpha 0 and the button's first texts again.
		Assert.Equal(("0", 0f, 0f, "Missions", "No boss"), (count.text, count.alpha, back.alpha, info.upperButtonLabel.text, info.lowerButtonLabel.text));
		Object.Destroy(counter);
		Object.Destroy(button);
		Bosses(5);
		Host.Frames(15);
		// With both widgets destroyed, a new server entry is not fetched within 15 frames, so the
		// manager's list stays empty.
		Assert.Empty(RaidBossManager.instance.raidBosses);
		Assert.Empty(Host.exceptions);
	}

	static CurrencyProxy Icon(GameObject parent, string name) { CurrencyProxy c = H.Child<CurrencyProxy>(parent, name); c.gameObject.AddComponent<UISprite>(); return c; }

	[Fact]
	public void EventPointsAndRankOfPlayerAndAlly()
	{
		H.Setup(@"{""profile"":{""EventPoints"":120,""EventLeaderboardRank"":7}}", Feature("eventPoints"),
			"INSERT INTO EVENT_POINTS_CONFIG VALUES ('event-point-currency','energyPotion'),('event-leaderboard-currency','friend')");
		GameObject own = new GameObject("Own"), part = new GameObject("PointsOnly"), ally = new GameObject("Ally");
		RaidBossEventAndLeaderBoard board = own.AddComponent<RaidBossEventAndLeaderBoard>();
		board.eventPointsLabel = H.Label(own, "Points", "{0} pts");
		board.leaderbordLabel = H.Label(own, "Rank", "#{0}");
		board.eventPointIcon = Icon(own, "PointIcon");
		board.leaderboardIcon = Icon(own, "RankIcon");
		// This board has only a points label, so its other fields stay unset and it must still
		// fill the label without raising.
		part.AddComponent<RaidBossEventAndLeaderBoard>().eventPointsLabel = H.Label(part, "Points", "{0}");
		H.Online();
		Assert.Equal(("120 pts", "#7", "potion", "friend"), (board.eventPointsLabel.text, board.leaderbordLabel.text,
			board.eventPointIcon.GetComponent<UISprite>().spriteName, board.leaderboardIcon.GetComponent<UISprite>().spriteName));
		Assert.Equal("120", part.GetComponentInChildren<UILabel>().text);
		RaidBossEventAndLeaderBoardAlly a = ally.AddComponent<RaidBossEventAndLeaderBoardAlly>();
		a.eventPointsLabel = H.Label(ally, "Points", "{0} pts");
		a.leaderbordLabel = H.Label(ally, "Rank", "#{0}");
		a.eventPointIcon = Icon(ally, "PointIcon");
		a.leaderboardIcon = Icon(ally, "RankIcon");
		// The ally board takes its numbers from the given record, not from the player's profile.
		a.SetPlayerRecord(new PlayerRecord { id = 9, EventPoints = 45, EventLeaderboardRank = 3 });
		Assert.Equal(("45 pts", "#3", "potion", "friend"), (a.eventPointsLabel.text, a.leaderbordLabel.text,
			a.eventPointIcon.GetComponent<UISprite>().spriteName, a.leaderboardIcon.GetComponent<UISprite>().spriteName));
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void EnergyOrbStatesAndWeakPointAffinityShowHideAndHit()
	{
		H.Start();
		GameObject orbGo = new GameObject("Orb");
		orbGo.AddComponent<BoxCollider>();
		RaidBossBattleEneryOrb orb = orbGo.AddComponent<RaidBossBattleEneryOrb>();
		orb.orbLabel = H.Label(orbGo, "Label", "3");
		orb.backgroundSprite = H.Child<UISprite>(orbGo, "Back");
		orb.ballIcon = H.Child<UISprite>(orbGo, "Icon");
		ParticleSystem fx = H.Child<ParticleSystem>(orbGo, "Fx");
		ButtonController b = orbGo.AddComponent<ButtonController>();
		b.Background = orb.backgroundSprite;
		// A red start colour lets the final check show that the orb's updates reset the button
		// background to white.
		b.Background.color = new Color(1, 0, 0, 1);
		// No energy wins over selection; then not selected; selected; first selected.
		foreach (var (energy, part, first, label, icon, back, iconName, on) in new[] {
			(false, true, true, Color.gray, Color.white, "BEpanelAtkPwr_OFF", "iconBE_EMPTY", false),
			(true, false, true, Color.gray, Color.gray, "BEpanelAtkPwr_OFF", "iconBE_ON", true),
			(true, true, false, Color.white, Color.white, "BEpanelAtkPwr_OFF", "iconBE_ON", true),
			(true, true, true, Color.white, Color.white, "BEpanelAtkPwr_ON", "iconBE_ON", true) })
		{
			orb.UpdateUI(energy, part, first);
			// The collider follows the energy flag, while particle emission follows the part flag.
			Assert.Equal((label, icon, back, iconName, on, part), (orb.orbLabel.color, orb.ballIcon.color, orb.backgroundSprite.spriteName,
				orb.ballIcon.spriteName, orbGo.GetComponent<BoxCollider>().enabled, fx.enableEmission));
		}
		Assert.Equal(Color.white, b.Background.color);

		GameObject wpGo = new GameObject("WeakPoint");
		// The object stays inactive while its parts are added, so the controller wakes with its
		// icon and sparks in place.
		wpGo.SetActive(false);
		wpGo.AddComponent<BoxCollider>();
		WeakPointController wp = wpGo.AddComponent<WeakPointController>();
		wp.icon = H.Child<UISprite>(wpGo, "Icon");
		wp.icon.transform.localScale = new Vector3(2, 2, 1);
		ParticleSystem sparks = H.Child<ParticleSystem>(Go(wpGo, "Off"), "Sparks");
		sparks.transform.parent.gameObject.SetActive(false);
		wpGo.SetActive(true);
		// A fresh weak point can't be hit, has its collider off and shows a fully transparent
		// icon.
		Assert.False(wp.hittable || wpGo.GetComponent<BoxCollider>().enabled);
		Assert.Equal(0f, wp.icon.alpha);
		// Each affinity rescales x from the original 2, not from the previous value: Water gives
		// 1.84, then Death gives 1.5. y and z stay unchanged.
		foreach (var (aff, sprite, x) in new[] { (Affinity.Water, "water", 1.84f), (Affinity.Death, "death", 1.5f), (Affinity.Earth, "earth", 2.16f), (Affinity.Fire, "fire", 1.32f), (Affinity.Neutral, "neutral", 2f) })
		{
			wp.Affinity = aff;
			Assert.Equal(("affinity_icon_" + sprite + "_v3", new Vector3(x, 2, 1), CardDataModel.ColorForAffinity(aff)), (wp.icon.spriteName, wp.icon.transform.localScale, sparks.startColor));
		}
		wp.Affinity = Affinity.Fire;
		wp.SetEnabled(true);
		Assert.True(wp.hittable && wpGo.GetComponent<BoxCollider>().enabled);
		Sequence show = new Sequence();
		// After 13 frames the show animation has brought the icon to full alpha and back to the
		// Fire scale of 1.32.
		wp.AddShowAnimation(0.2f, 1f, show);
		show.Play();
		Host.Frames(13);
		Assert.Equal((1f, new Vector3(1.32f, 2, 1)), (wp.icon.alpha, wp.icon.transform.localScale));
		Sequence hide = new Sequence();
		wp.AddHideAnimation(0f, 1f, hide);
		hide.Play();
		Host.Frames(11);
		// Hiding leaves a quarter of the shown scale: 1.32 / 4 = 0.33, 2 / 4 = 0.5 and 1 / 4 =
		// 0.25, with alpha 0.
		Assert.Equal((0f, new Vector3(0.33f, 0.5f, 0.25f)), (wp.icon.alpha, wp.icon.transform.localScale));
		EnemyRaidBossController boss = new GameObject("Boss").AddComponent<EnemyRaidBossController>();
		wp.Enemy = boss;
		// Hit records the weak point on its enemy and makes it unhittable at once.
		wp.Hit();
		Assert.Equal(wp, boss.hitWeakPoint);
		Assert.False(wp.hittable);
		Host.Frames(10);
		// Ten frames in, the point is still active and its icon still visible; eight more frames
		// deactivate it and turn its collider off.
		Assert.True(wpGo.activeSelf && wp.icon.alpha > 0);
		Host.Frames(8);
		Assert.False(wpGo.activeSelf || wpGo.GetComponent<BoxCollider>().enabled || wp.hittable);
		Assert.Empty(Host.exceptions);
	}

	static readonly string[] Dungeon = { Feature("specialDungeons"), "INSERT INTO SPECIAL_DUNGEON_CONFIG VALUES ('map-prefab','Map')",
		"INSERT INTO SPECIAL_DUNGEON_ATTRIBUTES VALUES ('d1','Crypt')", "INSERT INTO SPECIAL_DUNGEON_FLOORS VALUES (10,'d1',2,3,'cave',3)",
		"INSERT INTO SPECIAL_DUNGEON_MISSIONS VALUES (100,10,3,4,5)" };

	static UISprite Sprite(GameObject parent, string name, string sprite, Vector3 at)
	{
		UISprite w = H.Child<UISprite>(parent, name);
		w.spriteName = sprite;
		w.transform.localPosition = at;
		return w;
	}

	[Fact]
	public void DungeonProgressLineClampsCompletesFocusesAndSweeps()
	{
		H.Start(null, Dungeon);
		GameObject focus = new GameObject("Focus"), map = Go(focus, "Map"), line = Go(map, "Line");
		DungeonProgress p = map.AddComponent<DungeonProgress>();
		p.focusRoot = focus.transform;
		p.youAreHere = Go(map, "Here").transform;
		p.label = H.Label(map, "Label", "Floor {0}: {1}/{2}");
		// Three spots turn right once: 240 along x, then 160 along y.
		p.spots = new[] { Vector3.zero, new Vector3(240, 0, 0), new Vector3(240, 160, 0) }.Select((v, i) => Sprite(map, "Spot" + i, "", v).transform).ToArray();
		p.baseDotLine = Sprite(line, "Base", "dotOff", Vector3.zero).transform;
		p.baseDotLine.localScale = new Vector3(1, 16, 1);
		p.curDotLine = Sprite(line, "Cur", "dotOn", Vector3.zero).transform;
		Host.Frame();
		Transform s0 = line.transform.GetChild(2), s1 = line.transform.GetChild(3);
		// After a frame the line holds the base and current sprites and then one segment per gap
		// between spots.
		Assert.Equal(4, line.transform.childCount);
		// Each segment's x scale is the gap length, 240 then 160. Its y scale of 16 comes from the
		// base line, and the second segment starts at spot 1.
		Assert.True(s0.localScale == new Vector3(240, 16, 1) && s1.localScale == new Vector3(160, 16, 1) && s1.localPosition == p.spots[1].localPosition);
		// Encodes the three spots and two segments as 1 when their sprite name ends in ON, else 0.
		System.Func<string> lit = () => string.Concat(p.spots.Concat(new[] { s0, s1 }).Select(t => t.GetComponent<UISprite>().spriteName.ToUpper().EndsWith("ON") ? "1" : "0"));
		p.SetProgress(100);
		Assert.Equal(("Floor 2: 3/4", Affinity.Fire, "11010"), (p.label.text, p.affinity, lit()));
		// The marker sits halfway along the second segment, at (240, 80), and the lit line is 80
		// long to reach it.
		Assert.True(p.youAreHere.localPosition == new Vector3(240, 80, 0) && p.curDotLine.localScale == new Vector3(80, 16, 1));
		p.FocusOnProgress(false);
		Assert.True(focus.transform.localPosition == new Vector3(-180, -100, 0));
		// Floor -2 is clamped to 1 and the label shows 1/2 instead of 5/9; only the first spot
		// stays lit and the marker rests on it.
		p.SetProgress(-2, 5, 9, false);
		Assert.Equal(("Floor 1: 1/2", "10000"), (p.label.text, lit()));
		Assert.True(p.youAreHere.localPosition == Vector3.zero);
		// With animation the focus is not set at once; two frames later it has arrived.
		p.FocusOnProgress(true);
		Host.Frames(2);
		Assert.True(focus.transform.localPosition == new Vector3(-160, 0, 0));
		// Floor 9 is clamped to the last floor, 3, and every spot and segment is lit.
		p.SetProgress(9, 2, 3, false);
		Assert.Equal(("Floor 3: 1/1", "11111"), (p.label.text, lit()));
		Assert.True(p.youAreHere.localPosition == p.spots[2].localPosition);
		// With the last argument true, the label changes but the marker stays where the previous
		// call put it.
		p.SetProgress(1, 2, 4, true);
		Assert.Equal("Floor 1: 2/4", p.label.text);
		Assert.True(p.youAreHere.localPosition == p.spots[2].localPosition);
		DungeonProgressTest sweep = map.AddComponent<DungeonProgressTest>();
		sweep.speed = 2;
		// The sweep component changes the floor each frame; over 40 frames it stays within 1 to 3,
		// reaches 3 and ends on 1.
		int[] floors = Enumerable.Range(0, 40).Select(_ => { Host.Frame(); return p.floor; }).ToArray();
		Assert.True(floors.All(f => f >= 1 && f <= 3) && floors.Contains(3) && floors[39] == 1);
		Assert.Empty(Host.exceptions);
	}

	static UILabel Description(GameObject parent, string text, SpecialDungeonDescription.Mode mode)
	{
		UILabel label = H.Label(parent, "Description", text);
		label.gameObject.AddComponent<SpecialDungeonDescription>().mode = mode;
		return label;
	}

	[Fact]
	public void DungeonTextShowsCurrentMissionOrKeyedName()
	{
		H.Setup(@"{""profile"":{""eventState"":{""lastSpecialDungeonId"":""d1"",""specialDungeonState"":{""d1"":{""displayedMissionId"":100}}}}}", Dungeon);
		// The CurrentMission format takes five values, filled here as the dungeon name, 2/3 and
		// 3/4 for the displayed mission.
		UILabel current = Description(new GameObject("Top"), "{0} {1}/{2} {3}/{4}", SpecialDungeonDescription.Mode.CurrentMission);
		GameObject keyed = new GameObject("Keyed"), unknown = new GameObject("Unknown");
		keyed.AddComponent<ReferenceKey>().key = "d1";
		unknown.AddComponent<ReferenceKey>().key = "zz";
		// The key sits on the label's parent, not on the label, so the name is looked up from an
		// ancestor.
		UILabel name = Description(Go(keyed, "Body"), "Enter {0}", SpecialDungeonDescription.Mode.DungeonInfo);
		UILabel none = Description(unknown, "Enter {0}", SpecialDungeonDescription.Mode.DungeonInfo);
		H.Online();
		// The unknown key "zz" leaves the name empty but keeps the rest of the format.
		Assert.Equal(("Crypt 2/3 3/4", "Enter Crypt", "Enter "), (current.text, name.text, none.text));
		SceneTransitionManager.PushToScene(SceneTransitionManager.Scene.PlayersInventoryScene, new PlayerProfileController.Model { profile = new UserProfile() });
		// After pushing another scene with a blank profile, a new CurrentMission description shows
		// nothing.
		Assert.Equal("", Description(new GameObject("Other"), "{0}", SpecialDungeonDescription.Mode.CurrentMission).text);
		Assert.Empty(Host.exceptions);
	}

	static GachaOfferConfigColor[] Offer(bool coins, int spins)
	{
		GameObject go = new GameObject("Offer");
		GachaOfferController offer = go.AddComponent<GachaOfferController>();
		offer.willUseCoins = coins;
		offer.availableSpins = spins;
		GachaOfferConfigColor[] c = new[] { GachaOfferConfigColor.Type.Jewels, GachaOfferConfigColor.Type.Coins, GachaOfferConfigColor.Type.NoSpins }
			.Select(t => { var k = H.Child<GachaOfferConfigColor>(go, t.ToString()); k.type = t; k.color = Color.gray; return k; }).ToArray();
		return c;
	}

	[Fact]
	public void ParticlesOfferColoursCameraDragAndManagers()
	{
		H.Start(null, "INSERT INTO CARD_PARTICLE_PREFABS VALUES ('7','SparkFx',0)");
		GameObject fx = new GameObject("SparkFx");
		fx.AddComponent<ParticleSystem>();
		// The table maps particle id 7 to the resource name registered here.
		Host.RegisterResource("SparkFx", fx);
		ParticlesCardController card = new GameObject("Card").AddComponent<ParticlesCardController>();
		card.prefabProxy = H.Child<PrefabProxy>(card.gameObject, "Proxy");
		card.SetParticle(7);
		Host.Frames(2);
		ParticleSystem shown = card.prefabProxy.GetComponentInChildren<ParticleSystem>();
		card.SetParticle(8);
		Host.Frames(2);
		// Id 8 has no row, so the particle shown for 7 stays and the proxy still has one child.
		Assert.Equal((1, shown), (card.prefabProxy.transform.childCount, card.prefabProxy.GetComponentInChildren<ParticleSystem>()));
		Assert.NotNull(shown);
		card.DeleteParticles();
		Host.Frames(2);
		Assert.Equal(0, card.prefabProxy.transform.childCount);

		GachaOfferConfigColor[] jewels = Offer(false, 0), coins = Offer(true, 3);
		Host.Frame();
		// The jewel offer whitens only its Coins child; the coin offer with spins whitens its
		// Jewels and NoSpins children instead.
		Assert.Equal(new[] { Color.gray, Color.white, Color.gray, Color.white, Color.gray, Color.white },
			jewels.Concat(coins).Select(c => c.GetComponent<UIWidget>().color));

		Camera cam = new GameObject("MainCamera").AddComponent<Camera>();
		cam.orthographicSize = 5;
		cam.transform.position = new Vector3(0, 10, -3);
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		GameObject ground = new GameObject("Map");
		ground.AddComponent<BoxCollider>().size = new Vector3(100, 0.1f, 100);
		ground.AddComponent<CameraDrag>();
		// Adding CameraDrag makes the ground the UI fall-through target; destroying it clears the
		// target again.
		Assert.Equal(ground, UICamera.fallThrough);
		Host.mousePosition = new Vector3(480, 320, 0);
		ground.SendMessage("OnPress", true);
		Host.mousePosition = new Vector3(544, 320, 0);
		Host.Frames(2);
		// A 64-pixel drag to the right moves the looking-down camera 1 unit the other way on x.
		Assert.True(cam.transform.position == new Vector3(-1, 10, -3), cam.transform.position.ToString());
		Host.mousePosition = new Vector3(1200, 1000, 0);
		Host.Frame();
		// A far larger drag stops at x -3.5 and z -5.7.
		Assert.True(cam.transform.position == new Vector3(-3.5f, 10, -5.7f), cam.transform.position.ToString());
		ground.SendMessage("OnPress", false);
		Host.mousePosition = new Vector3(0, 0, 0);
		Host.Frame();
		// After release, mouse moves no longer move the camera.
		Assert.True(cam.transform.position == new Vector3(-3.5f, 10, -5.7f));
		Object.Destroy(ground);
		Host.Frame();
		Assert.Null(UICamera.fallThrough);

		GameObject scene = new GameObject("Managers");
		EnemyManager enemies = scene.AddComponent<EnemyManager>();
		VisitorManager visitors = scene.AddComponent<VisitorManager>();
		ActionLogManager log = new GameObject("Log").AddComponent<ActionLogManager>();
		// Reads private manager fields of MiniGameBaseManager on the log by reflection.
		System.Func<string, object> f = n => typeof(MiniGameBaseManager).GetField(n, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(log);
		// The log on its own object picks up the enemy and visitor managers from the scene and
		// leaves the three absent ones null.
		Assert.Equal(new object[] { null, enemies, null, null, visitors }, new[] { "initiativeManager", "enemyManager", "missionManager", "playerManager", "visitorManager" }.Select(f));
		Assert.Empty(Host.exceptions);
	}
}
