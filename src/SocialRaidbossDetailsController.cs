/*
 * Shows the player's social raid boss record and chosen face creature, and lets them pick another
 * one. Start shows a loading popup and waits until initialization reaches the online-ready state.
 * It then fills the view from the user profile and clears that popup. OnChangeCard opens the card
 * selector with the current face card passed in as the previous card, set up to move on to the
 * card equip scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SocialRaidbossDetailsController : SceneController
{
	public SpriteProxy userAvatar;
	public GameObject nonAvatar;

	public UserProfile profile;
	public UILabel creatureNameLabel;
	public UILabel kills;
	public UILabel deaths;
	public UILabel escapes;

	public UILabel killstitle;
	public UILabel deathstitle;
	public UILabel escapestitle;
	public GameObject plate;
	public UILabel youAsRaidboss;

	public GameObject youAreNotElements;

	/// <summary>
	/// Set only when the profile names a face card. Otherwise it stays null and is passed to the
	/// selector as null.
	/// </summary>
	private UserCard currentCard = null;

	public GameObject ChangeButton;
	public UILabel yourCreature;

	protected override void Start()
	{
		// ClearLoadingPopup needs this id to remove this particular popup once the profile is
		// available.
		int popupId = LoadingPopupManager.ShowLoadingPopup(0, string.Empty);
		// Reading the profile is deferred into this callback, so it happens only after the
		// online-ready state is reached.
		Singleton<InitializationManager>.instance.ExecuteOnState(InitializationManager.State.OnlineReady, delegate
		{
			profile = Singleton<UserProfileManager>.instance.UserProfile;
			StartCoroutine(SetUI(profile));

			LoadingPopupManager.ClearLoadingPopup(popupId);
		});
	}

	/// <summary>
	/// Runs to completion on its first step, because it never yields a value before the yield
	/// break.
	/// </summary>
	private IEnumerator SetUI(UserProfile profile)
	{
		if(profile.socialRaidboss.ranked)
		{
			youAreNotElements.SetActive(false);

			kills.text = profile.socialRaidboss.kills.ToString();
			deaths.text = profile.socialRaidboss.deaths.ToString();
			escapes.text = profile.socialRaidboss.escapes.ToString();

			Dictionary<int, CardDataModel> cardDMsById = DataModel.current.cardDMsById;
			// The string "0" means no face card. Any other value must parse as an int that is a
			// key in cardDMsById, or Parse or the dictionary lookup throws.
			if(profile.socialRaidboss.faceCard != "0")
			{
				nonAvatar.SetActive(false);
				UserCard userCard = new UserCard();
				userCard.cardDM = cardDMsById[int.Parse(profile.socialRaidboss.faceCard)];
				creatureNameLabel.text = userCard.cardDM.name;

				userAvatar.ChangeAsset(userCard.cardDM.assetName, userCard.cardDM.bundleId);
				currentCard = userCard;
			}
			else
			{
				userAvatar.gameObject.SetActive(false);
				nonAvatar.SetActive(true);
			}
		}
		else
		{
			// An unranked player sees only youAreNotElements. All stats, titles, avatars, the
			// plate and the change button are hidden.
			creatureNameLabel.gameObject.SetActive(false);
			kills.gameObject.SetActive(false);
			deaths.gameObject.SetActive(false);
			escapes.gameObject.SetActive(false);

			nonAvatar.SetActive(false);
			userAvatar.gameObject.SetActive(false);
			ChangeButton.gameObject.SetActive(false);
			yourCreature.gameObject.SetActive(false);

			killstitle.gameObject.SetActive(false);
			deathstitle.gameObject.SetActive(false);
			escapestitle.gameObject.SetActive(false);
			youAsRaidboss.gameObject.SetActive(false);
			plate.SetActive(false);
			youAreNotElements.SetActive(true);
		}
		yield break;
	}

	public void OnChangeCard()
	{
		UserProfile myProfile = Singleton<UserProfileManager>.instance.UserProfile;
		// Copies every owned card into a list, in the dictionary's enumeration order.
		List<UserCard> cards = new List<UserCard>(myProfile.ownedCards.Values);
		
		CardSelectorDataModel model = new CardSelectorDataModel();
		model.SetupCards(null, 1, cards, CardSelectorDataModel.Mode.ForSocialRaidboss);
		model.SetupAppearance(buttonLabel:"Proceed", buttonCentered:true);
		
		// currentCard is null if no face card was shown or if SetUI has not run yet.
		model.SetPreviousCard(currentCard);
		model.SetupTransition(SceneTransitionManager.Scene.CardEquipScene, true);
		SceneTransitionManager.PushToScene(SceneTransitionManager.Scene.CardSelectorScene, model);
	}
}
