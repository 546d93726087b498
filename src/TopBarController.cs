/*
 * Shows the player's nickname, rank, XP bar and energy in a top bar and slides the bar on and off
 * screen. Once the online state is ready, it fills the bar, subscribes to profile updates, and
 * starts a coroutine. After the profile exists, that coroutine refreshes only the energy readout
 * every ten seconds. Show and Hide tween the panel by the negated or plain offDelta.
 */
using FuzionServer;
using System;
using System.Collections;
using Random = System.Random;
using UnityEngine;
using Holoville.HOTween;

public class TopBarController : MonoBehaviour
{
	public UILabel rankLabel;
	public UILabel energyLabel;
	public Transform energyIcon;
	public UISprite connectedIcon;
	public UIFilledSprite xpBar;
	public UIFilledSprite enBar;
	public UILabel nicknameLabel;

	private UIPanel panel;

	public float tweenTime = 1f;
	public Vector3 offDelta = new Vector3(0, 100, 0);

	private YieldInstruction waitToUpdate = new WaitForSeconds(10);

	void Start()
	{
		panel = GetComponent<UIPanel>();

		InitializationManager.instance.ExecuteOnState(InitializationManager.State.OnlineReady, () =>
		{
			UpdateUI(UserProfileManager.instance.UserProfile);

			UserProfileManager.instance.Updated += UpdateUI;
			StartCoroutine(UpdateMissionEnergyCoroutine());
		});
	}
	
	private void UpdateEnergyUI()
	{
		CurrencyDataModel currencyDataModel = CurrencyDataModel.GetKnown(CurrencyDataModel.KnownType.energy);
		UserProfile userProfile = UserProfileManager.instance.UserProfile;

		// The energy fill is current energy over the currency's max; e.g. 30 of 120 fills a
		// quarter.
		float energyPercent = (float)userProfile.Energy / (float)currencyDataModel.max;

		enBar.fillAmount = energyPercent;
		energyLabel.SetLocalizationParameters(userProfile.Energy, currencyDataModel.max);
	}

	private IEnumerator UpdateMissionEnergyCoroutine()
	{
		yield return StartCoroutine(UserProfileManager.instance.WaitForUserProfile());

		while (true)
		{
			yield return waitToUpdate;

			UpdateEnergyUI();
		}
	}

	private void UpdateUI(UserProfile userProfile)
	{
		if (userProfile == null) return;

		if (nicknameLabel != null)
		{
			nicknameLabel.text = userProfile.nickname;
		}

		if (rankLabel != null)
		{
			rankLabel.SetLocalizationParameters(userProfile.stats.xpLevelDM.rank);
		}

		if (xpBar != null)
		{
			xpBar.fillAmount = userProfile.stats.rankProgress;
		}
		
		UpdateEnergyUI();
	}

	void OnDestroy()
	{
		// Unsubscribing stops the manager's event from calling UpdateUI on a destroyed component.
		UserProfileManager.instance.Updated -= UpdateUI;
	}



	public void Show()
	{
		Vector3 newOffDelta = offDelta *-1;
		Log.Debug("To: {0},{1},{2}", newOffDelta.x, newOffDelta.y, newOffDelta.z);
		// The final argument makes the tween relative, so the panel moves by the delta rather than
		// to it.
		HOTween.To(panel.transform, tweenTime, "localPosition", newOffDelta, true);
	}



	public void Hide()
	{
		Vector3 newOffDelta = offDelta;
		Log.Debug("To: {0},{1},{2}", newOffDelta.x, newOffDelta.y, newOffDelta.z);
		HOTween.To(panel.transform, tweenTime, "localPosition", newOffDelta, true);
	}
}
