using System.Collections.Generic;

/// <summary>
/// The player's event state. warState holds a WarPeriod value; a war is in progress from ATTACK on.
/// </summary>
public class EventState
{
	public int warState;
	public int myGuild;
	public string lastSpecialDungeonId;
	public Dictionary<string, SpecialDungeonState> specialDungeonState = new Dictionary<string, SpecialDungeonState>();

	public static class WarState
	{
		public const int InProgress = (int)WarPeriod.ATTACK;
	}
}

public class SpecialDungeonState
{
	public int displayedMissionId;
}

public class SocialRaidbossInfo
{
	public bool ranked;
	public bool iAmRaidboss;
	public int? kills;
	public int? deaths;
	public int? escapes;
	public string faceCard = "0";
}
