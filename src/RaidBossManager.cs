using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps the list of raid bosses the server offers (their ids). While refreshes are requested, the
/// list is fetched at the smallest requested interval, for players of the feature's rank.
/// </summary>
public class RaidBossManager : Singleton<RaidBossManager>
{
	private static int minPlayerRank;

	public event Action OnListUpdated;
	public List<long> raidBosses;

	private Dictionary<int, float> requests = new Dictionary<int, float>();
	private int lastRequestId;
	private float nextRefresh;

	public static bool IsFeatureEnabledInDB()
	{
		return FeatureDataModel.IsFeatureEnabledInDB(Features.raidBoss);
	}

	public static void UpdateMinPlayerRank()
	{
		minPlayerRank = FeatureDataModel.MinPlayerRank(Features.raidBoss);
	}

	public float defaultBossesRefreshInterval
	{
		get { return CacheManager.raidBossConfigDM.bossesRefreshInterval; }
	}

	/// <summary>
	/// The first refresh is on the next frame; the id cancels the request.
	/// </summary>
	public int RequestRefreshes(float interval)
	{
		requests[++lastRequestId] = interval;
		nextRefresh = Time.time;
		return lastRequestId;
	}

	public void CancelRequest(int requestId)
	{
		requests.Remove(requestId);
	}

	public void SetList(List<long> bosses)
	{
		raidBosses = bosses;
		if (OnListUpdated != null)
			OnListUpdated();
	}

	void Update()
	{
		if (requests.Count == 0 || Time.time < nextRefresh || FeatureDataModel.PlayerRank() < minPlayerRank)
			return;
		nextRefresh = Time.time + requests.Values.Min();
		SessionManager.instance.GetRaidBosses(null);
	}
}
