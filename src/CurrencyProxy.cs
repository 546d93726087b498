using UnityEngine;

/// <summary>
/// Shows a currency's icon on this object's sprite.
/// </summary>
public class CurrencyProxy : MonoBehaviour
{
	public void ChangeAsset(string currencyName)
	{
		GetComponentInChildren<UISprite>().spriteName = CacheManager.CurrenciesDM[currencyName].assetName;
	}
}
