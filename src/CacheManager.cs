/*
 * Static fields hold each cached table for the whole process and stay null until filled; nothing
 * here loads, copies or guards them. Readers go straight to the fields: DataModel forwards
 * constants, moreMenuDM and specialDungeonNames, FeatureDataModel.WalkFeatures indexes
 * featureListDM, and the feature managers read the timers and the event point rewards.
 */
using System.Collections.Generic;

/// <summary>
/// The tables DataModelAccess caches at connect time; the one store the game reads them from.
/// </summary>
public static class CacheManager
{
	public static CardXpCurveDataModel cardXpCurveDM;
	public static Dictionary<int, float> affinityRelationshipsDM;
	public static ConstantsDataModel constants;
	public static UserXpLevelDataModel[] UserXpCurveDM;
	public static HintDataModel[] hintsDM;
	/// <summary>
	/// Keyed by currency name; GetKnown and CurrencyProxy use the indexer, so an absent name throws
	/// KeyNotFoundException.
	/// </summary>
	public static Dictionary<string, CurrencyDataModel> CurrenciesDM;
	public static Dictionary<string, string> tutorialKeyValueDM;
	public static List<GachaOfferDataModel> GachaOffersDM;
	public static List<FeatureDataModel> featureListDM;
	public static List<StoreDataModel> StoresDM;
	public static List<GeneralOfferDataModel> GeneralOffersDM;
	public static List<EventInfoFeatureDataModel> eventInfoFeatureListDM;
	public static List<WelcomeOfferDataModel> welcomeOfferListDM;
	public static RaidBossConfigDataModel raidBossConfigDM;
	public static EventPointsConfigDataModel eventPointsConfigDM;
	public static List<EventPointsRewardDataModel> eventPointsRewardDM;
	public static Dictionary<int, EliteCardsTypeDataModel> eliteCardsDM;
	public static MoreMenuDataModel moreMenuDM;
	public static Dictionary<string, TimerDataModel> timersListDM;
	public static Dictionary<string, string> specialDungeonNames;
	public static SpecialDungeonConfigDataModel specialDungeonConfig;
	public static FriendInviteConfigDataModel friendInviteConfig;
}
