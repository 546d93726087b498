/// <summary>
/// Reads the eliteCards feature; UpdateMinPlayerRank needs it enabled, since MinPlayerRank's
/// dictionary lookup throws otherwise.
/// </summary>
public static class EliteCardsManager
{
	public static int minPlayerRank;

	public static bool IsFeatureEnabledInDB()
	{
		return FeatureDataModel.IsFeatureEnabledInDB(Features.eliteCards);
	}

	public static void UpdateMinPlayerRank()
	{
		minPlayerRank = FeatureDataModel.MinPlayerRank(Features.eliteCards);
	}
}
