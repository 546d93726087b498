using System.IO;
using UnityEngine;

/// <summary>
/// The player's place in the tutorial, kept on the device in tutorial.octo under persistentDataPath,
/// as SaveLoad keeps the device ids. A player with no file begins at the first step.
/// </summary>
public static class TutorialState
{
	public enum Step { MissionSelect1, MeetWanderer, MissionSelect2Preload, Done }

	public static Step CurrentStep = Step.Done;

	public static bool IsDone
	{
		get { return CurrentStep == Step.Done; }
	}

	public static void Load()
	{
		string path = Application.persistentDataPath + "/tutorial.octo";
		CurrentStep = File.Exists(path) ? ParseUtility.ParseEnumEx<Step>(File.ReadAllText(path).Trim(), path) : Step.MissionSelect1;
	}

	public static void Advance()
	{
		if (!IsDone)
		{
			CurrentStep++;
			File.WriteAllText(Application.persistentDataPath + "/tutorial.octo", CurrentStep.ToString());
		}
	}
}
