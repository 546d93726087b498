/*
 * Exercises the mission map. Scene builds the mission list, a row prefab, the map controller and
 * two regions under a harness seeded with Map's world, regions and missions. Tests then check list
 * layout and scrolling, region labels and zooming, tutorial steps, the deck checks before a
 * mission starts, and the out-of-energy flows. Profile merges fields into the server's profile and
 * logs in again, so state can change between clicks on the same scene. Click rebuilds the Fire
 * Peak list and clicks its first row. Answer checks the top popup's title, presses a button and
 * checks the loaded scene three frames later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class ScreenTests
{
	/// <summary>
	/// Fire Peak holds missions 1 to 3 and Water Way holds 4 and 5. Mission 3's name contains a
	/// newline, which makes its row two lines high.
	/// </summary>
	static readonly string[] Map =
	{
		"INSERT INTO WORLDS VALUES (1,'World','w')",
		"INSERT INTO REGIONS VALUES (1,'Fire Peak','d',3,'e',1),(2,'Water Way','d',1,'e',1)",
		"INSERT INTO MISSIONS VALUES (1,'Gate',5,0,1),(2,'Lair',5,1,1),(3,'Old\nMine',5,0,1),(4,'Ford',5,0,2),(5,'Falls',5,0,2)",
		"INSERT INTO TUTORIAL_KEY_VALUE VALUES ('a','b')",
	};
	/// <summary>
	/// With highestMissionId 2, mission 3 is the next mission; the deck has all nine slots filled.
	/// </summary>
	const string Seed = @"{""profile"":{""stats"":{""highestMissionId"":2},""decks"":[{""name"":""D"",""cards"":[1,2,3,4,5,6,7,8,9]}]}}";

	static Transform Node(GameObject parent, string name)
	{
		Transform t = new GameObject(name).transform;
		t.parent = parent.transform;
		return t;
	}

	// A region as the map prefab holds it: built inactive, woken when its references are set.
	static MissionListRegionController Region(GameObject map)
	{
		GameObject go = Node(map, "Region").gameObject;
		// The object stays inactive while the controller's references are set, and is activated
		// only at the end.
		go.SetActive(false);
		MissionListRegionController r = go.AddComponent<MissionListRegionController>();
		r.label = Harness.Child<UILabel>(go, "Label");
		r.labelBackground = Harness.Child<UISprite>(go, "LabelBg");
		r.button = Harness.Child<BoxCollider>(go, "Button").transform;
		r.marker = Harness.Child<Animation>(go, "Marker").transform;
		r.building = Node(go, "Building");
		// The building's rest position and the camera target are the values the zoom test expects
		// after zooming.
		r.building.localPosition = new Vector3(0, 2, 0);
		r.cameraTarget = Node(go, "Target");
		r.cameraTarget.position = new Vector3(5, 5, 0);
		go.SetActive(true);
		return r;
	}

	// The mission map scene: the list under a 0.01-scaled UI root, a row prefab, the map controller and its
	// two regions. A new player's device holds no tutorial step.
	static MissionListController Scene(string seed = null, bool offer = false, bool newPlayer = false)
	{
		// Adds the generalOffer feature row, whose last column is 1 only when offer is set; that
		// switches on the potion-offer flow.
		Harness.Setup(Seed, Map.Append("INSERT INTO FEATURES VALUES ('generalOffer','o','1',1," + (offer ? 1 : 0) + ")").ToArray());
		// Deleting tutorial.octo leaves the device with no stored tutorial step.
		if (newPlayer)
			File.Delete(Path.Combine(Harness.Dir, "tutorial.octo"));
		// Online comes before Profile because Profile logs in again.
		Harness.Online();
		if (seed != null)
			Profile(seed);
		GameObject ui = new GameObject("UI");
		MissionList list = Harness.Child<Camera>(ui, "List").gameObject.AddComponent<MissionList>();
		list.missionLabel = Harness.Label(ui, "Title", "{0}");
		list.completionLabel = Harness.Label(ui, "Count", "{0} of {1}");
		list.backgroundSide = Harness.Child<UISprite>(ui, "Side");
		list.listRoot = Node(ui, "Rows");
		list.tutorialGlow = Node(ui, "Glow").gameObject;
		list.tutorialGlow.SetActive(false);
		list.headerSize = 10;
		ui.transform.localScale = new Vector3(0.01f, 0.01f, 1);
		GameObject row = new GameObject("Row");
		row.AddComponent<BoxCollider>();
		row.AddComponent<ButtonController>().Background = Harness.Child<UISprite>(row, "Bg");
		MissionListItemController item = row.AddComponent<MissionListItemController>();
		item.missionLabel = Harness.Label(row, "Name", "{0}");
		item.completedLabel = Harness.Child<UILabel>(row, "Done");
		item.completedSprite = Harness.Child<UISprite>(row, "Icon");
		item.bossFlagImage = Harness.Child<UISprite>(row, "Flag");
		item.bossFlagImage.transform.localScale = new Vector3(1, 30, 1);
		item.noBossElements = Node(row, "NoBoss").gameObject;
		item.completeColor = Color.white;
		item.notCompleteColor = Color.black;
		Harness.Child<UIDragCamera>(row, "Drag");
		// The row is both registered as the MissionButton resource and set as the list's prefab.
		Host.RegisterResource("MissionButton", row);
		list.missionButtonPrefab = row.transform;
		MissionListController map = new GameObject("Map").AddComponent<MissionListController>();
		map.missionList = list;
		map.mapCamera = Node(map.gameObject, "MapCamera");
		map.mapCamera.position = new Vector3(1, 1, 0);
		map.regions = new[] { Region(map.gameObject), Region(map.gameObject) };
		return map;
	}

	// The server's profile changes (fields replaced) and the game logs in again.
	static void Profile(string json)
	{
		JsonObject p = Harness.Server.State["profile"].AsObject();
		foreach (var kv in JsonNode.Parse(json).AsObject())
			p[kv.Key] = kv.Value.DeepClone();
		SessionManager.instance.Login(null);
		Host.Frame();
	}

	static List<MissionDataModel> Fire()
	{
		// Region 1's missions, newest first: ids 3, 2, 1, the order the list shows its rows.
		return Missions().Where(m => m.regionId == 1).OrderByDescending(m => m.id).ToList();
	}

	static List<MissionDataModel> Missions()
	{
		DataModelAccess dma = new DataModelAccess();
		ConnectDataModel c;
		List<MissionDataModel> missions = null;
		// ?? runs GetWorldMissions only when Connect returned no error, and the assert requires
		// both to return null.
		Assert.Null(dma.Connect(AppConfig.dataModelPath, out c) ?? dma.GetWorldMissions(1, out missions));
		return missions;
	}

	static MissionListItemController Row(MissionList list, int i)
	{
		return list.listRoot.GetChild(i).GetComponent<MissionListItemController>();
	}

	static void Click(MissionListController map)
	{
		// Rebuilding before each click lets the list reflect the profile set by the last Profile
		// call; row 0 is mission 3.
		map.missionList.Setup("Fire Peak", Affinity.Fire, Fire(), 3, false);
		Row(map.missionList, 0).SendMessage("OnClick");
		Host.Frames(3);
	}

	static void Answer(string title, string button, string scene)
	{
		Assert.Equal(title, PopupManager.CurrentPopupDM.title);
		PopupManager.CurrentPopupDM.Press(button);
		Host.Frames(3);
		Assert.Equal(scene, Application.loadedLevelName);
	}

	[Fact]
	public void MissionListSetupListsRowsAndLimitsScrolling()
	{
		MissionList list = Scene().missionList;
		List<MissionDataModel> fire = Fire();
		list.Setup("Fire Peak", Affinity.Fire, fire, 3, true);
		Host.Frame();

		Assert.Equal("Fire Peak", list.missionLabel.text);
		Assert.Equal("MissionList-Side-Fire", list.backgroundSide.spriteName);
		// Two of Fire Peak's three missions are done, since highestMissionId is 2.
		Assert.Equal("2 of 3", list.completionLabel.text);
		Assert.Equal(-90f, list.transform.localPosition.y, 3);
		// Rows: 3 (two lines: 126 high), 2 (boss), 1 (15 more below the boss).
		Assert.Equal(new[] { "Old\nMine", "Lair", "Gate" }, Enumerable.Range(0, 3).Select(i => Row(list, i).missionLabel.text));
		Assert.Equal(new[] { -106f, -214f, -337f }, Enumerable.Range(0, 3).Select(i => list.listRoot.GetChild(i).localPosition.y));
		MissionListItemController first = Row(list, 0), boss = Row(list, 1);
		Assert.True(first.regionEnd && first.worldEnd && !boss.regionEnd);
		Assert.Equal("New", first.completedLabel.text);
		Assert.Equal("iconNew", first.completedSprite.spriteName);
		Assert.Equal("Completed", boss.completedLabel.text);
		Assert.Equal("buttonIronFireUp", first.GetComponent<ButtonController>().Background.spriteName);
		Assert.Equal(28f, first.noBossElements.transform.localPosition.y);
		Assert.False(first.bossFlagImage.enabled);
		Assert.True(boss.bossFlagImage.enabled && boss.noBossElements.transform.localPosition.y == 0);

		// Dragging past either end springs back to the title (top) or to one row below the last (-445).
		GameObject drag = first.GetComponentInChildren<UIDragCamera>().gameObject;
		foreach (float dy in new[] { 1000f, -2000f })
		{
			drag.SendMessage("OnPress", true);
			drag.SendMessage("OnDrag", new Vector2(0, dy));
			drag.SendMessage("OnPress", false);
			Host.Frames(30);
			// A drag of 1000 up springs back to -345, and a drag of 2000 down springs back to
			// -100.
			Assert.Equal(dy > 0 ? -345f : -100f, list.transform.localPosition.y, 2);
		}

		// In the tutorial the list is rebuilt: only the new row stays clickable and carries the glow.
		TutorialState.CurrentStep = TutorialState.Step.MissionSelect1;
		list.Setup("Fire Peak", Affinity.Fire, fire, 3, true);
		Host.Frame();
		// The rebuild replaces the old rows, so there are still three.
		Assert.Equal(3, list.listRoot.childCount);
		Assert.True(list.tutorialGlow.activeInHierarchy);
		Assert.Same(Row(list, 0).transform, list.tutorialGlow.transform.parent);
		Assert.True(Row(list, 0).GetComponent<Collider>().enabled);
		Assert.False(Row(list, 1).GetComponent<Collider>().enabled || Row(list, 2).GetComponent<Collider>().enabled);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void RegionsTakeTheWorldOfTheNextMissionAndZoom()
	{
		MissionListController map = Scene();
		Host.Frame();
		// The next mission (3) lies in Fire Peak; Water Way's missions lie past it, so they are only counted.
		MissionListRegionController fire = map.regions[0], water = map.regions[1];
		Assert.Equal(new[] { 3, 2, 1 }, fire.GetMissions().Select(m => m.id));
		Assert.Equal(("Fire Peak", "Water Way"), (fire.label.text, water.label.text));
		// The label background is 22 per character plus 50: "Fire Peak" has 9 characters, giving
		// 248.
		Assert.Equal(9 * 22 + 50f, fire.labelBackground.transform.localScale.x);
		// Water Way's region is inactive and Fire Peak's building stays hidden until it is zoomed
		// into.
		Assert.False(water.gameObject.activeSelf || fire.building.gameObject.activeSelf);
		Assert.Equal(2, water.GetTotalMissionCount());
		Assert.True(water.WorldEnd && !fire.WorldEnd);
		Assert.True(fire.marker.GetComponent<Animation>().isPlaying && fire.button.GetComponent<Collider>().enabled);

		// Twelve frames let the zoom finish: the camera reaches the target, the building rises,
		// the button hides, the label fades and the marker drops to -1.
		fire.SendMessage("OnRegionButton");
		Host.Frames(12);
		Assert.Equal(new Vector3(5, 5, 0), map.mapCamera.position);
		Assert.True(fire.building.gameObject.activeSelf && fire.building.localPosition == new Vector3(0, 2, 0));
		Assert.False(fire.button.gameObject.activeSelf);
		Assert.Equal((0f, -1f), (fire.label.alpha, fire.marker.localPosition.y));
		Assert.Equal("Fire Peak", map.missionList.missionLabel.text);
		Assert.Equal("2 of 3", map.missionList.completionLabel.text);

		// The list's back button zooms out: the button and label come back, the building sinks and goes.
		ButtonController back = Harness.Child<ButtonController>(map.missionList.gameObject, "Back");
		(back.target, back.functionName) = (map.gameObject, "OnBackButton");
		back.SendMessage("OnClick");
		Host.Frames(12);
		Assert.Equal(new Vector3(1, 1, 0), map.mapCamera.position);
		Assert.True(fire.button.gameObject.activeSelf);
		Assert.Equal((1f, 0f), (fire.label.alpha, fire.marker.localPosition.y));
		Assert.False(fire.building.gameObject.activeSelf);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void ANewPlayerBeginsTheTutorialAndTheDeviceKeepsItsStep()
	{
		MissionListController map = Scene(@"{""stats"":{""highestMissionId"":0,""cardSlots"":50}}", newPlayer: true);
		Host.Frame();
		// The start caches the tutorial's table; the map leaves only the next mission's region enabled.
		Assert.Equal((TutorialState.Step.MissionSelect1, "b"), (TutorialState.CurrentStep, CacheManager.tutorialKeyValueDM["a"]));
		MissionListRegionController fire = map.regions[0], water = map.regions[1];
		Assert.True(fire.button.GetComponent<Collider>().enabled);
		Assert.False(water.button.GetComponent<Collider>().enabled);
		// A region other than the next mission's is shown at half alpha with its button disabled.
		Assert.Equal(0.5f, water.label.alpha);
		fire.SendMessage("OnRegionButton");
		Host.Frames(12);
		Assert.True(map.missionList.tutorialGlow.activeInHierarchy);
		Row(map.missionList, 0).SendMessage("OnClick");
		Assert.Equal("MissionScene", Application.loadedLevelName);
		Assert.Empty(Host.exceptions);

		// The next start on this device reads the step the mission advanced to.
		Host.Reset();
		// A fresh InitializationManager after Host.Reset reads the step stored on the device.
		Harness.Init = new GameObject("InitializationManager").AddComponent<InitializationManager>();
		Harness.Online();
		Assert.Equal(TutorialState.Step.MeetWanderer, TutorialState.CurrentStep);
	}

	static string Deck(string cards, int slots = 50)
	{
		// Nine deck slots where 0 is empty; slots sets cardSlots for the too-many-creatures check.
		return @"{""stats"":{""highestMissionId"":2,""cardSlots"":" + slots + @"},""decks"":[{""name"":""D"",""cards"":[" + cards + "]}]}";
	}

	[Fact]
	public void MissionButtonStopsAtTheFirstFailedDeckCheckOrStarts()
	{
		// Checks run in order and the first failure decides the popup. An empty first slot gives
		// Deck not Ready with Equip, zero cardSlots gives Too Many Creatures, and an all-empty
		// deck gives Deck is Clean.
		MissionListController map = Scene(Deck("0,2,0,0,0,0,0,0,0"));
		Click(map);
		Answer("Deck not Ready", "Equip", "CardEquipScene");
		Profile(Deck("1,2,3,4,5,6,7,8,9", 0));
		Click(map);
		Answer("Too Many Creatures", "Manage", "CardBrowserScene");
		Profile(Deck("0,0,0,0,0,0,0,0,0"));
		Click(map);
		Answer("Deck is Clean", "OK", "CardBrowserScene");
		Profile(Deck("1,2,0,0,0,0,7,0,0"));
		Click(map);
		// A deck with some slots filled asks Yes/No: Yes opens the equip scene, and No starts
		// mission 3 anyway.
		Answer("Deck not Ready", "Yes", "CardEquipScene");
		Click(map);
		Answer("Deck not Ready", "No", "MissionScene");
		var started = (Tuple<MissionDataModel, bool, bool>)SceneTransitionManager.CurrentSceneDM.payload;
		Assert.True(started.Item1.id == 3 && !started.Item2 && started.Item3);
		// Back on the list scene, a full deck starts the mission with no popup.
		Application.LoadLevel("MissionListScene");
		Profile(Deck("1,2,3,4,5,6,7,8,9"));
		Click(map);
		Assert.Empty(PopupManager.shown);
		Assert.Equal("MissionScene", Application.loadedLevelName);
		Assert.Empty(Host.exceptions);
	}

	static string Energy(int potions)
	{
		// Zero energy as of now, with the given number of potions.
		return @"{""energy"":0,""energyTime"":" + TimeUtility.UnixTs + @",""currencies"":{""energyPotion"":" + potions + "}}";
	}

	static int Potions()
	{
		return (int)Harness.Server.State["profile"]["currencies"]["energyPotion"];
	}

	[Fact]
	public void OutOfEnergyBuysAndUsesAPotionThenRerunsTheClick()
	{
		MissionListController map = Scene(Energy(0));
		Click(map);
		// When the purchase does not go through, Could Not Complete is shown and no receipt is
		// recorded.
		Answer("Out of Energy", "Yes", "");
		Answer("Could Not Complete", "OK", "");
		Assert.Empty(Harness.Server.State["receipts"].AsArray());

		AppStore.Billing.TestPays(true);
		Click(map);
		// Once billing pays, the receipt is recorded, the bought potion is used at once (count 0,
		// energy 60) and the click reruns into MissionScene with no loading popup left.
		Answer("Out of Energy", "Yes", "MissionScene");
		Assert.Single(Harness.Server.State["receipts"].AsArray());
		Assert.Equal(0, Potions());
		Assert.Equal(60, UserProfileManager.instance.UserProfile.Energy);
		Assert.False(UICamera.IsBlockingInput());
		Assert.Null(LoadingPopupManager.Showing);
		Assert.Empty(PopupManager.shown);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void OutOfEnergyWithTheOfferFeatureAsksFirst()
	{
		MissionListController map = Scene(Energy(2), true);
		Click(map);
		// With the offer feature and 2 potions, the player is asked before one is used; Buy goes
		// to the inventory scene instead.
		Assert.Equal("You currently have 2 energy potions. Would you like to use one?", PopupManager.CurrentPopupDM.message);
		Answer("Out of Energy", "Buy", "PlayersInventoryScene");
		Click(map);
		Answer("Out of Energy", "Use one", "MissionScene");
		// Using one leaves one potion and starts the mission.
		Assert.Equal(1, Potions());

		Profile(Energy(0));
		Click(map);
		// With no potions, Buy is the only button offered.
		Assert.Equal(new[] { "Buy" }, PopupManager.CurrentPopupDM.buttonLabels);
		Answer("Out of Energy", "Buy", "PlayersInventoryScene");
		Assert.Empty(Host.exceptions);
	}
}
