/// <summary>
/// Serves the cached event points config and, after PrecalculateValues, the largest requiredPts of
/// all reward rows, or 0 when there are none; rerun it if CacheManager.eventPointsRewardDM changes.
/// </summary>
public static class EventPointsManager
{
	/// <summary>
	/// Points that earn the last reward of EVENT_POINTS_REWARDS_POINTS.
	/// </summary>
	public static int maxRequiredPoints;

	public static EventPointsConfigDataModel Config
	{
		get { return CacheManager.eventPointsConfigDM; }
	}

	public static bool IsFeatureEnabledInDB()
	{
		return FeatureDataModel.IsFeatureEnabledInDB(Features.eventPoints);
	}

	public static void PrecalculateValues()
	{
		maxRequiredPoints = 0;
		foreach (EventPointsRewardDataModel reward in CacheManager.eventPointsRewardDM)
		{
			maxRequiredPoints = System.Math.Max(maxRequiredPoints, reward.requiredPts);
		}
	}
}
