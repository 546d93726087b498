/// <summary>
/// The player's place in the tutorial. Done unless set otherwise (by the profile or a test).
/// </summary>
public static class TutorialState
{
	public enum Step { MissionSelect1, MeetWanderer, MissionSelect2Preload, Done }

	public static Step CurrentStep = Step.Done;

	public static bool IsDone
	{
		get { return CurrentStep == Step.Done; }
	}

	public static void Advance()
	{
		if (!IsDone)
		{
			CurrentStep++;
		}
	}
}
