using System;
using System.Collections.Generic;

/// <summary>
/// A popup: title, message and buttons (labels with their actions). Pressing a button closes the
/// popup, then runs its action. A popup with a scene is backed by that scene's prefab.
/// </summary>
public class PopupDataModel
{
	public SceneTransitionManager.Scene? scene;
	public string title;
	public string message;
	public bool dismissable;
	public List<string> buttonLabels = new List<string>();
	public List<Action> buttonActions = new List<Action>();
	public PopupController controller;

	public void Press(string label)
	{
		Action action = buttonActions[buttonLabels.IndexOf(label)];
		PopupManager.DestroyPopup(this);
		if (action != null)
			action();
	}

	/// <summary>
	/// A null label1 leaves label2 as the only button.
	/// </summary>
	public static PopupDataModel Full(string title, string msg, string label1, Action act1, string label2, Action act2, bool dismissable)
	{
		PopupDataModel popup = new PopupDataModel { title = title, message = msg, dismissable = dismissable };
		if (label1 != null)
		{
			popup.buttonLabels.Add(label1);
			popup.buttonActions.Add(act1);
		}
		popup.buttonLabels.Add(label2);
		popup.buttonActions.Add(act2);
		return popup;
	}

	public static PopupDataModel Ok(string title, string msg)
	{
		return Full(title, msg, null, null, "OK", null, false);
	}

	public static PopupDataModel OkWithDismiss(string title, string msg)
	{
		return Full(title, msg, null, null, "OK", null, true);
	}

	public static PopupDataModel CancelOk(string title, string msg, Action ok, Action cancel)
	{
		return Full(title, msg, "Cancel", cancel, "OK", ok, false);
	}

	public static PopupDataModel NoYes(string title, string msg, Action yes, Action no)
	{
		return Full(title, msg, "No", no, "Yes", yes, false);
	}

	public static PopupDataModel DeckNotReady(Action equip)
	{
		return Full("Deck not Ready", "Your deck has no leader cards. Equip them now?", "Cancel", null, "Equip", equip, false);
	}

	public static PopupDataModel TooManyCreatures(Action manage)
	{
		return Full("Too Many Creatures", "You have more creatures than card slots. Make room before a mission.", "Cancel", null, "Manage", manage, false);
	}

	public static PopupDataModel NetworkErrorNonFatal(Action ok)
	{
		return Full("Network Error", "The server could not be reached. Please try again.", null, null, "OK", ok, false);
	}
}
