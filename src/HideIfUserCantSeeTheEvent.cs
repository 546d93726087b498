/*
 * After OnlineReady, sets the visibility of this subtree from PlayerCanSeeTheEvent: hidden when
 * false, shown when true. Widgets and colliders are switched through enabled. Objects carrying
 * particle systems or animations are switched through their active state, children included.
 */
using UnityEngine;

public class HideIfUserCantSeeTheEvent : MonoBehaviour
{

    void Start()
    {
        Singleton<InitializationManager>.instance.ExecuteOnState(InitializationManager.State.OnlineReady, () =>
        {
			Debug.Log ("EventInfoManager.PlayerCanSeeTheEvent(): " + EventInfoManager.PlayerCanSeeTheEvent ());
            // Hide branch: everything found is switched off.
            if (EventInfoManager.PlayerCanSeeTheEvent() == false)
            {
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
				// Show branch. The lookups skip inactive objects, so an object that is inactive
				// itself is not found here. Only children of found objects get reactivated through
				// the recursive call.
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
