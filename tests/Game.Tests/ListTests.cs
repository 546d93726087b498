/*
 * Drives the game's list screens the way their scenes would. Each test seeds Harness with allies,
 * inbox items or cards and builds the screen's objects by hand. It then clicks, drags and presses
 * popup buttons through SendMessage and PopupManager. Rows reads back only the rows in view, top
 * first, so the checks compare labels and positions and, after a frame, what the server holds.
 * Every test ends by requiring that Host recorded no exception.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ListTests
{
	/// <summary>
	/// Card names in id order; the card rows lower-case them into asset names, which then show as
	/// sprite names.
	/// </summary>
	static readonly string[] CardNames = { "Imp", "Orc", "Drake", "Wyrm" };
	// Card i + 1 has rarity i + 1; the player owns one of each (card 1 equipped, from the default seed).
	static readonly string[] CardRows = {
		"INSERT INTO cards VALUES " + string.Join(",", CardNames.Select((n, i) => $"({i + 1},'{n}',{i + 1},1,0,0,0,10,1,1,2,2,'{n.ToLower()}')")),
		"INSERT INTO card_assets VALUES " + string.Join(",", CardNames.Select(n => $"('{n.ToLower()}',0,0,0,0,1,0,0)")),
		"INSERT INTO GAME_DEFAULTS VALUES ('friend-encounter-reward-friend-currency','5')" };
	/// <summary>
	/// Ownership of cards 2 to 4, each with an owned id equal to its card id. Because Harness
	/// merges objects key by key, card 1 from the seed stays owned.
	/// </summary>
	static readonly string OwnedCards = @"""ownedCards"":{" + string.Join(",", new[] { 2, 3, 4 }.Select(i => $@"""{i}"":{{""id"":{i},""cardId"":{i}}}")) + "}";

	/// <summary>
	/// One ally as JSON; more is inserted inside the object, so it has to start with a comma.
	/// </summary>
	static string Ally(long id, string name, long last, string more = "") => $@"{{""id"":{id},""nickname"":""{name}"",""lastActionTime"":{last}{more}}}";

	// A list as its scene holds it: under a panel, with its own camera; built inactive so Awake finds its row prefab.
	static T List<T>(GameObject root, Component row, float size = 200) where T : MonoBehaviour
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		go.transform.parent = root.transform;
		// Orthographic size is half the view height, so the default 200 gives a 400 high view.
		go.AddComponent<Camera>().orthographicSize = size;
		T list = go.AddComponent<T>();
		// The row prefab field is looked up by name, so each list type needs a public field called
		// rowPrefab.
		typeof(T).GetField("rowPrefab").SetValue(list, row.transform);
		go.SetActive(true);
		return list;
	}

	// Kept out of the scene as a prefab.
	static T Keep<T>(T c) where T : Component
	{
		// Registers the row with Host under its object's name.
		Host.RegisterResource(c.name, c.gameObject);
		return c;
	}

	/// <summary>
	/// An empty transform at the given height, used for section anchors and viewport corners.
	/// </summary>
	static Transform Node(Transform parent, string name, float y = 0)
	{
		Transform t = new GameObject(name).transform;
		t.parent = parent;
		t.localPosition = new Vector3(0, y, 0);
		return t;
	}

	static CurrencyProxy Icon(GameObject parent)
	{
		// The proxy's object also carries the sprite, so checks read the icon's sprite name from
		// it.
		CurrencyProxy p = Harness.Child<CurrencyProxy>(parent, "Icon");
		p.gameObject.AddComponent<UISprite>();
		return p;
	}

	static SocialListItem SocialRow()
	{
		GameObject g = new GameObject("SocialRow");
		g.AddComponent<UIDragCamera>();
		SocialListItem s = g.AddComponent<SocialListItem>();
		s.nameLabel = Harness.Child<UILabel>(g, "Name");
		// Labels hold format strings, so the checks read what the row fills in, for example +5
		// from +{0}.
		s.rewardLabel = Harness.Label(g, "Reward", "+{0}");
		s.leaderSprite = Harness.Child<UISprite>(g, "Leader");
		s.eventPoints = Harness.Child<RaidBossEventAndLeaderBoardAlly>(g, "EventPoints");
		s.eventPoints.eventPointsLabel = Harness.Label(s.eventPoints.gameObject, "Pts", "{0} pts");
		s.eventPoints.leaderbordLabel = Harness.Label(s.eventPoints.gameObject, "Rank", "#{0}");
		s.eventPoints.eventPointIcon = Icon(s.eventPoints.gameObject);
		s.eventPoints.leaderboardIcon = Icon(s.eventPoints.gameObject);
		return Keep(s);
	}

	static CardSliceListItem CardRow()
	{
		GameObject g = new GameObject("CardRow");
		// The list points this drag component at itself, as the summon result check shows.
		g.AddComponent<UIDragCamera>();
		CardSliceListItem c = g.AddComponent<CardSliceListItem>();
		c.nameLabel = Harness.Child<UILabel>(g, "Name");
		c.cardSprite = Harness.Child<UISprite>(g, "Card");
		c.selectedIndicator = Harness.Child<UISprite>(g, "Selected").gameObject;
		c.previousIndicator = Harness.Child<UISprite>(g, "Previous").gameObject;
		return Keep(c);
	}

	// The rows in view (parked rows sit at x 800), top first.
	static T[] Rows<T>(GameObject root) where T : Component =>
		root.GetComponentsInChildren<T>().Where(r => r.transform.localPosition.x != 800).OrderByDescending(r => r.transform.localPosition.y).ToArray();

	/// <summary>
	/// Names of the rows in view, top first, separated by commas.
	/// </summary>
	static string Names(GameObject root) => string.Join(",", Rows<SocialListItem>(root).Select(r => r.nameLabel.text));

	/// <summary>
	/// Most clicks go to OnClick; accept, reject and summon buttons pass their own message name.
	/// </summary>
	static void Click(Component c, string message = "OnClick") => c.gameObject.SendMessage(message);

	/// <summary>
	/// Checks the top popup's title before pressing; if no popup is shown, the title check fails
	/// first.
	/// </summary>
	static void Press(string title, string button)
	{
		Assert.Equal(title, PopupManager.CurrentPopupDM?.title);
		PopupManager.CurrentPopupDM.Press(button);
	}

	[Fact]
	public void InboxListShowsScrollsAcceptsAndDeclines()
	{
		string[] names = { "Ann", "Bob", "Cid", "Dan" };
		// Inbox items 11 to 14 carry allies 21 to 24, all with lastActionTime 0.
		Harness.Start(@"{""inbox"":[" + string.Join(",", names.Select((n, i) => $@"{{""id"":{11 + i},""friendRecord"":{Ally(21 + i, n, 0)}}}")) + "]}");
		GameObject root = new GameObject("Panel");
		// A size of 100 makes a 200 high view over 100 high rows.
		InboxList list = List<InboxList>(root, SocialRow(), 100);
		UIViewport view = list.gameObject.AddComponent<UIViewport>();
		// The viewport corners sit 100 above and 100 below the list's centre.
		view.topLeft = Node(list.transform, "TL", 100);
		view.bottomRight = Node(list.transform, "BR", -100);
		SpringPosition spring = list.gameObject.AddComponent<SpringPosition>();
		int changed = 0;
		FriendRecord added = null;
		// Counts list changes and keeps the friend handed over on accept.
		list.listChangedCb = () => changed++;
		list.addFriendCb = f => added = f;
		list.SetInboxItems(InboxManager.instance.inbox);
		Host.Frame();
		// A 200 high view over 100 high rows builds rows 0 to 2 only, centred half a row down each.
		Assert.Equal("Ann,Bob,Cid", Names(root));
		// Row centres sit 50, 150 and 250 below the top: half a row first, then one whole row
		// each.
		Assert.Equal(new[] { -50f, -150f, -250f }, Rows<SocialListItem>(root).Select(r => r.transform.localPosition.y));

		SocialListItem first = Rows<SocialListItem>(root)[0];
		// A press and an upward drag of 200 scroll Ann out of view and bring Dan in after a frame.
		first.gameObject.SendMessage("OnPress", true);
		first.gameObject.SendMessage("OnDrag", new Vector2(0, 200));
		Host.Frame();
		Assert.Equal("Bob,Cid,Dan", Names(root));
		// GotoTop comes during the drag and the release after it. Three frames later the list
		// rests at y -100 with its spring stopped and all four rows in view.
		list.GotoTop();
		first.gameObject.SendMessage("OnPress", false);
		Host.Frames(3);
		Assert.Equal(-100f, list.transform.localPosition.y);
		Assert.False(spring.enabled);
		Assert.Equal("Ann,Bob,Cid,Dan", Names(root));

		// Accepting Bob removes his row at once, fires the change callback and hands him to
		// addFriendCb.
		Click(Rows<SocialListItem>(root)[1], "OnAcceptButton");
		Assert.Equal("Ann,Cid,Dan", Names(root));
		Assert.Equal((1, "Bob"), (changed, added.nickname));
		// Rejecting Ann removes her row and fires the callback a second time.
		Click(Rows<SocialListItem>(root)[0], "OnRejectButton");
		Assert.Equal("Cid,Dan", Names(root));
		Assert.Equal(2, changed);
		// After a frame the server holds only items 13 and 14 and has Bob as its single ally, and
		// the local inbox matches.
		Host.Frame();
		Assert.Equal(new long[] { 13, 14 }, Harness.Server.State["inbox"].AsArray().Select(r => (long)r["id"]));
		Assert.Equal("Bob", (string)Harness.Server.State["allies"].AsArray().Single()["nickname"]);
		Assert.Equal(new long[] { 13, 14 }, InboxManager.instance.inbox.Select(r => r.id));
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void AllySelectorConfirmsTakenAndInactiveAndDeletes()
	{
		long now = TimeUtility.UnixTs;
		// Ann is active and leads with card 3. Tom is blocked for an hour, so he is taken. Ivy's
		// lastActionTime of 0 makes her inactive. Gus is free.
		Harness.Start(@"{""allies"":[" + Ally(21, "Ann", now, @",""leaderCard"":{""cardId"":3}") + "," + Ally(22, "Tom", now) + "," + Ally(23, "Ivy", 0) + ","
			+ Ally(24, "Gus", now) + $@"],""profile"":{{""missionBlockedAllies"":{{""22"":{now + 3600000}}}}}}}", CardRows);
		GameObject root = new GameObject("Panel");
		AllySelectorController ctl = root.AddComponent<AllySelectorController>();
		ctl.allyCountLabel = Harness.Label(root, "Count", "{0}/{1}");
		ctl.selectedAllyLabel = Harness.Child<UILabel>(root, "Selected");
		AllySelectorList list = ctl.allyList = List<AllySelectorList>(root, SocialRow());
		Host.Frame();
		SocialListItem[] rows = Rows<SocialListItem>(root);
		Assert.Equal("Ann,Tom,Ivy,Gus", Names(root));
		// Four allies are shown against the limit of 5 in the {0}/{1} label.
		Assert.Equal("4/5", ctl.allyCountLabel.text);
		// The reward is the friend-encounter default of 5, and Ann's leader sprite is card 3's
		// asset name.
		Assert.Equal(("+5", "drake"), (rows[0].rewardLabel.text, rows[0].leaderSprite.spriteName));

		// A free, active ally is selected at once.
		Click(rows[0]);
		Assert.Equal("Ann", ctl.selectedAllyLabel.text);
		// A taken ally asks Confirm first, and Yes selects him.
		Click(rows[1]);
		Press("Confirm", "Yes");
		Assert.Equal("Tom", ctl.selectedAllyLabel.text);
		// An inactive ally brings up Inactive Ally, and Yes there leaves nothing selected.
		Click(rows[2]);
		Press("Inactive Ally", "Yes");
		Assert.Null(ctl.selectedAlly);

		// Removing Gus asks Confirm, and OK drops his row and lowers the count before the server
		// answers.
		Click(rows[3], "OnRejectButton");
		Press("Confirm", "OK");
		Assert.Equal("Ann,Tom,Ivy", Names(root));
		Assert.Equal("3/5", ctl.allyCountLabel.text);
		Host.Frame();
		// The server drops him on the next frame, and no popup is left.
		Assert.Equal(3, Harness.Server.State["allies"].AsArray().Count);
		Assert.Empty(PopupManager.shown);

		// Refused: the server no longer knows Ann.
		Harness.Server.State["allies"].AsArray().RemoveAt(0);
		Click(Rows<SocialListItem>(root)[0], "OnRejectButton");
		Press("Confirm", "OK");
		Host.Frame();
		// The error popup names the server's error code.
		Assert.Equal("Your Ally could not be removed. Reference: NotFound", PopupManager.CurrentPopupDM?.message);
		PopupManager.CurrentPopupDM.Press("OK");

		// OutOfSync: dropped here, kept by the server, nothing shown.
		Harness.Server.State["rev"] = 7L;
		Click(Rows<SocialListItem>(root)[0], "OnRejectButton");
		Press("Confirm", "OK");
		Host.Frame();
		// Ann went locally on the refused call and Tom goes here, while the server still holds Tom
		// and Ivy.
		Assert.Equal("Ivy", Names(root));
		Assert.Equal(2, Harness.Server.State["allies"].AsArray().Count);
		Assert.Empty(PopupManager.shown);

		// The list fetches the allies again when it goes away.
		Harness.Server.State["allies"].AsArray().Add(System.Text.Json.Nodes.JsonNode.Parse(Ally(25, "Kim", now)));
		UnityEngine.Object.Destroy(list.gameObject);
		// Two frames after the list is destroyed, the allies fetched again include Kim.
		Host.Frames(2);
		Assert.Contains(UserProfileManager.instance.UserAllies, a => a.nickname == "Kim");
		Assert.Empty(Host.exceptions);
	}

	// The selector scene, pushed with its model as the previous scene does it.
	static CardSelectorController Selector(UserCard[] cards, int max)
	{
		CardSelectorDataModel model = new CardSelectorDataModel();
		// Allows up to max picks from the given cards, in the social raid boss mode.
		model.SetupCards(null, max, cards.ToList(), CardSelectorDataModel.Mode.ForSocialRaidboss);
		// The button reads Reinforce and is centred.
		model.SetupAppearance(buttonLabel: "Reinforce", buttonCentered: true);
		// Proceeding leads to CardEquipScene.
		model.SetupTransition(SceneTransitionManager.Scene.CardEquipScene, false);
		SceneTransitionManager.PushToScene(SceneTransitionManager.Scene.CardSelectorScene, model);
		return SelectorScene();
	}

	// The selector scene's objects, started on the pushed model.
	internal static CardSelectorController SelectorScene()
	{
		GameObject root = new GameObject("Panel");
		CardSelectorController ctl = root.AddComponent<CardSelectorController>();
		ctl.proceedButton = Harness.Child<ButtonController>(root, "Proceed");
		ctl.proceedButton.Background = Harness.Child<UISprite>(ctl.proceedButton.gameObject, "Bg");
		Harness.Child<UILabel>(ctl.proceedButton.gameObject, "Label");
		(ctl.proceedButton.target, ctl.proceedButton.functionName) = (root, "OnProceedButton");
		// The button starts at x 100; buttonCentered moves it to x 0, as the card selector check
		// shows.
		ctl.proceedButton.transform.localPosition = new Vector3(100, -300, 0);
		ctl.cardList = List<CardSelectorList>(root, CardRow());
		// One frame starts the controller and fills the list.
		Host.Frame();
		return ctl;
	}

	[Fact]
	public void CardSelectorKeepsTheLatestPicksAndConfirmsRareOnes()
	{
		Harness.Start("{\"profile\":{" + OwnedCards + "}}", CardRows);
		// Cards 1 to 4 in id order, the same order as the rows.
		UserCard[] cards = UserProfileManager.instance.UserProfile.ownedCards.Values.OrderBy(c => c.id).ToArray();
		CardSelectorController ctl = Selector(cards, 2);
		CardSelectorList list = ctl.cardList;
		GameObject root = ctl.gameObject;
		// With nothing picked the button is grey, centred and labelled from the model.
		Assert.Equal(("Reinforce", new Vector3(0, -300, 0), Color.gray), (ctl.proceedButton.GetComponentInChildren<UILabel>().text,
			ctl.proceedButton.transform.localPosition, ctl.proceedButton.Background.color));
		CardSliceListItem[] rows = Rows<CardSliceListItem>(root);
		Assert.Equal(CardNames, rows.Select(r => r.nameLabel.text));
		// No card was picked before, so no previous marker shows.
		Assert.DoesNotContain(rows, r => r.previousIndicator.activeSelf);
		string Picked() => string.Join(",", list.GetSelectedUserCards().Select(c => c.cardDM.name));

		// At most two picks are allowed, so the third click drops the oldest: Imp goes, and Orc
		// and Drake stay.
		Click(rows[0]);
		Click(rows[1]);
		Click(rows[2]);
		Assert.Equal("Orc,Drake", Picked());
		Assert.Equal(new[] { false, true, true, false }, rows.Select(r => r.selectedIndicator.activeSelf));
		// Any pick turns the button white; unpicking both turns it grey again.
		Assert.Equal(Color.white, ctl.proceedButton.Background.color);
		Click(rows[1]);
		Click(rows[2]);
		Assert.Equal(Color.gray, ctl.proceedButton.Background.color);

		// Until the tutorial is done the equipped card cannot be picked.
		TutorialState.CurrentStep = TutorialState.Step.MissionSelect1;
		Click(rows[0]);
		TutorialState.CurrentStep = TutorialState.Step.Done;
		// Imp, card 1, is the equipped card, so nothing is picked.
		Assert.Equal("", Picked());

		// In reinforcing mode Drake, with rarity 3, asks Rare Creature before it is picked, while
		// Orc, with rarity 2, does not. No leaves Drake out, Yes takes it, and unpicking it asks
		// nothing.
		list.ReinforcingCards();
		Click(rows[2]);
		Press("Rare Creature", "No");
		Click(rows[1]);
		Assert.Empty(PopupManager.shown);
		Click(rows[2]);
		Press("Rare Creature", "Yes");
		Assert.Equal("Orc,Drake", Picked());
		Click(rows[2]);
		Assert.Empty(PopupManager.shown);
		Assert.Equal("Orc", Picked());

		// Proceeding hands the picks to the next scene; the selector leaves the stack.
		Click(ctl.proceedButton);
		// The next scene's model carries the selector model, with its picks, as its payload.
		var done = (CardSelectorDataModel)SceneTransitionManager.CurrentSceneDM.payload;
		Assert.Equal(("CardEquipScene", "Orc"), (Application.loadedLevelName, done.selected.Single().cardDM.name));
		Assert.Null(SceneTransitionManager.CurrentSceneDM._previous);

		// With no picks allowed the list only shows the cards.
		UnityEngine.Object.Destroy(root);
		Host.Frame();
		// With max 0, clicking every row picks nothing.
		root = Selector(cards, 0).gameObject;
		Rows<CardSliceListItem>(root).ToList().ForEach(r => Click(r));
		Assert.Empty(root.GetComponent<CardSelectorController>().cardList.GetSelectedUserCards());
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void SummonResultListShowsEachCardAndItsDetails()
	{
		Harness.Start("{\"profile\":{" + OwnedCards + "}}", CardRows);
		GameObject root = new GameObject("Panel");
		SummonResultController ctl = root.AddComponent<SummonResultController>();
		ctl.detailsPanel = Harness.Child<UISprite>(root, "Details").gameObject;
		ctl.detailsPanel.SetActive(false);
		ctl.cardNameLabel = Harness.Child<UILabel>(ctl.detailsPanel, "Name");
		SummonResultList list = List<SummonResultList>(root, CardRow());
		// Skip(1) leaves out Imp, so the rows start with Orc.
		list.SetUserCards(UserProfileManager.instance.UserProfile.ownedCards.Values.OrderBy(c => c.id).Skip(1).ToList());
		CardSliceListItem[] rows = Rows<CardSliceListItem>(root);
		Assert.Equal(new[] { "Orc", "Drake", "Wyrm" }, rows.Select(r => r.nameLabel.text));
		// Rows sit half a row, then one more row each, below the top, as in the inbox.
		Assert.Equal(new[] { -50f, -150f, -250f }, rows.Select(r => r.transform.localPosition.y));
		// Each row drags with the list itself as its draggable camera.
		Assert.All(rows, r => Assert.Same(list, r.GetComponent<UIDragCamera>().draggableCamera));

		// Clicking Drake opens the details panel and shows its name.
		Click(rows[1]);
		Assert.True(ctl.detailsPanel.activeSelf);
		Assert.Equal("Drake", ctl.cardNameLabel.text);
		Assert.Empty(Host.exceptions);
	}

	static MissionResultList ResultScreen()
	{
		// A mission result screen with every section present; the main summon row, the ally
		// section and the event section start inactive until they are set.
		Transform root = new GameObject("Root").transform;
		GameObject go = new GameObject("List");
		go.AddComponent<Camera>();
		go.AddComponent<UIDraggableCamera>();
		MissionResultList m = go.AddComponent<MissionResultList>();
		m.root = root;
		m.rankLabel = Harness.Label(go, "Rank", "Rank {0}");
		m.xpGainNextLabel = Harness.Label(go, "Xp", "+{0} XP, {1} to go");
		m.xpProgressBar = Harness.Child<UIFilledSprite>(go, "XpBar");
		m.summonRowsParent = Node(root, "Summons");
		m.mainSummonRow = SummonRow(Node(m.summonRowsParent, "Slot"));
		m.mainSummonRow.gameObject.SetActive(false);
		// Further summon rows come from this registered prefab.
		m.summonRowPrefab = Keep(SummonRow(null)).gameObject;
		m.allyParent = Node(root, "Ally", -100);
		m.allyNotTakenLabel = Harness.Label(m.allyParent.gameObject, "NotTaken", "+{0} {1}");
		m.allyAlreadyTakenInactiveParent = Node(m.allyParent, "TakenBox").gameObject;
		m.allyAlreadyTakenInactiveLabel = Harness.Label(m.allyAlreadyTakenInactiveParent, "Taken", "No {0}");
		m.allySharedEventPointsLabel = Harness.Label(m.allyParent.gameObject, "Shared", "Shared");
		m.allyParent.gameObject.SetActive(false);
		m.allyRowPrefab = SocialRow();
		// Section heights the screen uses when it stacks its parts.
		m.allyRowHeight = 100;
		m.droppedCardsParent = Node(root, "Dropped", -200);
		m.eventPointsRowParent = Node(root, "EventPoints");
		m.eventPointsRowHeight = 80;
		GameObject ep = m.eventPointsRowParent.gameObject;
		m.eventPtsRewardContainer = Harness.Child<RewardContainer>(ep, "Reward");
		m.eventPtsRewardContainer.currencyIcon = Icon(ep);
		m.missionBonusPtsLabel = Harness.Label(ep, "Mission", "{0}");
		m.captureBonusPtsLabel = Harness.Label(ep, "Capture", "{0}");
		m.totalBonusPtsLabel = Harness.Label(ep, "Total", "{0}");
		ep.SetActive(false);
		return m;
	}

	static SummonRowController SummonRow(Transform parent)
	{
		GameObject g = Node(parent, "SummonRow").gameObject;
		SummonRowController s = g.AddComponent<SummonRowController>();
		s.summonGainPtLabel = Harness.Label(g, "Gain", "+{0}");
		s.summonTypeLabel = Harness.Label(g, "Type", "{0} points");
		s.currencySprite = Harness.Child<UISpriteProxy>(g, "Icon");
		s.currencySprite.gameObject.AddComponent<UISprite>();
		Harness.Child<UIDragCamera>(g, "Drag");
		return s;
	}

	[Fact]
	public void MissionResultListStacksItsSections()
	{
		// Ann has 120 event points and rank 3, and the player has 150 xp. The feature and currency
		// rows turn on event points, with ep and lb icons.
		Harness.Start(@"{""allies"":[" + Ally(21, "Ann", 0, @",""EventPoints"":120,""EventLeaderboardRank"":3") + @"],""profile"":{""stats"":{""xp"":150},""eventState"":{""warState"":1}}}",
			"INSERT INTO FEATURES VALUES ('eventPoints','f','1',0,1),('guildWars','f','1',0,1)",
			"INSERT INTO EVENT_POINTS_CONFIG VALUES ('event-point-currency','ep'),('event-leaderboard-currency','lb')",
			"INSERT INTO CURRENCIES VALUES ('ep','Event Points','ep_icon',0,0),('lb','Rank Points','lb_icon',0,0)");
		FriendRecord ally = UserProfileManager.instance.UserAllies[0];
		CurrencyDataModel friend = CurrencyDataModel.GetKnown(CurrencyDataModel.KnownType.friend);
		MissionResultList m = ResultScreen();
		int summons = 0;
		// At 150 xp the player is rank 2, which starts at 100, and needs 300 for rank 3. That
		// leaves 150 to go and fills the bar to (150 - 100) / (300 - 100) = 0.25. The gain of 50
		// is shown but not added to either value.
		m.SetXpGain(50);
		// The first gain fills the main row and the second adds a row 63 below it. Only the first
		// has a callback, so the two clicks count one summon.
		m.AddSummonPtGain(friend, 10, () => summons++);
		m.AddSummonPtGain(friend, 20, null);
		// The untaken ally's row reads +5 and sits at y 50, and the section label reads +5 Ally
		// Jewels.
		m.SetAlly(ally, 5, false, true, false);
		// The event points total 30 + 20 + 500 = 550.
		m.SetSDEventPoints(30, 20, 500);
		// The ally anchor ends at -100 - 80 - 126 = -306 and the dropped cards at -200 - 80 - 126
		// - 100 = -506. Root and list move up 506 to match.
		m.AdjustFinalPosition();
		Assert.Equal(("Rank 2", "+50 XP, 150 to go", 0.25f), (m.rankLabel.text, m.xpGainNextLabel.text, m.xpProgressBar.fillAmount));
		SummonRowController extra = m.summonRowsParent.GetComponentsInChildren<SummonRowController>().Last();
		Assert.Equal(("+10", "Ally Jewels points", "friend"), (m.mainSummonRow.summonGainPtLabel.text, m.mainSummonRow.summonTypeLabel.text,
			m.mainSummonRow.currencySprite.GetComponent<UISprite>().spriteName));
		Assert.Equal(("+20", -63f), (extra.summonGainPtLabel.text, extra.transform.localPosition.y));
		Assert.Same(m.GetComponent<UIDraggableCamera>(), extra.GetComponentInChildren<UIDragCamera>().draggableCamera);
		Click(m.mainSummonRow, "OnSummonButton");
		Click(extra, "OnSummonButton");
		Assert.Equal(1, summons);
		SocialListItem row = m.allyParent.GetComponentInChildren<SocialListItem>();
		Assert.Equal(("Ann", "+5", 50f), (row.nameLabel.text, row.rewardLabel.text, row.transform.localPosition.y));
		Assert.Equal("+5 Ally Jewels", m.allyNotTakenLabel.text);
		Assert.False(m.allyAlreadyTakenInactiveParent.activeSelf || m.allySharedEventPointsLabel.enabled);
		Assert.Equal(("ep_icon", "550"), (m.eventPtsRewardContainer.currencyIcon.GetComponent<UISprite>().spriteName, m.totalBonusPtsLabel.text));
		// Event points (80) push everything down; summon rows (2 x 63) and the ally (100) push what lies below them.
		Assert.Equal(new[] { -80f, -306f, -506f, 506f, 506f }, new[] { m.summonRowsParent, m.allyParent, m.droppedCardsParent, m.root, m.transform }.Select(t => t.localPosition.y));

		m = ResultScreen();
		// With the fourth flag false the ally pays nothing, and the taken box shows No Ally
		// Jewels.
		m.SetAlly(ally, 5, false, false, false);
		row = m.allyParent.GetComponentInChildren<SocialListItem>();
		Assert.Equal(("+0", "No Ally Jewels"), (row.rewardLabel.text, m.allyAlreadyTakenInactiveLabel.text));
		Assert.True(m.allyAlreadyTakenInactiveParent.activeSelf);
		Assert.False(m.allyNotTakenLabel.enabled || m.allySharedEventPointsLabel.enabled);

		m = ResultScreen();
		// With the fifth flag set, the row shows the ally's event points, rank and leaderboard
		// icon.
		m.SetAlly(ally, 7, false, true, true);
		row = m.allyParent.GetComponentInChildren<SocialListItem>();
		Assert.Equal(("+7", "120 pts", "#3", "lb_icon"), (row.rewardLabel.text, row.eventPoints.eventPointsLabel.text, row.eventPoints.leaderbordLabel.text,
			row.eventPoints.leaderboardIcon.GetComponent<UISprite>().spriteName));
		Assert.False(m.allyAlreadyTakenInactiveParent.activeSelf || m.allyNotTakenLabel.enabled);
		// With no war period the row hides its event points.
		UserProfileManager.instance.UserProfile.eventState.warState = (int)WarPeriod.NONE;
		m = ResultScreen();
		m.SetAlly(ally, 7, false, true, true);
		Assert.False(m.allyParent.GetComponentInChildren<SocialListItem>().eventPoints.gameObject.activeSelf);

		// Past the top rank nothing is left to the next one.
		UserProfileManager.instance.UserProfile.stats.xp = 400;
		m.SetXpGain(100);
		// At 400 xp, past rank 3's 300, the label shows rank 3 and 0 to go.
		Assert.Equal(("Rank 3", "+100 XP, 0 to go"), (m.rankLabel.text, m.xpGainNextLabel.text));
		Assert.Empty(Host.exceptions);
	}
}
