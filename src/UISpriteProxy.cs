using System;
using UnityEngine;

/// <summary>
/// Shows a sprite of an atlas (from a bundle) on this object's sprite, then calls onDone.
/// </summary>
public class UISpriteProxy : MonoBehaviour
{
	public void ChangeAsset(string sprite, string atlasPrefab, int bundleId, Action onDone)
	{
		GetComponentInChildren<UISprite>().spriteName = sprite;
		if (onDone != null)
			onDone();
	}
}
