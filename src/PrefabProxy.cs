using System.Collections;
using UnityEngine;

/// <summary>
/// Stands in for a prefab held in an asset bundle: loads it by name (or uses debugPrefab when given)
/// and puts an instance under this object in place of the previous one.
/// </summary>
public class PrefabProxy : MonoBehaviour
{
	public GameObject Prefab { get; private set; }

	public IEnumerator ChangeAssetCoroutine(string prefabName, int bundleId, Transform debugPrefab)
	{
		if (Prefab != null)
			Destroy(Prefab);
		Object asset = debugPrefab != null ? debugPrefab.gameObject : Resources.Load(prefabName);
		Prefab = (GameObject)Instantiate(asset);
		transform.MakeChild(Prefab.transform);
		yield break;
	}
}
