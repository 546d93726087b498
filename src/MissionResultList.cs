/*
 * Lays out a mission result screen as a vertical stack inside a scrollable list: XP progress,
 * optional event points, summon-point rows, an ally row and dropped cards. Each section added
 * pushes the sections below it down by its height through AddLocalPosition, so the order of calls
 * decides the layout. AdjustFinalPosition reads where the dropped cards ended up and so belongs
 * after every other setter, shifting root and camera by the same amount. Card instances created by
 * the base list are parented under droppedCardsParent so they move with it.
 */
using UnityEngine;

public class MissionResultList : ScrollableList
{
	public UILabel rankLabel;
	public UILabel xpGainNextLabel;
	public UIFilledSprite xpProgressBar;
	public Transform summonRowsParent;
	public GameObject summonRowPrefab;
	public SummonRowController mainSummonRow;
	public int allyRowHeight;
	public Transform droppedCardsParent;
	public Transform allyParent;
	public Transform root;
	public SocialListItem allyRowPrefab;
	public UILabel allyNotTakenLabel;
	public UILabel allyAlreadyTakenInactiveLabel;
	public GameObject allyAlreadyTakenInactiveParent;
	public UILabel allySharedEventPointsLabel;
	public Transform eventPointsRowParent;
	public int eventPointsRowHeight;
	public RewardContainer eventPtsRewardContainer;
	public UILabel missionBonusPtsLabel;
	public UILabel captureBonusPtsLabel;
	public UILabel totalBonusPtsLabel;

	/// <summary>
	/// Running y offset for the next summon row; 0 means no row is shown yet, so the first call
	/// uses mainSummonRow. With 63-high rows it goes 0, -63, -126.
	/// </summary>
	int lastSummonRowYPos = 0;

	public void SetXpGain(int xpGain)
	{
		UserStats stats = Singleton<UserProfileManager>.instance.UserProfile.stats;

		rankLabel.SetLocalizationParameters(stats.xpLevelDM.rank);

		xpProgressBar.fillAmount = stats.rankProgress;

		// Clamped at zero for display: if the next rank needs 1000 XP and the user has 1200, the
		// -200 shows as 0.
		int xpToNextRank = UserXpLevelDataModel.CalcXp(stats.xpLevelDM.rank + 1) - stats.xp;
		xpGainNextLabel.SetLocalizationParameters(xpGain, xpToNextRank > 0 ? xpToNextRank : 0);
	}

	public void AddSummonPtGain( CurrencyDataModel currency, int summonGain, System.Action buttonAction )
	{
		if( lastSummonRowYPos == 0 )
		{
			mainSummonRow.gameObject.SetActive( true ); //show the first row
			mainSummonRow.gameObject.SetChildrenActiveRecursively( true );
			ConfigureSummonRow( mainSummonRow, currency, summonGain, buttonAction );
			lastSummonRowYPos = -mainSummonRow.GetHeight();
		}
		else
		{
			// Later rows are clones placed at the main row container's position plus the running
			// offset, so the second row sits 63 below the first.
			SummonRowController instance = Object.Instantiate(summonRowPrefab).GetComponent<SummonRowController>();
			mainSummonRow.transform.parent.parent.MakeChild( instance.transform ); // this will make the prefab(parent) a child and with the correct scale without the need to call fixScale
			Vector3 tfPos = mainSummonRow.transform.parent.localPosition;
			tfPos.y += lastSummonRowYPos;
			instance.transform.localPosition = tfPos;
			// Every drag handler in the clone is hooked to this list's draggable camera so the new
			// row scrolls with the rest.
			foreach(UIDragCamera drag in instance.GetComponentsInChildren<UIDragCamera>()){
				drag.draggableCamera = GetComponent<UIDraggableCamera>();
			}
			lastSummonRowYPos -= mainSummonRow.GetHeight();
			ConfigureSummonRow( instance, currency, summonGain, buttonAction );
		}
	}

	void ConfigureSummonRow( SummonRowController summonRow, CurrencyDataModel currency, int summonGain, System.Action buttonAction )
	{
		summonRow.Set( currency, summonGain, buttonAction );
		// Each configured row pushes the ally and dropped-card sections down by one row height.
		Vector3 offset = new Vector3( 0, -summonRow.GetHeight(), 0 );
		allyParent.AddLocalPosition( offset );
		droppedCardsParent.AddLocalPosition( offset );
	}

