/*
 * Works as the inverse of the hide counterpart. After OnlineReady the subtree is hidden when the
 * player can see the event and shown when not. Widgets and colliders switch through enabled;
 * objects with particle systems or animations switch through their active state, children
 * included.
 */
using UnityEngine;

public class ShowIfUserCantSeeTheEvent : MonoBehaviour
{
    void Start()
    {
        Singleton<InitializationManager>.instance.ExecuteOnState(InitializationManager.State.OnlineReady, () =>
        {
			Debug.Log ("EventInfoManager.PlayerCanSeeTheEvent(): " + EventInfoManager.PlayerCanSeeTheEvent ());
            if (EventInfoManager.PlayerCanSeeTheEvent ())
            {
				// Event visible: this content is switched off.
				UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
				Collider[] colliders = GetComponentsInChildren<Collider>();
				ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
				Animation[] animations = GetComponentsInChildren<Animation>();
				foreach (UIWidget w in widgets)
				{
					w.enabled = false;
				}
				foreach (Collider c in colliders)
				{
					c.enabled = false;
				}
				foreach (ParticleSystem p in particles)
				{
					p.gameObject.SetActive (false);
					p.gameObject.SetChildrenActiveRecursively (false);
				}
				foreach (Animation a in animations)
				{
					a.gameObject.SetActive (false);
					a.gameObject.SetChildrenActiveRecursively (false);
				}
			} else {
				// Event not visible: content is switched on. Lookups skip inactive objects, so an
				// object that starts inactive stays that way; only children of found objects are
				// reactivated.
				UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
				Collider[] colliders = GetComponentsInChildren<Collider>();
				ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
				Animation[] animations = GetComponentsInChildren<Animation>();
				foreach (UIWidget w in widgets)
				{
					w.enabled = true;
				}
				foreach (Collider c in colliders)
				{
					c.enabled = true;
				}
				foreach (ParticleSystem p in particles)
				{
					p.gameObject.SetActive (true);
					p.gameObject.SetChildrenActiveRecursively (true);
				}
				foreach (Animation a in animations)
				{
					a.gameObject.SetActive (true);
					a.gameObject.SetChildrenActiveRecursively (true);
				}
			}
        });
    }
}
