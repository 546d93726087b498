/*
 * Component holding one public string, savedName, on its GameObject.
 */
using UnityEngine;

public class PrefabFont : MonoBehaviour {
	public string savedName;
}
