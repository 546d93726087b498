/*
 * Shows at most one of two objects, guild or noGuild, from the user's war state and guild value,
 * and hides both when the guild wars feature is disabled.
 */
using UnityEngine;

public class PlayOptionsGuildHideController : MonoBehaviour {

    public GameObject guild;
    public GameObject noGuild;
    // Use this for initialization
    void Start()
    {
        // Both start hidden, so any war state other than the three checked keeps them hidden.
        guild.SetActive(false);
        noGuild.SetActive(false);
        if (UserProfileManager.instance.UserProfile.eventState.warState == (int)WarPeriod.NONE)
        {
            guild.SetActive(false);
            noGuild.SetActive(false);
        }
        if (UserProfileManager.instance.UserProfile.eventState.warState == (int)WarPeriod.ATTACK)
        {
            noGuild.SetActive(false);
            guild.SetActive(true);
        }
        if (UserProfileManager.instance.UserProfile.eventState.warState == (int)WarPeriod.DEFENSE)
        {
            // A guild value of zero or below shows noGuild instead of guild.
            if (UserProfileManager.instance.UserProfile.eventState.myGuild <= 0)
            {
                noGuild.SetActive(true);
                guild.SetActive(false);
            }
            else
            {
                noGuild.SetActive(false);
                guild.SetActive(true);
            }
        }
        // Checked last, so a disabled feature overrides whatever the war state chose.
        if (!FeatureDataModel.IsFeatureEnabledInDB(Features.guildWars))
        {
            guild.SetActive(false);
            noGuild.SetActive(false);
        }
    }
	
}
