using System;
using System.Collections.Generic;

/// <summary>
/// A FEATURES row. A feature is on when its row is enabled; for a player, when the player's rank
/// also reaches the row's minimum rank.
/// </summary>
public class FeatureDataModel
{
	public string id;
	public string type;
	public string minimumBinaryVersion;
	public int minimumPlayerRank;

	private static Dictionary<Features, FeatureDataModel> enabled = new Dictionary<Features, FeatureDataModel>();

	/// <summary>
	/// Indexes the cached feature list by feature; unknown ids are logged and skipped.
	/// </summary>
	public static void WalkFeatures()
	{
		enabled = new Dictionary<Features, FeatureDataModel>();
		foreach (FeatureDataModel feature in CacheManager.featureListDM)
		{
			Enum value = ParseUtility.ParseEnum(typeof(Features), feature.id);
			if (value == null)
			{
				Log.Warning("Unknown feature in FEATURES table: " + feature.id);
				continue;
			}
			enabled[(Features)value] = feature;
		}
	}

	public static bool IsFeatureEnabledInDB(Features feature)
	{
		return enabled.ContainsKey(feature);
	}

	public static int MinPlayerRank(Features feature)
	{
		return enabled[feature].minimumPlayerRank;
	}

	public static bool IsFeatureEnabledForPlayer(Features feature)
	{
		return IsFeatureEnabledInDB(feature) && PlayerRank() >= MinPlayerRank(feature);
	}

	public static int PlayerRank()
	{
		return Singleton<UserProfileManager>.instance.UserProfile.stats.xpLevelDM.rank;
	}
}
