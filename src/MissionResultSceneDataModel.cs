/*
 * Holds a mission's outcome for the result scene and reports completion to the server. The ally's
 * flags and the user's rank are copied at construction, so they keep the values from before
 * CompleteMission runs. GetCompleteMissionResponse and the server callback meet in whichever order
 * they arrive.
 */
using UnityEngine;

public enum SummonType
{
	friend,
	premium
};

public class MissionResultSceneDataModel : SceneDataModel {
	public MissionInstance missionInstance;
	
	public bool wonMission = false;
	public bool firstTime = false;
	public bool regionEnd = false;
	public bool worldEnd = false;
	public FriendRecord ally = null;
	public bool allyWasAlreadyTaken = false;
	public bool allyWasActive = false;
	public int previousUserRank = 1;

	/// <summary>
	/// Only one waiting callback is kept; a later call to GetCompleteMissionResponse replaces it.
	/// </summary>
	FuzionServer.GenericCallback cb;
	FuzionServer.Response response;

	public MissionResultSceneDataModel(MissionInstance missionInstance, FriendRecord ally, bool wonMission, bool firstTime, bool worldEnd, bool regionEnd)
	{
		this.missionInstance = missionInstance;
		this.ally = ally;

		if(ally != null)
		{
			this.allyWasAlreadyTaken = ally.AlreadyTaken;
			this.allyWasActive = ally.IsActive;
		}

		this.wonMission = wonMission;
		this.firstTime = firstTime;
		this.regionEnd = regionEnd;
		this.worldEnd = worldEnd;

		this.previousUserRank = Singleton<UserProfileManager>.instance.UserProfile.stats.xpLevelDM.rank;
	}

	public void GetCompleteMissionResponse(FuzionServer.GenericCallback cb)
	{
		if(response != null)
		{
			cb(response);
		}
		else
		{
			this.cb = cb;
		}
	}

	public void CompleteMission()
	{
		// -1 is sent when the mission was played without an ally.
		long allyid = -1;
		if(this.ally != null)
		{
			allyid = this.ally.id;
		}

		Singleton<SessionManager>.instance.CompleteMission(this.missionInstance.id, allyid, this.wonMission, delegate(FuzionServer.Response resp) {
			if(cb != null)
			{
				cb(resp);
			}
			else
			{
				response = resp;
			}
		});
	}
}
