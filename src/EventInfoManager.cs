/// <summary>
/// The event is seen by players whose rank reaches the eventInfo feature's minimum rank, and
/// played while the "event" timer (TIMERS) has not ended.
/// </summary>
public static class EventInfoManager
{
	public const string EventTimerName = "event";

	private static int minPlayerRank;

	public static bool IsFeatureEnabledInDB()
	{
		return FeatureDataModel.IsFeatureEnabledInDB(Features.eventInfo);
	}

	public static void UpdateMinPlayerRank()
	{
		minPlayerRank = FeatureDataModel.MinPlayerRank(Features.eventInfo);
	}

	public static bool PlayerCanSeeTheEvent()
	{
		return IsFeatureEnabledInDB() && FeatureDataModel.PlayerRank() >= minPlayerRank;
	}

	public static bool PlayerCanPlayEvent()
	{
		TimerDataModel timer;
		return PlayerCanSeeTheEvent() && CacheManager.timersListDM.TryGetValue(EventTimerName, out timer)
			&& timer.endDateTimeStamp > TimeUtility.UnixTs;
	}
}
