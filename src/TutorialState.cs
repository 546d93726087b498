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

	private static string FilePath
	{
		get { return Application.persistentDataPath + "/tutorial.octo"; }
	}

	public static void Load()
	{
		CurrentStep = File.Exists(FilePath) ? ParseUtility.ParseEnumEx<Step>(File.ReadAllText(FilePath).Trim(), FilePath) : Step.MissionSelect1;
	}

	public static void Advance()
	{
		if (!IsDone)
		{
			CurrentStep++;
			File.WriteAllText(FilePath, CurrentStep.ToString());
		}
	}
}
