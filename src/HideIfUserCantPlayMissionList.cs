/*
 * Waits until initialization reaches OnlineReady. If the player can't see the event, it then hides
 * this object's subtree. Widgets and colliders are disabled, and objects holding particle systems
 * or animations are deactivated along with their children. Nothing here turns them back on.
 */
using UnityEngine;

public class HideIfUserCantPlayMissionList: MonoBehaviour
{

	void Start ()
	{
		Singleton<InitializationManager>.instance.ExecuteOnState (InitializationManager.State.OnlineReady, () => {
			if (EventInfoManager.PlayerCanSeeTheEvent () == false) {
				// Called without includeInactive, so components on objects that are already
				// inactive are not collected.
				UIWidget[] widgets = GetComponentsInChildren<UIWidget> ();
				Collider[] colliders = GetComponentsInChildren<Collider> ();
				ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem> ();
				Animation[] animations = GetComponentsInChildren<Animation> ();
				foreach (UIWidget w in widgets) {
					w.enabled = false;
				}
				foreach (Collider c in colliders) {
					c.enabled = false;
				}
				foreach (ParticleSystem p in particles) {
					p.gameObject.SetActive (false);
					p.gameObject.SetChildrenActiveRecursively (false);
				}
				foreach (Animation a in animations) {
					a.gameObject.SetActive (false);
					a.gameObject.SetChildrenActiveRecursively (false);
				}
			}
		});
	}
}
