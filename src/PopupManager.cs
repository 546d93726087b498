using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the popups shown, newest last. A popup whose model names a scene is built from the prefab
/// at that resource path. Closing one asks its controller to Dispose; it stays shown until the
/// controller reports it disposed.
/// </summary>
public static class PopupManager
{
	public static List<PopupDataModel> shown = new List<PopupDataModel>();
	private static List<PopupDataModel> closing = new List<PopupDataModel>();

	public static PopupDataModel CurrentPopupDM
	{
		get { return shown.Count > 0 ? shown[shown.Count - 1] : null; }
	}

	public static void ShowPopup(PopupDataModel popup)
	{
		shown.Add(popup);
		if (popup.scene != null)
			Object.Instantiate(Resources.Load(popup.scene.ToString()));
	}

	public static void DestroyPopup(PopupDataModel popup)
	{
		if (!shown.Contains(popup) || closing.Contains(popup))
			return;
		closing.Add(popup);
		if (popup.controller != null)
			popup.controller.Dispose();
		else
			RegisterPopupDisposed();
	}

	public static void RegisterPopupDisposed()
	{
		shown.Remove(closing[0]);
		closing.RemoveAt(0);
	}
}
