using System;
using UnityEngine;

/// <summary>
/// One player row (ally, wanderer, inbox request). A click on the row runs clickAction; its accept
/// and reject buttons send OnAcceptButton and OnRejectButton here, which run acceptAction and
/// rejectAction.
/// </summary>
public class SocialListItem : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel rewardLabel;
	public UISprite leaderSprite;
	public RaidBossEventAndLeaderBoardAlly eventPoints;
	public float height = 100f;

	public Action<SocialListItem> clickAction;
	public Action<SocialListItem> acceptAction;
	public Action<SocialListItem> rejectAction;

	private PlayerRecord record;
	private InboxRecord inboxRecord;

	public float GetHeight()
	{
		return height;
	}

	public FriendRecord GetFriendRecord()
	{
		return record as FriendRecord;
	}

	public InboxRecord GetInboxRecord()
	{
		return inboxRecord;
	}

	public void SetInboxRecord(InboxRecord inboxRecord)
	{
		this.inboxRecord = inboxRecord;
		SetPlayer(inboxRecord.friendRecord);
	}

	public void SetAllyForSelection(FriendRecord ally, int reward)
	{
		SetPlayer(ally);
		rewardLabel.SetLocalizationParameters(reward);
	}

	public void SetMeetWanderer(PlayerRecord wanderer, int reward)
	{
		SetPlayer(wanderer);
		rewardLabel.SetLocalizationParameters(reward);
	}

	/// <summary>
	/// The ally's event points and rank show only with showRaidPts.
	/// </summary>
	public void SetAllyForShareEventPoint(PlayerRecord ally, int amount, bool showRaidPts)
	{
		SetPlayer(ally);
		rewardLabel.SetLocalizationParameters(amount);
		eventPoints.gameObject.SetActive(showRaidPts);
		if (showRaidPts)
			eventPoints.SetPlayerRecord(ally);
	}

	/// <summary>
	/// An ally already taken or inactive gave nothing.
	/// </summary>
	public void SetMissionResultAlly(PlayerRecord ally, int amount, bool wasAlreadyTaken, bool wasActive)
	{
		SetPlayer(ally);
		rewardLabel.SetLocalizationParameters(wasAlreadyTaken || !wasActive ? 0 : amount);
	}

	private void SetPlayer(PlayerRecord player)
	{
		record = player;
		nameLabel.text = player.nickname;
		if (player.leaderCard != null)
			leaderSprite.spriteName = player.leaderCard.cardDM.assetName;
	}

	void OnClick()
	{
		if (clickAction != null)
			clickAction(this);
	}

	void OnAcceptButton()
	{
		acceptAction(this);
	}

	void OnRejectButton()
	{
		rejectAction(this);
	}
}
