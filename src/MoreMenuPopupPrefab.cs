using System;
using UnityEngine;

/// <summary>
/// The more menu's downloaded content: its slide timings and height, its close button, and a
/// navigate button that leaves for another scene after telling the popup.
/// </summary>
public class MoreMenuPopupPrefab : MonoBehaviour
{
	public float moveOnTime = 0.3f;
	public float moveOffTime = 0.3f;
	public float height;
	public UISprite closeButtonSprite;
	public SceneTransitionManager.Scene navigateScene;
	public Action OnNavigateAction;

	void OnNavigateButton()
	{
		OnNavigateAction();
		SceneTransitionManager.PushToScene(navigateScene);
	}
}
