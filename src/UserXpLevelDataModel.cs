/// <summary>
/// A USER_RANK_CURVE row: requiredXp is the total xp that reaches the rank.
/// </summary>
public class UserXpLevelDataModel
{
	public int rank;
	public int requiredXp;
	public int maxFriends;

	private static int[] xpByRank = new int[0];

	/// <summary>
	/// Indexes the cached curve by rank; a rank missing from the curve needs the xp of the rank
	/// below it.
	/// </summary>
	public static void PrecalculateValues()
	{
		UserXpLevelDataModel[] curve = CacheManager.UserXpCurveDM;
		xpByRank = new int[curve.Length == 0 ? 0 : curve[curve.Length - 1].rank + 1];
		foreach (UserXpLevelDataModel level in curve)
		{
			xpByRank[level.rank] = level.requiredXp;
		}
		for (int rank = 1; rank < xpByRank.Length; rank++)
		{
			xpByRank[rank] = System.Math.Max(xpByRank[rank], xpByRank[rank - 1]);
		}
	}

	/// <summary>
	/// Total xp that reaches the rank; past the top of the curve, the top rank's xp.
	/// </summary>
	public static int CalcXp(int rank)
	{
		if (xpByRank.Length == 0)
		{
			return 0;
		}
		return xpByRank[System.Math.Clamp(rank, 0, xpByRank.Length - 1)];
	}
}
