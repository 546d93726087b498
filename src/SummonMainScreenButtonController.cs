/*
 * Writes the user's total available gacha spins into the label once, at Start. It reads the
 * profile immediately rather than waiting for OnlineReady, and does nothing when no label is set.
 */
using UnityEngine;


public class SummonMainScreenButtonController : MonoBehaviour
{


    public UILabel gashaSpinsLabel;


    void Start()
    {
        UserProfile userProfile = Singleton<UserProfileManager>.instance.UserProfile;


		if (gashaSpinsLabel == null) {
			return;
		}

		gashaSpinsLabel.SetLocalizationParameters(userProfile.TotalGachaAvailableSpins ());



    }

}
