using UnityEngine;

/// <summary>
/// A gacha offer: once started, its configs (colours...) set themselves up from its state.
/// </summary>
public class GachaOfferController : MonoBehaviour
{
	public bool willUseCoins;
	public int availableSpins;

	void Start()
	{
		foreach (GachaOfferConfig config in GetComponentsInChildren<GachaOfferConfig>(true))
			config.Setup(this);
	}
}
