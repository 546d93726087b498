/*
 * Fills the same points-and-rank display from another player's PlayerRecord, called directly
 * rather than on OnlineReady. All four references must be set, as none is null-checked.
 */
using UnityEngine;

public class RaidBossEventAndLeaderBoardAlly : MonoBehaviour
{
	public UILabel eventPointsLabel;
	public UILabel leaderbordLabel;

	public CurrencyProxy eventPointIcon;
	public CurrencyProxy leaderboardIcon;

	public void SetPlayerRecord (PlayerRecord playerRecord)
	{
		eventPointsLabel.SetLocalizationParameters (playerRecord.EventPoints);
		eventPointIcon.ChangeAsset (EventPointsManager.Config.eventPointCurrencyName);
		leaderbordLabel.SetLocalizationParameters (playerRecord.EventLeaderboardRank);
		leaderboardIcon.ChangeAsset (EventPointsManager.Config.eventLeaderboardCurrencyName);
	}
}
