/*
 * Tags GameObjects with string keys and finds them by searching a hierarchy rooted at a given
 * object, root included. Each lookup collects the ReferenceKey components below the root and
 * compares keys with string equality, returning the first match, every match, or the T components
 * on matching objects.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("ReferenceKey")]
public class ReferenceKey : MonoBehaviour {
	public string key;
}

public static class ReferenceKeyUtils
{
	// GameObject
	public static GameObject GameObjectForKey(this GameObject g, string wanted) {
		if(g == null) {
			return null;
		}
		
		// GetComponentsInChildren skips inactive objects by default, so disabled keyed children
		// are not found.
		ReferenceKey[] children = g.GetComponentsInChildren<ReferenceKey>();
			
		foreach(ReferenceKey rk in children) {
			if(rk.key == wanted) {
				return rk.gameObject;
			}
		}
		
		return null;
	}
	
	public static T ComponentForKey<T>(this GameObject g, string wanted) where T : Component {
		GameObject k = g.GameObjectForKey(wanted);

		// A null root or no match yields null.
		if(k != null)
			return k.GetComponent<T>();
		
		return null as T;
	}
	
	public static List<GameObject> GameObjectsForKey(this GameObject g, string wanted) {
		List< GameObject > all = new List< GameObject >();
		
		if(g == null) {
			return all;
		}
		
		ReferenceKey[] children = g.GetComponentsInChildren<ReferenceKey>();
			
		foreach(ReferenceKey rk in children) {
			if(rk.key == wanted) {
				all.Add(rk.gameObject);
			}
		}
		
		return all;
	}
	
	public static List< T > ComponentsForKey<T>(this GameObject g, string wanted) where T : Component {
		List< T > all = new List< T >();
		
		if(g == null) {
			return all;
		}
		
		ReferenceKey[] children = g.GetComponentsInChildren<ReferenceKey>();
			
		foreach(ReferenceKey rk in children) {
			if(rk.key == wanted) {
				// A matching object may carry several T components, so the list can outgrow the
				// match count.
				all.AddRange(rk.GetComponents<T>());
			}
		}
		
		return all;		
	}
	
	public static bool HasReferenceKey(this GameObject g, string key) {
		// Only the object itself is checked, not its children.
		ReferenceKey[] keys = g.GetComponents<ReferenceKey>();
		
		foreach(ReferenceKey k in keys) {
			if(k.key == key) {
				return true;
			}
		}
		
		return false;
	}	
}
