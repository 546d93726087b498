/*
 * Shows the raid boss count as a badge that fades in when bosses exist and fades out when there
 * are none. After OnlineReady it finds its label and sprite and draws once. Only if the player can
 * play the event does it subscribe to RaidBossManager list updates and request periodic refreshes;
 * OnDestroy cancels both.
 */
using UnityEngine;

public class RaidBossCounterController : MonoBehaviour
{
    UILabel counterLabel;
    UISprite background;
    int amount = 0;

    int raidBossRequestId = -1;

    void Start()
    {
        Singleton<InitializationManager>.instance.ExecuteOnState(InitializationManager.State.OnlineReady, () =>
        {
            counterLabel = GetComponentInChildren<UILabel>();
            background = GetComponentInChildren<UISprite>();

            // Starts almost invisible. Because amount also starts at 0, an empty first list
            // returns early and the badge stays hidden.
            counterLabel.alpha = 0.001f;
            background.alpha = 0.001f;

            UpdateRaidBossAmount();
            if (EventInfoManager.PlayerCanPlayEvent() == false)
            {
                return;
            }
            Singleton<RaidBossManager>.instance.OnListUpdated += UpdateRaidBossAmount;
            raidBossRequestId = Singleton<RaidBossManager>.instance.RequestRefreshes(Singleton<RaidBossManager>.instance.defaultBossesRefreshInterval);
        });
    }

    void OnDestroy()
    {
        // Also runs when Start never registered; raidBossRequestId is then still -1.
        Singleton<RaidBossManager>.instance.CancelRequest(raidBossRequestId);
        Singleton<RaidBossManager>.instance.OnListUpdated -= UpdateRaidBossAmount;
    }

    void UpdateRaidBossAmount()
    {
        // This local shadows the field. The comparison below skips all work when the count has not
        // changed.
        int amount = 0;
        if (Singleton<RaidBossManager>.instance.raidBosses != null) {
            amount = Singleton<RaidBossManager>.instance.raidBosses.Count;
        }
        if (this.amount == amount) {
            return;
        }
        this.amount = amount;
        counterLabel.SetLocalizationParameters(amount);

        float desiredAlpha;
        if (amount > 0) {
            desiredAlpha = 1f;
        } else {
            desiredAlpha = 0f;
        }
        var seq = new Holoville.HOTween.Sequence();
        // Label and background fade together over 0.4 s to fully shown or fully hidden.
        seq.Insert(0f, Holoville.HOTween.HOTween.To(counterLabel, 0.4f, new Holoville.HOTween.TweenParms().Prop("alpha", desiredAlpha)));
        seq.Insert(0f, Holoville.HOTween.HOTween.To(background, 0.4f, new Holoville.HOTween.TweenParms().Prop("alpha", desiredAlpha)));
        seq.Play();
    }
}
