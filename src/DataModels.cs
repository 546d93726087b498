/*
 * Row classes with public fields and no behaviour besides ColorForAffinity; other files create,
 * fill and read them directly. Enum member names matter: FeatureDataModel.WalkFeatures parses
 * FEATURES ids into Features by name and skips any id that matches none, and WarPeriod values are
 * kept as plain ints in EventState. Some rows hold both a key and the row it points to, such as
 * regionId and regionDM or currencyName and currencyDM.
 */
using System.Collections.Generic;

// Plain rows of the game database, filled by DataModelAccess.

public enum Affinity { Neutral, Water, Earth, Fire, Death }

/// <summary>
/// Feature ids of the FEATURES table.
/// </summary>
public enum Features { generalOffer, moreMenu, specialDungeons, friendInvite, guildWars, socialRaidboss, eventInfo, welcomeOffer, raidBoss, eventPoints, eliteCards }

/// <summary>
/// Member order fixes the values NONE 0, ATTACK 1, DEFENSE 2; EventState.WarState.InProgress is
/// (int)ATTACK, so reordering changes what counts as a war in progress.
/// </summary>
public enum WarPeriod { NONE, ATTACK, DEFENSE }

public class ConnectDataModel
{
	public string hash;
	public int version;
	public string assetUrl;
}

public class CardXpCurveDataModel
{
	public int[] curve;
}

/// <summary>
/// There is no Equals override, so cards compare by reference; CardSliceListItem marks the previous
/// card only when both rows share the same CardDataModel object.
/// </summary>
public class CardDataModel
{
	/// <summary>
	/// id keys DataModel.cardDMsById; a later row with the same id replaces the earlier one.
	/// </summary>
	public int id, rarity, evolutionStage, evolutionSeed, evolutionBranchOne, seriesId, maxLevel;
	public int baseAttack, baseHealth, maxAttack, maxHealth, bundleId, bundlePriority;
	public string name, rarityString, assetName, affinityString;
	public float focusX, focusY, focusSize, portraitX;
	public CardXpCurveDataModel xpCurveDM;
	public Affinity affinity;

	public static UnityEngine.Color ColorForAffinity(Affinity affinity)
	{
		// Neutral and any value outside the four named affinities fall to white; every colour has
		// alpha 1, e.g. Fire gives red 1, green 0.4, blue 0.2.
		switch (affinity)
		{
		case Affinity.Water: return new UnityEngine.Color(0.3f, 0.6f, 1f, 1f);
		case Affinity.Earth: return new UnityEngine.Color(0.4f, 0.8f, 0.3f, 1f);
		case Affinity.Fire: return new UnityEngine.Color(1f, 0.4f, 0.2f, 1f);
		case Affinity.Death: return new UnityEngine.Color(0.6f, 0.3f, 0.8f, 1f);
		default: return UnityEngine.Color.white;
		}
	}
}

public class CardAssetDataModel
{
	public string assetName;
	public int bundleId, bundlePriority;
	public float focusX, focusY, focusSize, portraitX;
	public Affinity affinity;
}

public class AssetBundleDataModel
{
	public int id, priority;
	public string iPhoneHash, androidHash;
}

public class MissionDataModel
{
	public int id, energyCost, bossFlag, regionId;
	public string name;
	public RegionDataModel regionDM;
}

public class RegionDataModel
{
	public int id, worldId;
	public string name, description, environmentId;
	public Affinity affinity;
	public WorldDataModel worldDM;
}

public class WorldDataModel
{
	public int id;
	public string name, environmentId;
}

public class EventInfoFeatureDataModel
{
	public string screen, prefabName;
	public int bundleId;
}

public class WelcomeOfferDataModel
{
	public string id, prefabName;
	public int bundleId, priority, showMaxTimes, showFrequencyMinutes;
}

public class MoreMenuDataModel
{
	public string prefabName;
	public int bundleId;
}

public class TimerDataModel
{
	public string name;
	/// <summary>
	/// EventInfoManager lets the event be played only while this is greater than
	/// TimeUtility.UnixTs, so both must be in the same unit; at equality the timer counts as ended.
	/// </summary>
	public long endDateTimeStamp;
}

public class ConstantsDataModel
{
	public static ConstantsDataModel instance;

	public int energyRechargeRate, maxOwnedCards, allyEncounterRewardFriendCurrency, strangerEncounterRewardFriendCurrency;
	public int maxUserCardsPossible, ratingPromptMissionId, friendMissionRewardRefreshHours, maxLoadedAssetBundles;
	public float minigameCriticalFactor, minigameMissFactor, strangerEncounterRate, strangerNoAllyEncounterRate, allyEncounterRate;
	public float inboxRefreshInterval, alliesRefreshInterval, throwInchesThreshold, throwTabletSpeedThreshold;
	public float throwTabletDistanceThreshold, throwPhoneSpeedThreshold, throwPhoneDistanceThreshold, maxLoadedAssetBundleCheckDelay;
	public string feedbackUrl, ratingPromptIOSUrl, ratingPromptAndroidUrl;
}

