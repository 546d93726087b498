using UnityEngine;

/// <summary>
/// The game's own helpers on engine types.
/// </summary>
public static class GameExtensions
{
	public static void SetChildrenActiveRecursively(this GameObject go, bool state)
	{
		for (int i = 0; i < go.transform.childCount; i++)
		{
			GameObject child = go.transform.GetChild(i).gameObject;
			child.SetActive(state);
			child.SetChildrenActiveRecursively(state);
		}
	}

	/// <summary>
	/// The child keeps its local position, rotation and scale under its new parent.
	/// </summary>
	public static void MakeChild(this Transform parent, Transform child)
	{
		Vector3 position = child.localPosition, scale = child.localScale;
		Quaternion rotation = child.localRotation;
		child.parent = parent;
		child.localPosition = position;
		child.localRotation = rotation;
		child.localScale = scale;
	}

	public static void AddLocalPosition(this Transform t, Vector3 delta)
	{
		t.localPosition = t.localPosition + delta;
	}

	public static void SetEmission(this ParticleSystem ps, bool on)
	{
		ps.enableEmission = on;
	}

	public static bool OnScreen(this Camera cam)
	{
		return cam.enabled && cam.gameObject.activeInHierarchy;
	}
}
