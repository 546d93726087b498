/*
 * After OnlineReady, fills the UILabel on this object with special dungeon text in one of two
 * modes. CurrentMission gives dungeon name, floor and floor count, chapter and chapter count,
 * taken from event state. DungeonInfo gives the name stored under the key of the nearest
 * ReferenceKey. Without a UILabel the component does nothing.
 */
using UnityEngine;

public class SpecialDungeonDescription: MonoBehaviour
{
	public Mode mode;

	void Awake ()
	{
		
		UILabel label = GetComponent<UILabel>();
		if (label == null) {
			return;
		}

		Singleton<InitializationManager>.instance.ExecuteOnState (InitializationManager.State.OnlineReady, () => {


			switch(mode){
				case Mode.CurrentMission:
					SetupCurrentMission(label);
					break;
				case Mode.DungeonInfo:
					SetupDungeonInfo(label);
					break;
				default:
					break;
			}
				
		});
	}

	private EventState GetEventState(){
		// When the current scene's data model is a player profile, that profile's event state is
		// used instead of the user's own.
		PlayerProfileController.Model model = SceneTransitionManager.CurrentSceneDM as PlayerProfileController.Model;
		if (model != null) {
			return model.profile.eventState;
		}
		return Singleton<UserProfileManager> .instance.UserProfile.eventState;
	}


	private void SetupCurrentMission(UILabel target){
		EventState eventState = GetEventState ();
		// With no event state or no last special dungeon, the label is cleared.
		if (eventState == null || eventState.lastSpecialDungeonId == null) {
			target.text = string.Empty;
			return;
		}
		// Takes the displayed mission of the last special dungeon and reads its mission data for
		// the label.
		int dungeonMissionId = eventState.specialDungeonState [eventState.lastSpecialDungeonId].displayedMissionId;
		SpecialDungeonMissionDataModel specialDungeonMissionDataModel = DataModel.current.specialDungeonMissionDMsById [dungeonMissionId];

		target.SetLocalizationParameters(specialDungeonMissionDataModel.dungeonName, specialDungeonMissionDataModel.floor, specialDungeonMissionDataModel.numFloors, specialDungeonMissionDataModel.chapter, specialDungeonMissionDataModel.numChapters);
	}

	private void SetupDungeonInfo(UILabel target){
		// Searches this object and then its ancestors.
		ReferenceKey referenceKey = NGUITools.FindInParents<ReferenceKey> (gameObject);
		if (referenceKey == null) {
			return;
		}

		string dungeonName = string.Empty;
		// A missing key is not treated as an error; the label is set either way.
		DataModel.current.specialDungeonNamesDM.TryGetValue (referenceKey.key, out dungeonName);

		target.SetLocalizationParameters (dungeonName);
	}

	public enum Mode{
		CurrentMission,
		DungeonInfo
	}
}
