using UnityEngine;

/// <summary>
/// The ally selector screen: the player's allies in its list once online, the ally count in its top
/// bar and the ally chosen (null for none).
/// </summary>
public class AllySelectorController : MonoBehaviour
{
	public AllySelectorList allyList;
	public UILabel allyCountLabel;
	public UILabel selectedAllyLabel;
	public FriendRecord selectedAlly;

	void Start()
	{
		InitializationManager.instance.ExecuteOnState(InitializationManager.State.OnlineReady, delegate
		{
			allyList.SetAllies(UserProfileManager.instance.UserAllies);
			allyList.ReloadData();
			RefreshTopbar();
		});
	}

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
