/*
 * Component holding one public string, savedName, on its GameObject.
 */
using UnityEngine;

public class PrefabSound : MonoBehaviour {
	public string savedName;
}
