using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loading popups by id. Each shows only once its delay has passed, so quick requests never flash
/// it; Showing is the message of the newest one on screen (null when none is).
/// </summary>
public static class LoadingPopupManager
{
	public static string TalkingToServer = "Talking to server...";

	private static Dictionary<int, KeyValuePair<float, string>> popups = new Dictionary<int, KeyValuePair<float, string>>();
	private static int lastId;

	public static int ShowLoadingPopup(float delay = 0, string message = null)
	{
		popups[++lastId] = new KeyValuePair<float, string>(Time.time + delay, message ?? string.Empty);
		return lastId;
	}

	public static void ClearLoadingPopup(int id)
	{
		popups.Remove(id);
	}

	public static string Showing
	{
		get
		{
			string message = null;
			foreach (KeyValuePair<float, string> popup in popups.Values)
				if (popup.Key <= Time.time)
					message = popup.Value;
			return message;
		}
	}
}
