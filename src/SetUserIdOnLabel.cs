/*
 * On start, shows the current user profile's id as text on the first child UILabel, if one exists.
 */
using UnityEngine;

public class SetUserIdOnLabel : MonoBehaviour {

	// Use this for initialization
    void Start()
    {
        if(transform.GetComponentInChildren<UILabel>() != null)
            transform.GetComponentInChildren<UILabel>().text = 
                Singleton<UserProfileManager>.instance.UserProfile.id.ToString();
    }

}
