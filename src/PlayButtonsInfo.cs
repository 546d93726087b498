/*
 * Holds the name of a prefab to load.
 */
using UnityEngine;

public class PlayButtonsInfo : MonoBehaviour
{
    public string prefabNameToLoad;
}
