using UnityEngine;

/// <summary>
/// Base of a scene's controller: sceneDM is the SceneDataModel the scene was pushed with.
/// </summary>
public class SceneController : MonoBehaviour
{
	public SceneDataModel sceneDM;

	void Awake()
	{
		sceneDM = SceneTransitionManager.CurrentSceneDM;
	}

	protected virtual void Start()
	{
	}
}
