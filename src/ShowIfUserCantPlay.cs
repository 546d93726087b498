/*
 * At OnlineReady, enables this object's UIWidget only when the player can't play the event and
 * disables it otherwise. A UIWidget must be on the same object.
 */
using UnityEngine;

public class ShowIfUserCantPlay : MonoBehaviour
{
    void Start()
    {
        Singleton<InitializationManager>.instance.ExecuteOnState(InitializationManager.State.OnlineReady, () =>
        {
            UIWidget widget = this.GetComponent<UIWidget>();
            if (EventInfoManager.PlayerCanPlayEvent() == false)
            {
                widget.enabled = true;
            }
            else
            {
                widget.enabled = false;
            }
        });
    }
}
