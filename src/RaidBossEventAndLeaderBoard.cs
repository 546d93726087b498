/*
 * After OnlineReady, writes the current user's event points and leaderboard rank into labels. It
 * also points both icons at the event currency assets named in EventPointsManager's config. Each
 * of the four references is optional and skipped when unset.
 */
using UnityEngine;

public class RaidBossEventAndLeaderBoard : MonoBehaviour
{
	public UILabel eventPointsLabel;
	public UILabel leaderbordLabel;

	public CurrencyProxy eventPointIcon;
	public CurrencyProxy leaderboardIcon;

	public void Start ()
	{
		Singleton<InitializationManager>.instance.ExecuteOnState (InitializationManager.State.OnlineReady, () => {
			var profile = Singleton<UserProfileManager>.instance.UserProfile;

			if (eventPointsLabel != null) {
				eventPointsLabel.SetLocalizationParameters (profile.EventPoints);
			}
			if (eventPointIcon != null) {
				eventPointIcon.ChangeAsset (EventPointsManager.Config.eventPointCurrencyName);
			}
			if (leaderbordLabel != null) {
				leaderbordLabel.SetLocalizationParameters (profile.EventLeaderboardRank);
			}
			if (leaderboardIcon != null) {
				leaderboardIcon.ChangeAsset (EventPointsManager.Config.eventLeaderboardCurrencyName);
			}
		});
	}
}
