using UnityEngine;

/// <summary>
/// Shows an asset (from a bundle) on this object's sprite.
/// </summary>
public class SpriteProxy : MonoBehaviour
{
	public void ChangeAsset(string assetName, int bundleId)
	{
		GetComponentInChildren<UISprite>().spriteName = assetName;
	}
}