public class HintDataModel
{
	public int id;
	public string message;
}

public class TutorialTextDataModel
{
	public TutorialState.Step step;
	public string text;
}

public class GachaOfferDataModel
{
	public int displayOrder, pointsPerSpin, maxBatching, summonLimit, bundleId;
	public string name, currencyName, iapAlternative, visuals, prefabName, disabledPrefabName;
	public CurrencyDataModel currencyDM;
	public bool showConfirmationDialog;
}

public class GeneralOfferDataModel
{
	public string name, displayName, storeId, costCurrencyName, iapAlternative, visuals, prefabName, disabledPrefabName;
	public string rewardCurrencyName1, rewardCurrencyName2, rewardCurrencyName3, rewardCurrencyName4, finalPopupTitle, finalPopupText;
	public int displayOrder, pointsPerSpin, maxBatching, summonLimit, bundleId;
	public CurrencyDataModel costCurrencyDM;
	public bool showConfirmationDialog;
}

public class StoreDataModel
{
	public string id, title;
}

public class RewardDataModel
{
	public enum Type { Currency, Card }

	public Type type;
	public string name;
	public float quantity;
}

public class RaidBossDataModel
{
	public int id, level, teamBonusUserCount, attack, battleTime, weakPointMin, weakPointMax;
	public float weakPointShowTime, earthFrequency, waterFrequency, fireFrequency, deathFrequency;
	public string name, environmentId;
	public long health;
	public RewardDataModel eventPointReward;
	public CardDataModel cardDM;
	public List<RewardDataModel> mvpRewards, teamPlayerRewards, scoutRewards, attackerRewards, finisherRewards;
}

public class RaidBossConfigDataModel
{
	public float bossesRefreshInterval;
	public string energyPotionIAP;
}

public class EventPointsConfigDataModel
{
	public string eventPointCurrencyName, eventLeaderboardCurrencyName;
}

public class EventPointsRewardDataModel : RewardDataModel
{
	/// <summary>
	/// EventPointsManager.PrecalculateValues takes the largest requiredPts over all reward rows as
	/// maxRequiredPoints.
	/// </summary>
	public int requiredPts;
	public CardDataModel cardDM;
}

public class EnvironmentAssetDataModel
{
	public string environmentName;
	public int bundleId, bundlePriority;
}

public class SpecialDungeonConfigDataModel
{
	public string mapPrefabName, overlayPrefabName, premiumCaptureIAP;
	public float allyKillShareFactor, allyCaptureShareFactor;
}

public class SpecialDungeonMissionDataModel
{
	/// <summary>
	/// id keys DataModel.specialDungeonMissionDMsById, where a duplicate id keeps the last row
	/// read.
	/// </summary>
	public int id, floor, numFloors, chapter, numChapters, energyCost;
	public string dungeonName, environment;
	public Affinity affinity;
}

public class EliteCardsTypeDataModel
{
	public int typeId;
	public float multiplier;
	public string assetName, title, description;
}

public class FriendInviteConfigDataModel
{
	public string inputPrefabName, sharePrefabName, inputSuccessMessage, twitterMessage, emailSubject, emailMessage;
	public string smsMessage, appStoreLink, inviteQuestionTitle, inviteQuestionMessage;
	public int inviteQuestionWave;
	public bool delayFriendQuestion;
}

public class FriendInviteRewardDataModel : RewardDataModel
{
	public enum Condition { inviteFriend }

	public string title, subtitle;
	public Condition conditionType;
	public int conditionCount;
	public CardDataModel cardDM;
}

public class SkillEffectDataModel
{
	public enum ActivateType { attack }

	public enum Range { single }

	public int id, priority, activatePainPoint, bundleId;
	public string flyoffLabel, func, activateEffect, casterEffect, orbCoreEffect, orbTrailEffect, orbExplodeEffect, targetEffect, idleEffect;
	public float activateProbability, funcArg1, funcArg2, funcArg3, funcArg4;
	public ActivateType activateType;
	public Range range;
}

/// <summary>
/// DataModel.Load keeps these as an array in the order the query returns them.
/// </summary>
public class LoadingPrefabDataModel
{
	public string prefabName;
	public int bundleId;
}

/// <summary>
/// Kept as a plain list in DataModel, so nothing indexes these by id and rows with duplicate ids
/// all stay.
/// </summary>
public class CardParticlePrefabDataModel
{
	public string id, prefabName;
	public int bundleId;
}

public class LocalizationDataModel
{
	/// <summary>
	/// key indexes DataModel.localizationDM; a repeated key keeps the last row's engValue.
	/// </summary>
	public string key, engValue;
}
