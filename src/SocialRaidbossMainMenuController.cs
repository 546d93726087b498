/*
 * Shows the raid boss button only when the feature is enabled in the database. When it is, each
 * raid boss list update turns the glow on if the profile marks the player as the raid boss, and
 * off otherwise.
 */
using UnityEngine;

public class SocialRaidbossMainMenuController : MonoBehaviour
{
	public GameObject r_pvpButton;
	public GameObject glow;

	public UserProfile profile;

	private void Start()
	{
		// The glow is optional, so every access checks it for null, and it starts hidden.
		if(glow != null)glow.SetActive(false);
		if( FeatureDataModel.IsFeatureEnabledInDB( Features.socialRaidboss ) )
		{
			Singleton<RaidBossManager>.instance.OnListUpdated += ShowGlowIAmRaidBoss;
			r_pvpButton.SetActive(true);
		}
		else
		{
			r_pvpButton.SetActive(false);
			if(glow != null)glow.SetActive(false);
		}
	}

	private void OnDestroy()
	{
		// This runs even when Start never subscribed, and removing a handler that was never added
		// leaves the event unchanged.
		Singleton<RaidBossManager>.instance.OnListUpdated -= ShowGlowIAmRaidBoss;
	}


	public void OnR_PVPClick()
	{
		SceneTransitionManager.PushToScene(SceneTransitionManager.Scene.SocialRaidbossScene);
	}

	public void ShowGlowIAmRaidBoss()
	{
		profile = Singleton<UserProfileManager>.instance.UserProfile;

		if(profile.socialRaidboss.iAmRaidboss)
		{
			if( glow != null )glow.SetActive(true);
		}
		else
		{
			if( glow != null )glow.SetActive(false);
		}
	}
}
