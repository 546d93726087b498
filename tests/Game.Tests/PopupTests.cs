/*
 * Exercises popup, menu and scene controllers end to end inside the test harness. Each test builds
 * a controller's GameObjects by hand and registers them as resources under the name they are
 * loaded by, then shows the popup through PopupManager or pushes a scene. It drives the controller
 * with SendMessage clicks and Host.Frame ticks, then checks labels, collider state, the popup
 * stack, input blocking, the loaded level and the fake server's JSON state. Harness.Start resets
 * the environment with seed JSON and SQL rows, so helpers that call it (Community, Meet, Details)
 * set up each scenario from scratch. Most tests end by asserting Host.exceptions is empty, so
 * errors raised during frames fail the test.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using Sort = RecommendDeckOptionsPopupController.typeOfSort;
using Scene = SceneTransitionManager.Scene;

public class PopupTests
{
	/// <summary>
	/// Card seeds card id 7 named Imp whose asset key is 'imp', and Asset adds that key's asset
	/// row; the tests compare "Imp" and "imp" against labels and sprite names.
	/// </summary>
	const string Card = "INSERT INTO cards VALUES (7,'Imp',1,1,0,0,1,10,5,5,10,10,'imp')", Asset = "INSERT INTO card_assets VALUES ('imp',1,1,0.5,0.5,1,0,0)";
	/// <summary>
	/// MoreOn enables the moreMenu feature and MoreRow adds the MoreMenuPrefab row; the more menu
	/// tests turn both on together.
	/// </summary>
	const string MoreOn = "INSERT INTO FEATURES VALUES ('moreMenu','menu','1',0,1)", MoreRow = "INSERT INTO MORE_MENU VALUES ('MoreMenuPrefab',4)";

	static GameObject Go(string name, GameObject parent)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		return g;
	}

	/// <summary>
	/// Adds a BoxCollider because On reads the collider's enabled flag as the button's clickable
	/// state; target and functionName name the method an OnClick is routed to.
	/// </summary>
	static ButtonController Button(GameObject parent, string name, GameObject target, string fn)
	{
		ButtonController b = Harness.Child<ButtonController>(parent, name);
		b.gameObject.AddComponent<BoxCollider>();
		b.target = target;
		b.functionName = fn;
		return b;
	}

	static bool On(Component c) => c.GetComponent<Collider>().enabled;
	/// <summary>
	/// SendMessage calls OnClick on every component of the object, the same entry point a UI click
	/// uses.
	/// </summary>
	static void Click(Component c) => c.gameObject.SendMessage("OnClick");

	/// <summary>
	/// One frame after ShowPopup, model.controller holds the popup's controller; the cast throws if
	/// the shown popup uses another controller type.
	/// </summary>
	static T Show<T>(PopupDataModel model) where T : PopupController
	{
		PopupManager.ShowPopup(model);
		Host.Frame();
		return (T)model.controller;
	}

	[Fact]
	public void DeckNamePopupChecksTheNameAndRenamesOnTheServer()
	{
		// Two decks are seeded; the assertions follow decks[1], the one named Deck2, even though
		// the model below passes indexDeck 9.
		Harness.Start(@"{""profile"":{""decks"":[{""name"":""Deck1"",""cards"":[]},{""name"":""Deck2"",""cards"":[]}]}}");
		GameObject p = new GameObject("ChangeDeckNamePopup");
		var c = p.AddComponent<ChangeDeckNamePopupController>();
		c.inputLabel = Harness.Label(p, "Input", "Write a name for your deck.");
		c.inputLabel.gameObject.AddComponent<UIInput>().label = c.inputLabel;
		c.deckNameLabel = Harness.Label(p, "Title", "Deck:");
		c.paper2 = Harness.Child<UITexture>(p, "Paper");
		c.paper2.gameObject.AddComponent<BoxCollider>();
		c.favoriteButton = Button(p, "Favorite", p, "OnFavoriteClick");
		c.DoneButton = Button(p, "Done", p, "ChangeDeckName");
		c.FavoriteIndicator = Go("Star", p);
		c.FavoriteIndicator.SetActive(false);
		// Registered under the name the popup manager loads, so every call to open instantiates a
		// fresh copy of this object.
		Host.RegisterResource("ChangeDeckNamePopup", p);
		Func<ChangeDeckNamePopupController> open = () => Show<ChangeDeckNamePopupController>(new ChangeDeckNamePopupController.Model { indexDeck = 9, currentDeckName = "Deck2" });
		// Types name into the UIInput unless name is null, which leaves the placeholder text in
		// place, then advances a frame and clicks Done.
		Action<ChangeDeckNamePopupController, string> done = (d, name) =>
		{
			if (name != null)
				d.inputLabel.GetComponent<UIInput>().text = name;
			Host.Frame();
			Click(d.DoneButton);
		};
		// A live reference into the server's JSON, so later assertions see renames the server has
		// applied.
		JsonNode deck = Harness.Server.State["profile"]["decks"][1];
		ChangeDeckNamePopupController d = open();
		Assert.Equal("Deck: Deck2", d.deckNameLabel.text);
		Assert.True(On(d.favoriteButton));
		// Each invalid name (too short, containing a special character, or a refused word) raises
		// an error popup containing the paired text; Done stays enabled, input is not blocked, and
		// pressing OK returns to the rename popup itself.
		foreach (var (name, msg) in new[] { ("ab", "between"), ("ab$d", "special"), ("shit", "Invalid deck name.") })
		{
			done(d, name);
			Assert.Contains(msg, PopupManager.CurrentPopupDM.message);
			Assert.True(On(d.DoneButton) && !UICamera.IsBlockingInput());
			PopupManager.CurrentPopupDM.Press("OK");
			Assert.Same(d.popupDM, PopupManager.CurrentPopupDM);
		}
		// Neither an empty name nor untouched input counts as a rename: both close the popup
		// without an error, and the server keeps "Deck2".
		done(d, "");
		Assert.Empty(PopupManager.shown);
		done(open(), null);
		Assert.Empty(PopupManager.shown);
		Assert.False(UICamera.IsBlockingInput());
		Assert.Equal("Deck2", (string)deck["name"]);

		// The surrounding spaces of " Rex 1 " are trimmed. Dismissing while the rename is pending
		// leaves the popup shown until the next frame, after which the local profile holds the new
		// name.
		d = open();
		done(d, " Rex 1 ");
		d.gameObject.SendMessage("OnDismissButton");
		Assert.Single(PopupManager.shown);
		Host.Frame();
		Assert.Empty(PopupManager.shown);
		Assert.False(UICamera.IsBlockingInput());
		Assert.Equal("Rex 1", UserProfileManager.instance.UserProfile.decks[1].name);

		// Refused (the server's state moved on): the reason is shown and the popup stays.
		Harness.Server.State["rev"] = 7L;
		d = open();
		done(d, "Rex 2");
		Host.Frame();
		// With the server's rev moved on, the refusal message ends with the reference code
		// OutOfSync.
		Assert.Equal("The deck name could not be changed. Reference: OutOfSync", PopupManager.CurrentPopupDM?.message);
		PopupManager.CurrentPopupDM.Press("OK");
		Assert.Same(d.popupDM, PopupManager.CurrentPopupDM);
		Assert.True(On(d.DoneButton) && !UICamera.IsBlockingInput());
		d.gameObject.SendMessage("OnDismissButton");
		Host.Frame();
		// The refused rename leaves the server's name at the last accepted value.
		Assert.Equal("Rex 1", (string)deck["name"]);

		d = open();
		// Favorite is clicked before Done, and both changes land. Two frames later the deck is
		// renamed and deckFor.MASTER points at index 1. A reopened popup shows the favorite button
		// disabled.
		Click(d.favoriteButton);
		done(d, "Hero");
		Host.Frames(2);
		Assert.Empty(PopupManager.shown);
		Assert.Equal("Hero", (string)deck["name"]);
		Assert.Equal(1, (int)Harness.Server.State["profile"]["deckFor"]["MASTER"]);
		Assert.False(On(open().favoriteButton));
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void DeckSortPopupStoresTheSortOnDoneOnly()
	{
		Harness.Start();
		GameObject p = new GameObject("RecommendDeckOptionsPopup");
		var c = p.AddComponent<RecommendDeckOptionsPopupController>();
		c.AttackIndicator = Go("Attack", p);
		c.DefenseIndicator = Go("Defense", p);
		c.BalanceIndicalor = Go("Balance", p);
		Host.RegisterResource("RecommendDeckOptionsPopup", p);
		UserProfile up = UserProfileManager.instance.UserProfile;
		Func<Sort, RecommendDeckOptionsPopupController> open = s => Show<RecommendDeckOptionsPopupController>(new RecommendDeckOptionsPopupController.Model { sortType = s });
		// Renders the Attack, Defense and Balance indicators as a three-character string; for
		// example "010" means only Defense is active.
		Func<RecommendDeckOptionsPopupController, string> lit = r => string.Concat(new[] { r.AttackIndicator, r.DefenseIndicator, r.BalanceIndicalor }.Select(g => g.activeSelf ? "1" : "0"));

		var r = open(Sort.none);
		Assert.Equal("000", lit(r));
		r.gameObject.SendMessage("ByDefense");
		Assert.Equal("010", lit(r));
		// Dismissing closes the popup, and the profile reads byAttack rather than the byDefense
		// just chosen.
		r.gameObject.SendMessage("OnDismissButton");
		Assert.Empty(PopupManager.shown);
		Assert.Equal(Sort.byAttack, up.sortDeck);

		r = open(up.sortDeck);
		r.gameObject.SendMessage("ByBalance");
		Assert.Equal("001", lit(r));
		// Done is the path that stores the choice: the profile now reads byBalance.
		r.gameObject.SendMessage("OnDoneButton");
		Assert.Empty(PopupManager.shown);
		Assert.Equal(Sort.byBalance, up.sortDeck);

		open(up.sortDeck).gameObject.SendMessage("ByAttack");
		// Escape closes the popup like dismiss does, so the ByAttack pick is dropped and byBalance
		// stays.
		Host.keysDown.Add(KeyCode.Escape);
		Host.Frame();
		Assert.Empty(PopupManager.shown);
		Assert.Equal(Sort.byBalance, up.sortDeck);
	}

	/// <summary>
	/// Builds the community content with feedback, sages and dismiss buttons that route by function
	/// name with no target, registers it and the popup, shows the popup and runs four frames. rows
	/// adds SQL to the seed.
	/// </summary>
	static NewCommunityMenuPopupController Community(params string[] rows)
	{
		Harness.Start(null, rows);
		GameObject content = new GameObject("Content"), panel = Go("Panel", content);
		foreach (string fn in new[] { "OnFeedbackButton", "OnNineSagesButton", "OnDismissButton" })
			Button(panel, fn, null, fn);
		Host.RegisterResource("CommunityMenuPrefab.prefab", content);
		GameObject p = new GameObject("CommunityMenuPopup");
		var c = p.AddComponent<NewCommunityMenuPopupController>();
		c.prefab = Go("Slider", p).transform;
		c.prefabProxy = Go("Proxy", c.prefab.gameObject).AddComponent<PrefabProxy>();
		Host.RegisterResource("CommunityMenuPopup", p);
		NewCommunityMenuPopupController menu = Show<NewCommunityMenuPopupController>(new NewCommunityMenuPopupController.Model());
		Host.Frames(4);
		return menu;
	}

	[Fact]
	public void CommunityMenuSlidesInAndOpensItsLinks()
	{
		// Without the LOADING_PREFABS row, nothing is loaded into the proxy and the slider stays
		// at y 0.
		var menu = Community();
		Assert.Equal(0, menu.prefabProxy.transform.childCount);
		Assert.Equal(0f, menu.prefab.localPosition.y);

		// With the prefab row, localized sages texts and a feedback-url default, the content loads
		// into the proxy and the slider ends at y 150.
		menu = Community("INSERT INTO LOADING_PREFABS VALUES ('CommunityMenuPrefab.prefab',3)",
			"INSERT INTO LOCALIZATION VALUES ('9sagesPopupTitle','Sages'),('9sagesPopupDescription','Leave?'),('9sagesLink','http://sages.invalid/')",
			"INSERT INTO GAME_DEFAULTS VALUES ('feedback-url','http://feedback.invalid/')");
		Assert.Equal(150f, menu.prefab.localPosition.y, 3);
		// The buttons sit under the loaded content's first child, in creation order: feedback,
		// sages, dismiss.
		Transform buttons = menu.prefabProxy.transform.GetChild(0).GetChild(0);
		// Feedback blocks input while it runs; five frames later input is free again and only the
		// feedback-url value has been opened.
		Click(buttons.GetChild(0));
		Assert.True(UICamera.IsBlockingInput());
		Host.Frames(5);
		Assert.False(UICamera.IsBlockingInput());
		Assert.Equal(new[] { "http://feedback.invalid/" }, Host.openedUrls);
		// Sages first asks for confirmation, titled from the localization row; OK opens the sages
		// link.
		Click(buttons.GetChild(1));
		Assert.Equal("Sages", PopupManager.CurrentPopupDM.title);
		PopupManager.CurrentPopupDM.Press("OK");
		Host.Frames(5);
		// A second sages click leaves a single popup shown, and five frames later the sages link
		// has been opened twice in all.
		Click(buttons.GetChild(1));
		Assert.Single(PopupManager.shown);
		Host.Frames(5);
		Assert.Equal(2, Host.openedUrls.Count(u => u == "http://sages.invalid/"));
		Click(buttons.GetChild(2));
		Host.Frames(4);
		Assert.Empty(PopupManager.shown);
		// Unity's overloaded == reports a destroyed component as null, so this proves the menu
		// object was destroyed.
		Assert.True(menu == null);
		Assert.Empty(Host.exceptions);
	}

	// The more menu as its opener builds it over the popup model shown.
	static MoreMenuPopupController MoreMenu()
	{
		// A plain model is shown first, so the more menu is built on top of an existing popup.
		PopupManager.ShowPopup(new PopupDataModel());
		GameObject p = new GameObject("MoreMenuPopup");
		var m = p.AddComponent<MoreMenuPopupController>();
		m.overlay = Harness.Child<UISprite>(p, "Overlay");
		m.overlay.gameObject.AddComponent<ButtonHighlight>();
		m.frameRoot = Go("Frame", p).transform;
		m.prefabProxy = Go("Proxy", m.frameRoot.gameObject).AddComponent<PrefabProxy>();
		// closeSound is set so the close test can check which clip AudioManager played last.
		m.closeSound = new AudioClip();
		return m;
	}

	[Fact]
	public void MoreMenuRefusesWithoutItsFeatureOrItsPrefab()
	{
		// Without the feature nothing is shown. With the feature and row but no MoreMenuPrefab
		// resource registered, a "Network Error" popup is shown.
		Harness.Start();
		MoreMenu();
		Host.Frames(3);
		Assert.Empty(PopupManager.shown);
		Harness.Start(null, MoreOn, MoreRow);
		MoreMenu();
		Host.Frames(3);
		Assert.Equal("Network Error", PopupManager.shown.Single().title);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void MoreMenuSlidesInClosesAndNavigates()
	{
		// Setup without Online: the overlay stays disabled until Harness.Online is called.
		Harness.Setup(null, MoreOn, MoreRow);
		GameObject content = new GameObject("MoreMenuPrefab");
		MoreMenuPopupPrefab mp = content.AddComponent<MoreMenuPopupPrefab>();
		mp.height = 300;
		mp.closeButtonSprite = Harness.Child<UISprite>(content, "Close");
		// The prefab's navigateScene is the scene OnNavigateButton loads further down.
		mp.navigateScene = Scene.PlayersInventoryScene;
		Host.RegisterResource("MoreMenuPrefab", content);
		var m = MoreMenu();
		Host.Frame();
		Assert.False(m.overlay.enabled);
		Harness.Online();
		Host.Frames(2);
		// Once online, the overlay is enabled and the frame starts below its rest position.
		Assert.True(m.overlay.enabled && m.frameRoot.localPosition.y < 0);
		// The first close plays closeSound, yet four frames later the popup is still shown with
		// the frame at y 0. Only the second close removes the popup and destroys the controller.
		m.OnCloseButton();
		Assert.Same(m.closeSound, AudioManager.instance.lastSfx);
		Host.Frames(4);
		Assert.Single(PopupManager.shown);
		Assert.Equal(0f, m.frameRoot.localPosition.y, 3);
		m.OnCloseButton();
		Host.Frames(4);
		Assert.Empty(PopupManager.shown);
		Assert.True(m == null);

		m = MoreMenu();
		Host.Frames(6);
		// Navigating closes the popup at once and loads the prefab's scene. The frame then slides
		// left and the controller is destroyed two frames later.
		m.prefabProxy.Prefab.SendMessage("OnNavigateButton");
		Assert.Empty(PopupManager.shown);
		Assert.Equal("PlayersInventoryScene", Application.loadedLevelName);
		Host.Frame();
		Assert.True(m.frameRoot.localPosition.x < 0);
		Host.Frames(2);
		Assert.True(m == null);
		Assert.Empty(Host.exceptions);
	}

	static MeetWandererController Meet(string seed, int encounter, bool tutorial = false)
	{
		// The seed adds card 7 as the wanderer's leader and sets the friend-currency reward to 20.
		Harness.Start(seed, Card, Asset, "INSERT INTO GAME_DEFAULTS VALUES ('stranger-encounter-reward-friend-currency','20')");
		if (tutorial)
			TutorialState.CurrentStep = TutorialState.Step.MeetWanderer;
		// MissionListScene is pushed beneath MissionScene so that leaving, or the next scene's
		// previous entry, resolves to the mission list.
		SceneTransitionManager.PushToScene(Scene.MissionListScene);
		SceneTransitionManager.PushToScene(Scene.MissionScene, new MeetWandererController.Model(new PlayerRecord { id = 77, nickname = "Wanda", leaderCard = new UserCard { cardId = 7 } }, encounter));
		GameObject g = new GameObject("MeetWanderer");
		var w = g.AddComponent<MeetWandererController>();
		SocialListItem item = w.wandererListItem = Harness.Child<SocialListItem>(g, "Wanderer");
		item.nameLabel = Harness.Child<UILabel>(item.gameObject, "Name");
		item.rewardLabel = Harness.Label(item.gameObject, "Reward", "+{0}");
		item.leaderSprite = Harness.Child<UISprite>(item.gameObject, "Leader");
		w.requestAllyLabel = Harness.Label(g, "Ask", "Ask {0}?");
		w.allyListFullParent = Go("Full", g);
		w.requestAllyParent = Go("Request", g);
		w.noButton = Button(g, "No", g, "OnLeaveButton").gameObject;
		w.tutorialGlow = Go("Glow", g);
		Host.Frame();
		return w;
	}

	[Fact]
	public void WandererAsksForAllianceThenLeaves()
	{
		var w = Meet(null, 5);
		SocialListItem item = w.wandererListItem;
		// The name, "+20" from the reward default, the leader's 'imp' sprite and the formatted ask
		// text are all filled in from the model.
		Assert.Equal("Wanda +20 imp Ask Wanda?", string.Join(" ", item.nameLabel.text, item.rewardLabel.text, item.leaderSprite.spriteName, w.requestAllyLabel.text));
		Assert.True(w.requestAllyParent.activeSelf && !w.allyListFullParent.activeSelf && !w.tutorialGlow.activeSelf);
		w.gameObject.SendMessage("OnRequestAllyButton");
		Host.Frame();
		// Requesting sends player id 77 to the server and loads RaidBossEncounteredScene with
		// encounter 5 as payload, keeping MissionListScene as its previous scene.
		Assert.Equal(77L, (long)Harness.Server.State["sentRequests"][0]);
		Assert.Equal("RaidBossEncounteredScene", Application.loadedLevelName);
		Assert.Equal(5, (int)SceneTransitionManager.CurrentSceneDM.payload);
		Assert.Equal(Scene.MissionListScene, SceneTransitionManager.CurrentSceneDM._previous._scene);

		// Seeds five allies with ids 2 to 6; with these the full panel replaces the request panel.
		w = Meet(@"{""allies"":[" + string.Join(",", Enumerable.Range(2, 5).Select(i => "{\"id\":" + i + "}")) + "]}", 0);
		Assert.True(w.allyListFullParent.activeSelf && !w.requestAllyParent.activeSelf);
		Click(w.noButton.transform);
		Assert.Equal("MissionListScene", Application.loadedLevelName);
		// Leaving through No returns to MissionListScene and reports the skip event with the
		// wanderer's nickname.
		Assert.Contains("ui:allySkipSendRequest Wanda", Reporting.events);

		w = Meet(null, 5, true);
		// In the tutorial the glow shows and No is disabled, so clicking it keeps MissionScene
		// loaded.
		Assert.True(w.tutorialGlow.activeSelf && !On(w.noButton.transform));
		Click(w.noButton.transform);
		Assert.Equal("MissionScene", Application.loadedLevelName);
		w.gameObject.SendMessage("OnRequestAllyButton");
		Host.Frame();
		// A tutorial request sends nothing to the server but still advances the tutorial step and
		// returns to the mission list.
		Assert.Empty(Harness.Server.State["sentRequests"].AsArray());
		Assert.Equal(TutorialState.Step.MissionSelect2Preload, TutorialState.CurrentStep);
		Assert.Equal("MissionListScene", Application.loadedLevelName);
		Assert.Empty(Host.exceptions);
	}

	static SocialRaidbossDetailsController Details(string info)
	{
		// The player owns an Orc and an Imp.
		Harness.Start(@"{""profile"":{""ownedCards"":{""2"":{""id"":2,""cardId"":7}},""socialRaidboss"":" + info + "}}",
			Card, Asset, "INSERT INTO cards VALUES (1,'Orc',1,1,0,0,1,10,5,5,10,10,'imp')");
		// The scene is pushed so OnChangeCard's selector scene has it as its previous entry.
		SceneTransitionManager.PushToScene(Scene.SocialRaidbossScene);
		GameObject g = new GameObject("SocialRaidboss");
		var d = g.AddComponent<SocialRaidbossDetailsController>();
		Func<string, UILabel> l = n => Harness.Child<UILabel>(g, n);
		d.userAvatar = Harness.Child<SpriteProxy>(g, "Avatar");
		// The face card's sprite name is written to this child UISprite of the avatar proxy.
		Harness.Child<UISprite>(d.userAvatar.gameObject, "Sprite");
		d.nonAvatar = Go("NoAvatar", g);
		d.plate = Go("Plate", g);
		d.youAreNotElements = Go("NotRanked", g);
		d.ChangeButton = Go("Change", g);
		(d.creatureNameLabel, d.kills, d.deaths, d.escapes, d.yourCreature) = (l("Name"), l("Kills"), l("Deaths"), l("Escapes"), l("Yours"));
		(d.killstitle, d.deathstitle, d.escapestitle, d.youAsRaidboss) = (l("KillsT"), l("DeathsT"), l("EscapesT"), l("You"));
		Host.Frame();
		return d;
	}

	[Fact]
	public void RaidBossDetailsShowRankedStatsOrNotRanked()
	{
		var d = Details(@"{""ranked"":true,""kills"":3,""deaths"":1,""escapes"":2,""faceCard"":""7""}");
		// Ranked info with faceCard "7" shows the counts, the name Imp and the sprite imp.
		Assert.Equal("3 1 2 Imp imp", string.Join(" ", d.kills.text, d.deaths.text, d.escapes.text, d.creatureNameLabel.text, d.userAvatar.GetComponentInChildren<UISprite>().spriteName));
		Assert.True(!d.nonAvatar.activeSelf && !d.youAreNotElements.activeSelf && d.userAvatar.gameObject.activeSelf);
		d.gameObject.SendMessage("OnChangeCard");
		var sel = (CardSelectorDataModel)SceneTransitionManager.CurrentSceneDM;
		Assert.Equal("CardSelectorScene", Application.loadedLevelName);
		// Changing the card opens the selector for one card out of two, labelled Proceed and
		// continuing to CardEquipScene.
		Assert.Equal((1, 2, "Proceed", Scene.CardEquipScene), (sel.maxSelections, sel.cards.Count, sel.buttonLabel, sel.nextScene));
		// The selector marks the row of the creature being replaced.
		CardSliceListItem[] rows = ListTests.SelectorScene().GetComponentsInChildren<CardSliceListItem>();
		Assert.Equal("Imp", rows.Single(r => r.previousIndicator.activeSelf).nameLabel.text);

		// Unranked info shows only the not-ranked element and hides every stat, title, avatar and
		// the change button.
		d = Details(@"{""ranked"":false}");
		Assert.True(d.youAreNotElements.activeSelf);
		Component[] hidden = { d.kills, d.deaths, d.escapes, d.creatureNameLabel, d.userAvatar, d.yourCreature, d.killstitle, d.youAsRaidboss, d.nonAvatar.transform, d.plate.transform, d.ChangeButton.transform };
		Assert.DoesNotContain(hidden, h => h.gameObject.activeSelf);
		Assert.Empty(Host.exceptions);
	}

	static SocialRaidbossMainMenuController RaidButton(GameObject menu)
	{
		var raid = Harness.Child<SocialRaidbossMainMenuController>(menu, "Raid");
		raid.r_pvpButton = Go("Pvp", raid.gameObject);
		raid.glow = Go("Glow", raid.gameObject);
		return raid;
	}

	[Fact]
	public void MainMenuButtonsShowTheirStateAndOpenTheirScenes()
	{
		// The seed gives 250 friend currency, marks the player as raid boss, enables
		// socialRaidboss and adds an ally gacha offer; the first frame then writes "2 free" and
		// the id label.
		Harness.Start(@"{""profile"":{""currencies"":{""friend"":250},""socialRaidboss"":{""iAmRaidboss"":true}}}",
			"INSERT INTO FEATURES VALUES ('socialRaidboss','pvp','1',0,1)", "INSERT INTO GACHA_OFFERS VALUES ('ally',1,100,'friend',1,NULL,'no','v','p',NULL,NULL,1)");
		GameObject menu = new GameObject("MainMenu");
		var raid = RaidButton(menu);
		UILabel spins = Harness.Label(menu, "Spins", "{0} free");
		Harness.Child<SummonMainScreenButtonController>(menu, "Summon").gashaSpinsLabel = spins;
		UILabel id = Harness.Child<UILabel>(Harness.Child<SetUserIdOnLabel>(menu, "Id").gameObject, "Label");
		var inferno = Harness.Child<MainMenuInfernoPrefabController>(menu, "Inferno");
		Host.Frame();
		Assert.Equal("2 free 1001", spins.text + " " + id.text);
		Assert.True(raid.r_pvpButton.activeSelf && !raid.glow.activeSelf);
		// Two frames after refreshes are requested, the raid button's glow shows.
		RaidBossManager.instance.RequestRefreshes(60);
		Host.Frames(2);
		Assert.True(raid.glow.activeSelf);
		raid.gameObject.SendMessage("OnR_PVPClick");
		Assert.Equal("SocialRaidbossScene", Application.loadedLevelName);
		inferno.gameObject.SendMessage("OnClicInfernoButton");
		Assert.Equal("FlashEventScene", Application.loadedLevelName);

		// A fresh harness without the socialRaidboss feature hides the pvp button.
		Harness.Start();
		raid = RaidButton(new GameObject("MainMenu"));
		Host.Frame();
		Assert.False(raid.r_pvpButton.activeSelf);
		Assert.Empty(Host.exceptions);
	}
}
