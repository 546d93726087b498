using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds the profile and allies the server last sent. Updated is raised on each new profile.
/// </summary>
public class UserProfileManager : Singleton<UserProfileManager>
{
	public List<FriendRecord> UserAllies = new List<FriendRecord>();
	public bool isPopupShowed;
	public event Action<UserProfile> Updated;

	public UserProfile UserProfile { get; private set; }

	public bool IsInvitee(long playerId)
	{
		return UserProfile.invitees.Contains(playerId);
	}

	/// <summary>
	/// The sort and the current deck are chosen on this device, so they carry over to the new profile.
	/// </summary>
	public void SetUserProfile(UserProfile profile)
	{
		if (UserProfile != null)
		{
			profile.sortDeck = UserProfile.sortDeck;
			profile.currentDeckIndex = UserProfile.currentDeckIndex;
		}
		UserProfile = profile;
		if (Updated != null)
			Updated(profile);
	}

	public IEnumerator WaitForUserProfile()
	{
		while (UserProfile == null)
			yield return null;
	}
}