	public void SetAlly( PlayerRecord ally, int amount, bool wasAlreadyTaken, bool wasActive, bool shareEventPoints )
	{
		allyParent.gameObject.SetActive(true);
		allyParent.gameObject.SetChildrenActiveRecursively(true);

		SocialListItem row = Instantiate(allyRowPrefab);
		row.GetComponent<UIDragCamera>().draggableCamera = GetComponent<UIDraggableCamera>();
		allyParent.MakeChild( row.transform );

		// Shared event points hide both the not-taken and the taken/inactive messages; raid points
		// show only when guildWars is enabled and the war state is at least InProgress.
		if( shareEventPoints )
		{
			allyNotTakenLabel.enabled = false;
			allyAlreadyTakenInactiveParent.SetActive(false);
			allyAlreadyTakenInactiveParent.SetChildrenActiveRecursively(false);

			bool showRaidPts = false;
			if( FeatureDataModel.IsFeatureEnabledInDB( Features.guildWars ) && Singleton<UserProfileManager>.instance.UserProfile.eventState.warState >= EventState.WarState.InProgress )
			{
				showRaidPts = true;
			}
			row.SetAllyForShareEventPoint( ally, amount, showRaidPts );
		}
		else
		{
			// An ally already taken or inactive keeps the taken/inactive message, worded with the
			// friend currency name; otherwise the not-taken message shows the amount.
			if( wasAlreadyTaken || !wasActive )
			{
				allyAlreadyTakenInactiveLabel.SetLocalizationParameters( CurrencyDataModel.GetKnown(CurrencyDataModel.KnownType.friend).displayName );
				allyNotTakenLabel.enabled = false;
				allySharedEventPointsLabel.enabled = false;
			}
			else
			{
				allyAlreadyTakenInactiveParent.SetActive(false);
				allyAlreadyTakenInactiveParent.SetChildrenActiveRecursively(false);
				allySharedEventPointsLabel.enabled = false;
				allyNotTakenLabel.SetLocalizationParameters( amount, CurrencyDataModel.GetKnown(CurrencyDataModel.KnownType.friend).displayName );
			}

			row.SetMissionResultAlly( ally, amount, wasAlreadyTaken, wasActive );
		}

		// The row is centred in a slot allyRowHeight tall, e.g. slot 100 and row height 80 put it
		// at y 60; dropped cards then move down by the slot height.
		row.transform.localPosition = new Vector3( 0, allyRowHeight - row.GetHeight() / 2f, 0 );
		droppedCardsParent.AddLocalPosition( new Vector3( 0, -allyRowHeight, 0 ) );
	}

	public void SetSDEventPoints( int missionBonus, int captureBonus, int userEventPointsBeforeMission )
	{
		eventPointsRowParent.gameObject.SetActive(true);
		eventPointsRowParent.gameObject.SetChildrenActiveRecursively(true);
		eventPtsRewardContainer.SetReward(new RewardDataModel(){ type = RewardDataModel.Type.Currency, name = EventPointsManager.Config.eventPointCurrencyName} );
		missionBonusPtsLabel.SetLocalizationParameters(missionBonus);
		captureBonusPtsLabel.SetLocalizationParameters(captureBonus);
		// Total is the points before the mission plus both bonuses, e.g. 100 + 20 + 5 = 125.
		totalBonusPtsLabel.SetLocalizationParameters(userEventPointsBeforeMission + missionBonus + captureBonus);
		// Event points sit above summon rows, ally and dropped cards, so all three move down by
		// the row height.
		var offset = new Vector3(0, -eventPointsRowHeight, 0);
		summonRowsParent.AddLocalPosition(offset);
		allyParent.AddLocalPosition(offset);
		droppedCardsParent.AddLocalPosition(offset);
	}

	public void AdjustFinalPosition()
	{
		// topOffset is the negated final y of droppedCardsParent, e.g. -189 after three summon
		// rows becomes 189 if it began at 0.
		topOffset = -droppedCardsParent.transform.localPosition.y;
		
		root.AddLocalPosition( new Vector3(0, topOffset, 0) ); //position everything lower so the center image is more in the center.
		transform.GetComponent<Camera>().transform.AddLocalPosition( new Vector3(0, topOffset, 0) ); //position the camera higher so the center image stays in the same point.
	}

	protected override Transform AddInstance(int i)
	{
		// Cards from the base list are reparented under droppedCardsParent so the offsets applied
		// to it apply to them too.
		Transform t = base.AddInstance(i);
		droppedCardsParent.MakeChild(t);
		return t;
	}
}
