/*
 * A two-line button whose text and destination depend on whether raid bosses are available. At
 * OnlineReady it keeps the labels' current text as the no-boss text and applies the current count.
 * It then subscribes to list updates and requests refreshes; OnDestroy cancels these. A press
 * opens the mission list with zero bosses and the raid boss list otherwise.
 */
using UnityEngine;

public class RaidBossInfoButtonController : MonoBehaviour
{
	public UILabel upperButtonLabel;
	public UILabel lowerButtonLabel;

    /// <summary>
    /// Shown while at least one boss exists; the empty default blanks the label.
    /// </summary>
    public string upperAvailableBossText = string.Empty;
    private string upperNoBossText;

    public string lowerAvailableBossText = string.Empty;
    private string lowerNoBossText;

    /// <summary>
    /// Count last applied. It starts at 0, so a first update that finds no bosses leaves the
    /// authored text untouched.
    /// </summary>
    int amount = 0;

    int raidBossRequestId = -1;

    void Start()
    {
        Singleton<InitializationManager>.instance.ExecuteOnState(InitializationManager.State.OnlineReady, () =>
        {
            if (this.upperButtonLabel != null)
            {
                // Captured before any update, so the original text returns when the count drops
                // back to zero.
                this.upperNoBossText = this.upperButtonLabel.text;
            }
            if (this.lowerButtonLabel != null)
            {
                this.lowerNoBossText = this.lowerButtonLabel.text;
            }

            UpdateRaidBossAmount();
            Singleton<RaidBossManager>.instance.OnListUpdated += UpdateRaidBossAmount;
            raidBossRequestId = Singleton<RaidBossManager>.instance.RequestRefreshes(Singleton<RaidBossManager>.instance.defaultBossesRefreshInterval);
        });
    }

    void OnDestroy()
    {
        Singleton<RaidBossManager>.instance.CancelRequest(raidBossRequestId);
        Singleton<RaidBossManager>.instance.OnListUpdated -= UpdateRaidBossAmount;
    }

    void UpdateRaidBossAmount() {
        int amount = 0;
        if (Singleton<RaidBossManager>.instance.raidBosses != null) {
            amount = Singleton<RaidBossManager>.instance.raidBosses.Count;
        }
        // An unchanged count leaves the labels as they are.
        if (this.amount == amount) { 
			return;
		}
        this.amount = amount;
		string lowerButtonText;
		string upperButtonText;
        if (amount == 0)
        {
			lowerButtonText = this.lowerNoBossText;
			upperButtonText = this.upperNoBossText;
        }
        else
        {

				lowerButtonText = this.lowerAvailableBossText;
				upperButtonText = this.upperAvailableBossText;

        }
		if (upperButtonLabel != null) {
			this.upperButtonLabel.text = upperButtonText;
		}
		if (lowerButtonLabel != null) {
			this.lowerButtonLabel.text = lowerButtonText;
		}
    }

    /// <summary>
    /// Chooses the destination from the last applied count, not from a fresh read of
    /// RaidBossManager.
    /// </summary>
    void OnRaidBossButton()
    {
        if (amount == 0)
        {
            SceneTransitionManager.PushToScene(SceneTransitionManager.Scene.MissionListScene, new MissionListController.Model());
        }
        else
        {
            SceneTransitionManager.PushToScene(SceneTransitionManager.Scene.RaidBossListScene);
        }
    }

}
