using UnityEngine;

/// <summary>
/// The rank is the highest USER_RANK_CURVE row whose total xp the player has reached.
/// </summary>
public class UserStats
{
	public int xp;
	public int highestMissionId;
	public int cardSlots;

	private int Level()
	{
		UserXpLevelDataModel[] curve = CacheManager.UserXpCurveDM;
		int i = 0;
		while (i + 1 < curve.Length && curve[i + 1].requiredXp <= xp)
			i++;
		return i;
	}

	public UserXpLevelDataModel xpLevelDM
	{
		get { return CacheManager.UserXpCurveDM[Level()]; }
	}

	/// <summary>
	/// Share of the way from this rank to the next, e.g. xp 150 between ranks at 100 and 200 gives 0.5;
	/// 1 at the last rank.
	/// </summary>
	public float rankProgress
	{
		get
		{
			UserXpLevelDataModel[] curve = CacheManager.UserXpCurveDM;
			int i = Level();
			if (i + 1 >= curve.Length)
				return 1f;
			return Mathf.Clamp((float)(xp - curve[i].requiredXp) / (curve[i + 1].requiredXp - curve[i].requiredXp), 0f, 1f);
		}
	}
}
