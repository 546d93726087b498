/*
 * Drives a scene that shows a stranger met in play and offers to send them an ally request. Once
 * the online state is ready, Start takes the scene's data model, or builds test data when none is
 * given. It leaves the scene if no wanderer is set, fills the list item, and shows either the
 * request prompt or an ally-list-full notice, depending on the ally count against the level's cap.
 * During the tutorial the No button is disabled and a glow is shown, and accepting advances the
 * tutorial and goes to the mission list. Otherwise both buttons end in GoToNextScene.
 */
using System;
using FuzionServer;
using UnityEngine;

public class MeetWandererController : SceneController
{
	public SocialListItem wandererListItem;

	public UILabel requestAllyLabel;
	public GameObject allyListFullParent;
	public GameObject requestAllyParent;

	public GameObject noButton;
	public GameObject tutorialGlow;

	/// <summary>
	/// The model for this scene.
	/// </summary>
	private Model model;

	/// <summary>
	/// The delegate called when a request to  the server finishes.
	/// </summary>
	private static Action<Response> requestFinished;

	private void Start()
	{
		InitializationManager.instance.ExecuteOnState(InitializationManager.State.OnlineReady, () =>
		{
			if(this.sceneDM != null)
			{
				this.model = this.sceneDM as Model;
			}
			else
			{
				//some fake data for testing the scene
				this.model = new Model(
					new PlayerRecord
					{
						id = 5545,
						nickname = "tester",
						leaderCard = UserProfileManager.instance.UserProfile.ownedCards[UserProfileManager.instance.UserProfile.equippedCards[0]],
					}
					, 0);
			}

			if (this.model.wanderer == null)
			{
				Log.Error("No wanderer given on the SceneDataModel.payload!");
				SceneTransitionManager.PopScene();
				return;
			}

			wandererListItem.SetMeetWanderer(this.model.wanderer, DataModel.current.constantsDM.strangerEncounterRewardFriendCurrency);

			// Allies below maxFriends shows the request prompt; e.g. 29 allies with a cap of 30
			// still allows one more, while 30 shows the full notice.
			if (UserProfileManager.instance.UserAllies.Count < UserProfileManager.instance.UserProfile.stats.xpLevelDM.maxFriends)
			{
				this.requestAllyParent.SetActive(true);
				this.requestAllyParent.SetChildrenActiveRecursively(true);
				this.allyListFullParent.SetActive(false);
				this.allyListFullParent.SetChildrenActiveRecursively(false);

				this.requestAllyLabel.SetLocalizationParameters(this.model.wanderer.nickname);
			}
			else
			{
				this.allyListFullParent.SetActive(true);
				this.allyListFullParent.SetChildrenActiveRecursively(true);
				this.requestAllyParent.SetActive(false);
				this.requestAllyParent.SetChildrenActiveRecursively(false);
			}

			if (!TutorialState.IsDone)
			{
				// With No disabled, the request button is the only way forward during the
				// tutorial.
				noButton.GetComponent<ButtonController>().Enable(false);
				this.tutorialGlow.SetActive(true);
				this.tutorialGlow.SetChildrenActiveRecursively(true);
			}
			else
			{
				this.tutorialGlow.SetActive(false);
				this.tutorialGlow.SetChildrenActiveRecursively(false);
			}
		
		});
	}

	private void OnRequestAllyButton()
	{
		if (TutorialState.IsDone)
		{
			Reporting.UIEvent("allySendRequest", this.model.wanderer.nickname);
			Reporting.SendAllyRequest(this.model.wanderer.nickname, UserProfileManager.instance.IsInvitee(this.model.wanderer.id), true, false, false);
			// The response callback is empty, so the scene moves on without waiting for the
			// server's answer.
			SessionManager.instance.SendAllyRequest(this.model.wanderer.id, delegate(Response response)
			{
			});
		}
		// This runs only when no request was sent above, and the early return skips GoToNextScene.
		if (!TutorialState.IsDone)
		{
			TutorialState.Advance();
			SceneTransitionManager.PushToScene(SceneTransitionManager.Scene.MissionListScene);
			return;
		}

		this.GoToNextScene();

	}

	private void OnLeaveButton()
	{
		Reporting.UIEvent("allySkipSendRequest", this.model.wanderer.nickname);
		this.GoToNextScene();
	}

	private void GoToNextScene()
	{

		// Zero means no raid boss encounter; any other id becomes the payload of the encounter
		// scene.
		if(this.model.encounterRaidBossDMId != 0)
		{
			SceneTransitionManager.PushToScene(SceneTransitionManager.Scene.RaidBossEncounteredScene, new SceneDataModel { payload = this.model.encounterRaidBossDMId }, false);
		}
		else
		{
			SceneTransitionManager.PopScene();
		}
	}

	/// <summary>
	/// The model for Arena_WandererMeeting scene.
	/// </summary>
	public new class Model : SceneDataModel
	{
		/// <summary>
		/// The opponent we befriended.
		/// </summary>
		public PlayerRecord wanderer;

		/// <summary>
		/// The id of the raid boss encounter if we meet the goal when befriending this stranger.
		/// </summary>
		public int encounterRaidBossDMId;

		/// <summary>
		/// Setup a model.
		/// </summary>
		public Model(PlayerRecord wanderer, int encounterRaidBossDMId)
		{
			this.wanderer = wanderer;
			this.encounterRaidBossDMId = encounterRaidBossDMId;
		}
	}
}
