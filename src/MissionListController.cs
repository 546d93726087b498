using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// The mission map: focusing a region zooms the map camera onto it and lists its missions; the back
/// button zooms out again. Starting a mission goes to the mission scene with it.
/// </summary>
public class MissionListController : MonoBehaviour
{
	public MissionList missionList;
	public Transform mapCamera;
	public float zoomTime = 1f;
	// The scene's regions, in the order of the world's region ids.
	public MissionListRegionController[] regions;

	private Vector3 mapCameraStart;
	private MissionListRegionController focusedRegion;

	/// <summary>
	/// Once online, the regions take the world of the player's next mission (the highest one's when
	/// there is no next): missions up to it are listed, later ones only counted.
	/// </summary>
	void Start()
	{
		mapCameraStart = mapCamera.position;
		InitializationManager.instance.ExecuteOnState(InitializationManager.State.OnlineReady, delegate
		{
			DataModelAccess dma = DataModel.current.access;
			int nextId = UserProfileManager.instance.UserProfile.stats.highestMissionId + 1;
			MissionDataModel next;
			if (dma.GetSingleMission(nextId, out next) != null)
			{
				dma.GetSingleMission(nextId - 1, out next);
			}
			List<MissionDataModel> missions;
			dma.GetWorldMissions(next.regionDM.worldId, out missions);
			missions.Sort(delegate (MissionDataModel x, MissionDataModel y) { return x.regionId - y.regionId; });
			int last = -1;
			foreach (MissionDataModel mission in missions)
			{
				if (last < 0 || regions[last].GetRegionDataModel().id != mission.regionId)
				{
					regions[++last].SetRegionDataModel(mission.regionDM);
				}
				if (mission.id <= next.id)
				{
					regions[last].AddMission(mission);
				}
				else
				{
					regions[last].SkipMission(mission);
				}
			}
			for (int i = 0; i <= last; i++)
			{
				regions[i].NoMoreMissions();
				if (regions[i].GetRegionDataModel().id == next.regionId)
				{
					regions[i].MakeActiveRegion();
				}
				else if (!TutorialState.IsDone)
				{
					regions[i].DisableForTutorial();
				}
			}
			regions[last].WorldEnd = true;
		});
	}

	public void FocusRegion(MissionListRegionController region)
	{
		focusedRegion = region;
		Zoom(true, region.cameraTarget.position);

		RegionDataModel regionDM = region.GetRegionDataModel();
		missionList.Setup(regionDM.name, regionDM.affinity, region.GetMissions(), region.GetTotalMissionCount(), region.WorldEnd);
	}

	/// <summary>
	/// The list's back button: the regions zoom out and the camera goes back to where it started.
	/// </summary>
	public void OnBackButton()
	{
		Zoom(false, mapCameraStart);
	}

	private void Zoom(bool zoomed, Vector3 cameraPosition)
	{
		Sequence sequence = new Sequence();
		foreach (MissionListRegionController r in FindObjectsOfType(typeof(MissionListRegionController)))
			r.SetZoomed(r == focusedRegion, zoomed, sequence);
		sequence.Insert(0f, HOTween.To(mapCamera, zoomTime, "position", cameraPosition));
		sequence.Play();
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
