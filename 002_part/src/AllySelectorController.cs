using UnityEngine;

/// <summary>
/// The ally selector screen: the ally count in its top bar and the ally chosen (null for none).
/// </summary>
public class AllySelectorController : MonoBehaviour
{
	public UILabel allyCountLabel;
	public UILabel selectedAllyLabel;
	public FriendRecord selectedAlly;

	public void RefreshTopbar()
	{
		UserProfileManager manager = Singleton<UserProfileManager>.instance;
		allyCountLabel.SetLocalizationParameters(manager.UserAllies.Count, manager.UserProfile.stats.xpLevelDM.maxFriends);
	}

	public void AllySelected(FriendRecord ally)
	{
		selectedAlly = ally;
		selectedAllyLabel.text = ally != null ? ally.nickname : string.Empty;
	}
}
