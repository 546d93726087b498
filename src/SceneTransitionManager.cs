using UnityEngine;

/// <summary>
/// The scene stack: each SceneDataModel points at the one it was pushed over. Pushing has the engine
/// load the scene; popping goes back to the previous one.
/// </summary>
public static class SceneTransitionManager
{
	public enum Scene
	{
		CardBrowserScene,
		CardEquipScene,
		CardSelectorScene,
		ChangeDeckNamePopup,
		CommunityMenuPopup,
		FlashEventScene,
		MissionListScene,
		MissionScene,
		PlayersInventoryScene,
		RaidBossEncounteredScene,
		RaidBossListScene,
		RecommendDeckOptionsPopup,
		SocialRaidbossScene
	}

	public static SceneDataModel CurrentSceneDM;

	/// <summary>
	/// With keepCurrent false the new scene takes the current one's place, so going back skips it.
	/// </summary>
	public static void PushToScene(Scene scene, SceneDataModel model = null, bool keepCurrent = true)
	{
		if (model == null)
			model = new SceneDataModel();
		model._scene = scene;
		model._previous = keepCurrent || CurrentSceneDM == null ? CurrentSceneDM : CurrentSceneDM._previous;
		CurrentSceneDM = model;
		Application.LoadLevel(scene.ToString());
	}

	/// <summary>
	/// The first scene has nothing to go back to and stays.
	/// </summary>
	public static void PopScene()
	{
		if (CurrentSceneDM == null || CurrentSceneDM._previous == null)
			return;
		CurrentSceneDM = CurrentSceneDM._previous;
		Application.LoadLevel(CurrentSceneDM._scene.ToString());
	}

	public static void ShowPopup(PopupDataModel popup)
	{
		PopupManager.ShowPopup(popup);
	}
}
