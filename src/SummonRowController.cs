/*
 * Shows one summon-points result row; Set fills its labels and currency icon and stores the
 * callback OnSummonButton invokes when one is set.
 */
using UnityEngine;

public class SummonRowController : MonoBehaviour
{
	public UILabel summonGainPtLabel;
	public UILabel summonTypeLabel;
	public UISpriteProxy currencySprite;
	public System.Action summonAction;

	public int GetHeight()
	{
		// Fixed row height MissionResultList uses to stack rows and push later sections down.
		return 63;
	}

	public void Set( CurrencyDataModel currency, int gainPts, System.Action summonActionCallback )
	{
		summonGainPtLabel.SetLocalizationParameters( gainPts.ToString() );
		summonTypeLabel.SetLocalizationParameters( currency.displayName );
		summonAction = summonActionCallback;
		currencySprite.ChangeAsset( currency.assetName, "CurrencyAtlas.prefab", 10000, null );
	}

	void OnSummonButton()
	{
		if( summonAction != null )
		{
			summonAction();
		}
	}
}
