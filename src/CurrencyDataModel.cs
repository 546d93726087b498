/// <summary>
/// A currency of the CURRENCIES table, as cached and as the UI shows it.
/// </summary>
public class CurrencyDataModel
{
	/// <summary>
	/// Each name is the currency's name in the CURRENCIES table.
	/// </summary>
	public enum KnownType { friend, energy, energyPotion }

	public string name;
	public string displayName;
	public string assetName;
	public int rechargeRate;
	public int max;

	public static CurrencyDataModel GetKnown(KnownType type)
	{
		return CacheManager.CurrenciesDM[type.ToString()];
	}
}
