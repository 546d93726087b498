using UnityEngine;

/// <summary>
/// Shows a reward; a currency reward shows that currency's icon.
/// </summary>
public class RewardContainer : MonoBehaviour
{
	public CurrencyProxy currencyIcon;

	public void SetReward(RewardDataModel reward)
	{
		if (reward.type == RewardDataModel.Type.Currency)
			currencyIcon.ChangeAsset(reward.name);
	}
}
