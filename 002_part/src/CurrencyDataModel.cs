/// <summary>
/// A currency as the UI shows it. The cached CURRENCIES rows (CurrencyDataModel2) are these.
/// </summary>
public class CurrencyDataModel
{
	/// <summary>
	/// Each name is the currency's name in the CURRENCIES table.
	/// </summary>
	public enum KnownType { friend, energy }

	public string displayName;
	public string assetName;
	public int rechargeRate;
	public int max;

	public static CurrencyDataModel GetKnown(KnownType type)
	{
		return CacheManager.CurrenciesDM[type.ToString()];
	}
}
