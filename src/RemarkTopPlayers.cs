/*
 * Shows a border decoration only to top-ten players. Start hides it at once, then at OnlineReady
 * checks the current user's id against the profile's topTen list. hideBorderForNotTopPlayers can
 * be called again with any id, but the list always comes from the current user's profile.
 */
using UnityEngine;

public class RemarkTopPlayers : MonoBehaviour
{
	public GameObject border;

	private void Start(){
		hideBorder ();

		Singleton<InitializationManager> .instance.ExecuteOnState (InitializationManager.State.OnlineReady, () => {
			var profile = Singleton<UserProfileManager>.instance.UserProfile;
			hideBorderForNotTopPlayers(profile.id);
		});
	}

	public void hideBorderForNotTopPlayers (long mobageId)
	{

		var profile = Singleton<UserProfileManager>.instance.UserProfile;
		// Shows the border only when mobageId appears in topTen.
		if (profile.topTen.Exists ((item) => item == mobageId) == false) {
			hideBorder ();
		} else {
			showBorder ();
		}
	}

	private void hideBorder(){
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
			// Emission is turned off, the system is stopped and existing particles are cleared, so
			// nothing lingers on screen.
			p.SetEmission (false);
			p.Stop ();
			p.Clear ();
		}
		foreach (Animation a in animations) {
			a.gameObject.SetActive (false);
			a.gameObject.SetChildrenActiveRecursively (false);
		}
	}

	private void showBorder(){
		// includeInactive is true, so objects that hideBorder deactivated are found and switched
		// back on.
		UIWidget[] widgets = GetComponentsInChildren<UIWidget> (true);
		Collider[] colliders = GetComponentsInChildren<Collider> (true);
		ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem> (true);
		Animation[] animations = GetComponentsInChildren<Animation> (true);
		foreach (UIWidget w in widgets) {
			w.enabled = true;
		}
		foreach (Collider c in colliders) {
			c.enabled = true;
		}
		foreach (ParticleSystem p in particles) {
			p.SetEmission (true);
			p.Play ();
		}
		foreach (Animation a in animations) {
			a.gameObject.SetActive (true);
			a.gameObject.SetChildrenActiveRecursively (true);
		}
	}
}
