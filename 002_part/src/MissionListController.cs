using System;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// The mission map: focusing a region zooms the map camera onto it and lists its missions;
/// starting a mission goes to the mission scene with it.
/// </summary>
public class MissionListController : MonoBehaviour
{
	public MissionList missionList;
	public Transform mapCamera;
	public float zoomTime = 1f;

	public void FocusRegion(MissionListRegionController region)
	{
		Sequence sequence = new Sequence();
		foreach (MissionListRegionController r in FindObjectsOfType(typeof(MissionListRegionController)))
			r.SetZoomed(r == region, true, sequence);
		sequence.Insert(0f, HOTween.To(mapCamera, zoomTime, "position", region.cameraTarget.position));
		sequence.Play();

		RegionDataModel regionDM = region.GetRegionDataModel();
		missionList.Setup(regionDM.name, regionDM.affinity, region.GetMissions(), region.GetTotalMissionCount(), region.WorldEnd);
	}

	/// <summary>
	/// The mission scene's payload is (mission, worldEnd, regionEnd).
	/// </summary>
	public void StartMission(MissionDataModel mission, bool worldEnd, bool regionEnd)
	{
		SceneTransitionManager.PushToScene(SceneTransitionManager.Scene.MissionScene,
			new SceneDataModel { title = mission.name, payload = Tuple.Create(mission, worldEnd, regionEnd) });
	}

	public class Model : SceneDataModel
	{
	}
}
