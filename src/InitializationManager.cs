using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Brings the game online: opens the game database, loads the data model, logs in and hands the
/// profile over. Actions queued for a state run when it is reached; later ones run at once.
/// </summary>
public class InitializationManager : Singleton<InitializationManager>
{
	public enum State { Offline, OnlineReady }

	public State state = State.Offline;

	private List<KeyValuePair<State, Action>> queued = new List<KeyValuePair<State, Action>>();

	void Start()
	{
		// The tutorial step is read first: Connect caches the tutorial's table only while it runs.
		TutorialState.Load();
		ConnectDataModel connect;
		DataModelAccess dma = new DataModelAccess();
		Error error = dma.Connect(AppConfig.dataModelPath, out connect);
		if (error == null)
		{
			error = DataModel.Load(dma);
		}
		if (error != null)
		{
			Log.Error("Could not load the game data: " + error.message);
			return;
		}
		SessionManager.instance.Login(delegate(FuzionServer.Response response)
		{
			if (response.error != null)
			{
				return;
			}
			SaveLoad.AddNewUserId(UserProfileManager.instance.UserProfile.id);
			Reach(State.OnlineReady);
		});
	}

	public void ExecuteOnState(State s, Action action)
	{
		if (state >= s)
		{
			action();
		}
		else
		{
			queued.Add(new KeyValuePair<State, Action>(s, action));
		}
	}

	private void Reach(State s)
	{
		state = s;
		List<KeyValuePair<State, Action>> due = new List<KeyValuePair<State, Action>>();
		List<KeyValuePair<State, Action>> waiting = new List<KeyValuePair<State, Action>>();
		foreach (KeyValuePair<State, Action> q in queued)
		{
			if (q.Key <= s)
			{
				due.Add(q);
			}
			else
			{
				waiting.Add(q);
			}
		}
		queued = waiting;
		foreach (KeyValuePair<State, Action> q in due)
		{
			q.Value();
		}
	}

	/// <summary>
	/// "tablet" when the screen's short side is 1200 pixels or more, else "phone".
	/// </summary>
	public string GetDeviceType()
	{
		return Mathf.Min(Screen.width, Screen.height) >= 1200 ? "tablet" : "phone";
	}
}
