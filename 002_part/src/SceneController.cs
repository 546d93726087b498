using UnityEngine;

/// <summary>
/// Base of a scene's controller: air is the SceneDataModel the scene was pushed with.
/// </summary>
public class SceneController : MonoBehaviour
{
	public SceneDataModel air;

	void Awake()
	{
		air = SceneTransitionManager.CurrentSceneDM;
	}

	protected virtual void Start()
	{
	}
}
