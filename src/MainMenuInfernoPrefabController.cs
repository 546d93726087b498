using UnityEngine;

public class MainMenuInfernoPrefabController : MonoBehaviour
{
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Button callback that pushes the flash event scene without checking event access.
	/// </summary>
	public void OnClicInfernoButton(){
		SceneTransitionManager.PushToScene (SceneTransitionManager.Scene.FlashEventScene);
	}

}
