/*
 * Loads game data from a SQLite database file into data model objects and keeps a startup set in
 * static caches. Connect opens the file through the base class, reads VERSION and ASSET_URL from
 * CONFIG, rejects versions below AppConfig.minDataModelVersion, then runs CacheRequiredTables,
 * whose steps fill CacheManager in an order later steps need, such as currencies before offers.
 * Each public getter pairs a SQL constant, often with a clause appended, with a private Read
 * method and passes both to GetSingle or GetList. Read methods take columns by position, so their
 * index order must match the query. InsertAssetBundle and UpsertSkillPainPoint write; the others
 * read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mono.Data.Sqlite;

/// <summary>
/// Inherits the db connection and the Connect, GetSingle, GetList, OpenReader and IsConnected
/// helpers from AccessBase. No instance fields are declared here; cached results go to static
/// fields on CacheManager and the manager classes, so they outlive this object.
/// </summary>
public class DataModelAccess : AccessBase
{
	/// <summary>
	/// Read once in Connect before anything else; every row is scanned, so a key listed twice keeps
	/// its last value.
	/// </summary>
	private const string CONFIG_SELECT_SQL = "SELECT KEY, VALUE FROM CONFIG";

	/// <summary>
	/// ReadAffinityFactorDataModel reads the id and then the five factors in this column order, so
	/// a factor's position here becomes the low bits of its dictionary key. The ascending order
	/// fixes the row order, though the keys themselves do not depend on it.
	/// </summary>
	private const string AFFINITY_FACTOR_SELECT_SQL = "select affinity_id, affinity_0, affinity_1, affinity_2, affinity_3, affinity_4 FROM affinity_relationships ORDER BY affinity_id ASC";

	/// <summary>
	/// Thirteen card columns followed by seven card_assets columns, in the order ReadCardDataModel
	/// reads them; the join matches on asset_name. No WHERE clause is included, so GetSingleCard
	/// and GetSomeCards add their own.
	/// </summary>
	private const string CARDS_SELECT_SQL = @"SELECT c.id,c.name,c.rarity,c.evolution_stage,c.evolution_seed,c.evolution_branch_one,c.series_id,c.max_level,c.base_attack,c.base_health,c.max_attack,c.max_health,c.asset_name,ca.bundle_id,ca.bundle_priority,ca.focus_x,ca.focus_y,ca.focus_size,ca.portrait_x,ca.affinity_id FROM cards c LEFT JOIN card_assets ca ON c.asset_name = ca.asset_name";

	/// <summary>
	/// Eight columns, read by ReadCardAssetDataModel in this order; these are the same asset fields
	/// that CARDS_SELECT_SQL takes from its join.
	/// </summary>
	private const string CARD_ASSETS_SELECT_SQL = @"SELECT asset_name,bundle_id,bundle_priority,focus_x,focus_y,focus_size,portrait_x,affinity_id FROM card_assets";

	/// <summary>
	/// Like most queries here it ends with a space, so callers append WHERE or ORDER BY text
	/// directly without a separator.
	/// </summary>
	private const string ASSET_BUNDLE_SELECT_SQL = @"SELECT id,priority,iphone_hash,android_hash FROM ASSET_BUNDLES ";

	/// <summary>
	/// Twelve columns: four from the mission, five from its region and three from its world. Both
	/// joins are LEFT joins keyed on region_id and world_id.
	/// </summary>
	private const string MISSION_SELECT_SQL = "SELECT m.id, m.name, m.energy_cost, m.boss_flag , r.id, r.name, r.description, r.region_affinity, r.environment_id, w.id, w.name, w.environment_id from MISSIONS m LEFT JOIN REGIONS r ON m.region_id = r.id LEFT JOIN WORLDS w ON r.world_id = w.id ";

	/// <summary>
	/// GetAllFeatures appends a filter on enabled_android, a column not selected here; the four
	/// selected columns map onto FeatureDataModel by position.
	/// </summary>
	private const string FEATURE_SELECT_SQL = "SELECT id, type, minimum_binary_version, minimum_player_rank from FEATURES ";

	/// <summary>
	/// The three columns feed ReadEventInfoFeatureDataModel, which shifts bundle_id by a fixed
	/// offset.
	/// </summary>
	private const string EVENT_INFO_FEATURE_SELECT_SQL = "SELECT screen, prefab_name, bundle_id from EVENT_INFO_FEATURE ";

	/// <summary>
	/// priority, show_max_times and show_frequency_minutes may be null; the reader turns null into
	/// 0.
	/// </summary>
	private const string WELCOME_OFFERS_FEATURE_SELECT_SQL = "SELECT id, prefab_name, bundle_id, priority, show_max_times, show_frequency_minutes FROM WELCOME_OFFERS ";

	/// <summary>
	/// Read through GetSingle, so only one row of MORE_MENU is turned into a model.
	/// </summary>
	private const string MORE_MENU_SELECT_SQL = "SELECT prefab_name, bundle_id FROM MORE_MENU ";

	/// <summary>
	/// end_timestamp is read as a 64-bit integer; name becomes the key of
	/// CacheManager.timersListDM.
	/// </summary>
	private const string TIMERS_SELECT_SQL = "SELECT name, end_timestamp from TIMERS ";

	/// <summary>
	/// Descending order matters: ReadCardXpCurveDataModel sizes its array from the first row, so
	/// with ASC the first row (level 1) would make an array of length 1 and level 2 would index
	/// past it.
	/// </summary>
	private const string CARD_XP_CURVE_SELECT_SQL = "SELECT level, required_xp FROM CARD_XP_CURVE ORDER BY level DESC";

	/// <summary>
	/// Ascending rank order is kept when the list is stored as CacheManager.UserXpCurveDM, so array
	/// index 0 holds the lowest rank.
	/// </summary>
	private const string USER_XP_CURVE_SELECT_SQL = "SELECT rank, total_xp, max_friends FROM USER_RANK_CURVE ORDER BY rank ASC";

	/// <summary>
	/// Every value is text; ReadConstantsDataModel converts each known key to int or float itself.
	/// </summary>
	private const string CONSTANTS_SELECT_SQL = "SELECT KEY,VALUE FROM GAME_DEFAULTS";

	/// <summary>
	/// Hints are cached as an array in query order, and the query has no ORDER BY.
	/// </summary>
	private const string HINTS_SELECT_SQL = "SELECT id,message FROM HINTS";

	/// <summary>
	/// Each id is parsed as a TutorialState.Step name by ReadTutorialTextDataModel.
	/// </summary>
	private const string TUTORIAL_TEXT_SELECT_SQL = "SELECT id,message from TUTORIAL_TEXT";

	/// <summary>
	/// Looked up by id through GetSingleHelpMessage; only the message column is returned.
	/// </summary>
	private const string HELP_MESSAGE_SELECT_SQL = "SELECT id, message FROM HELP_MESSAGES ";

	/// <summary>
	/// Read into a dictionary whose Add throws on a repeated key.
	/// </summary>
	private const string TUTORIAL_KEY_VALUE_SELECT_SQL = "SELECT key,value FROM TUTORIAL_KEY_VALUE ";

	/// <summary>
	/// recharge_rate and max_value may be null and are then read as 0. The name column becomes the
	/// key of CacheManager.CurrenciesDM.
	/// </summary>
	private const string CURRENCY_SELECT_SQL = "SELECT name, display_name, asset_name, recharge_rate, max_value FROM CURRENCIES ";
	
	/// <summary>
	/// Twelve columns read by ReadGachaOfferDataModel; currency_name must match a name already in
	/// CacheManager.CurrenciesDM.
	/// </summary>
	private const string GACHA_OFFER_SELECT_SQL = "SELECT name, display_order, points_per_spin, currency_name, max_batching, iap_alternative, show_confirmation_dialog, visuals, prefab_name, disabled_prefab_name, summon_limit, bundle_id FROM GACHA_OFFERS ";

	/// <summary>
	/// Twenty columns read by ReadGeneralOfferDataModel. iap_alternative, disabled_prefab_name and
	/// reward_currency_two to four may be null; reward_currency_one, final_popup_title and
	/// final_popup_text are read with GetString.
	/// </summary>
	private const string GENERAL_OFFER_SELECT_SQL = "SELECT name, display_name, store_id, display_order, points_per_spin, cost_currency_name, max_batching, iap_alternative, show_confirmation_dialog, visuals, prefab_name, disabled_prefab_name, summon_limit, bundle_id, reward_currency_one, reward_currency_two, reward_currency_three, reward_currency_four, final_popup_title, final_popup_text  FROM GENERAL_OFFERS ";
	
	/// <summary>
	/// Cached only when the general offer feature is enabled.
	/// </summary>
	private const string STORE_SELECT_SQL = "SELECT id, display_title FROM STORES ";

	/// <summary>
	/// Thirty-three columns: thirty from RAID_BOSSES and the last three from the joined CARD_ASSETS
	/// row. ReadRaidBossDataModel reads them strictly in this order, so a column added in the
	/// middle shifts every reward that follows.
	/// </summary>
	private const string RAID_BOSS_SELECT_SQL = "SELECT "
        + "rb.id, rb.name, rb.display_level, rb.team_bonus_user_count, rb.hp, rb.atk, rb.environment_id, rb.time_battle_in_seconds, "
        + " rb.weak_point_show_time, rb.weak_point_min, rb.weak_point_max, "
        + "rb.earth_frequency, rb.water_frequency, rb.fire_frequency, rb.death_frequency, "
        + " rb.event_point_reward, "
        + " rb.mvp_point_multiplier, rb.mvp_reward_currency, rb.mvp_reward_amount, "
        + "rb.team_player_point_multiplier, "
        + " rb.team_player_reward_currency, rb.team_player_reward_amount, "
        + " rb.scout_reward_currency, rb.scout_reward_amount, "
        + "rb.attacker_reward_currency, rb.attacker_reward_amount, "
        + "rb.finisher_reward_currency, rb.finisher_reward_amount, rb.asset_name, rb.bundle_id, "
        + "ca.focus_x, ca.focus_y, ca.focus_size "
        + "FROM RAID_BOSSES rb LEFT JOIN CARD_ASSETS ca ON rb.asset_name = ca.asset_name ";
	
	/// <summary>
	/// Only two keys are recognised by ReadRaidBossConfigDataModel; other rows are read and
	/// ignored.
	/// </summary>
	private const string RAID_BOSS_CONFIG_SELECT_SQL = "SELECT key,value FROM RAID_BOSS_CONFIG ";
	
	/// <summary>
	/// The event-point currency name read from here is used as a reward name in raid boss rows.
	/// </summary>
	private const string EVENT_POINTS_CONFIG_SELECT_SQL = "SELECT key,value FROM EVENT_POINTS_CONFIG ";
	
	/// <summary>
	/// Ordered by points then name, and cached in that order as CacheManager.eventPointsRewardDM.
	/// </summary>
	private const string EVENT_POINTS_REWARDS_SQL = "SELECT required_points, type, name, amount FROM EVENT_POINTS_REWARDS_POINTS ORDER BY required_points, name";
	
	/// <summary>
	/// bundle_id is shifted by a fixed offset in ReadEnvironmentAssetDataModel.
	/// </summary>
	private const string ENVIRONMENT_SELECT_SQL = "SELECT environment_name, bundle_id, bundle_priority FROM ENVIRONMENT_ASSETS ";

	/// <summary>
	/// Five keys are recognised; the two share factors are parsed with float.Parse.
	/// </summary>
	private const string SPECIAL_DUNGEON_CONFIG_SELECT_SQL = "SELECT KEY,VALUE FROM SPECIAL_DUNGEON_CONFIG";

	/// <summary>
	/// Nine columns: mission id, dungeon name, floor index and floor count, chapter and chapter
	/// count, floor environment and affinity, energy cost. No WHERE is included;
	/// GetSingleSpecialDungeonMission appends one.
	/// </summary>
	private const string SPECIAL_DUNGEON_MISSION_SELECT_SQL = @"select 
			m.id, d.name, f.floor_index, f.num_floors, m.chapter, m.num_chapters, 
			f.environment_id, f.floor_affinity, m.energy_cost 
		from SPECIAL_DUNGEON_MISSIONS m 
			LEFT JOIN SPECIAL_DUNGEON_FLOORS f ON m.floor_id = f.id 
			LEFT JOIN SPECIAL_DUNGEON_ATTRIBUTES d ON f.dungeon_id = d.id";

	/// <summary>
	/// The derived table base holds the chapter and floor of the mission passed in. Of the missions
	/// on that same floor with a higher chapter, the lowest chapter wins. Example: the current
	/// mission is chapter 2 on a floor with chapters 1 to 4; the row for chapter 3 comes back. The
	/// last chapter of a floor yields no row. Since the floor is fixed, ordering by floor_index
	/// does not change the result.
	/// </summary>
	private const string NEXT_SPECIAL_DUNGEON_MISSION_SQL = @"select m.id, m.chapter from SPECIAL_DUNGEON_MISSIONS m,
			(SELECT chapter, floor_id from SPECIAL_DUNGEON_MISSIONS where id=?) as base
		LEFT JOIN SPECIAL_DUNGEON_FLOORS f ON m.floor_id = f.id
		WHERE m.chapter>base.chapter AND m.floor_id=base.floor_id
		ORDER BY f.floor_index, m.chapter LIMIT 1";
	
	/// <summary>
	/// d.id is read as a string key and d.name as the display name in ReadSpecialDungeonInfo.
	/// </summary>
	private const string SPECIAL_DUNGEON_ATTRIBUTES_SELECT_SQL = "SELECT d.id, d.name FROM SPECIAL_DUNGEON_ATTRIBUTES d";

	/// <summary>
	/// Rows are keyed by type_id in ReadEliteCardsTypeDataModel.
	/// </summary>
	private const string ELITE_CARDS_TYPE_SELECT_SQL = "SELECT type_id, multiplier, asset_name, title, description from ELITE_CARDS_TYPES";

	/// <summary>
	/// Each row links a card to one elite type; ReadEliteCardsActiveDataModel flips the pair so the
	/// card id comes first.
	/// </summary>
	private const string ELITE_CARDS_ACTIVE_SELECT_SQL = "SELECT type_id, card_id from ELITE_CARDS_ACTIVE";
	
	/// <summary>
	/// Parsed key by key by ReadFriendInviteConfigDataModel; unknown keys are skipped.
	/// </summary>
	private const string FRIEND_INVITE_CONFIG_SELECT_SQL = "SELECT KEY,VALUE FROM FRIEND_INVITE_CONFIG";
	
	/// <summary>
	/// Thirteen columns: four shared ones, then three groups of type, name and count for up to
	/// three rewards. Only rows with condition_type inviteFriend are returned, in id order.
	/// </summary>
	private const string FRIEND_INVITE_REWARDS_SELECT_SQL = @"SELECT display_title, display_subtext, condition_type, condition_count,
			reward_type_one, reward_name_one, reward_count_one,
			reward_type_two, reward_name_two, reward_count_two,
			reward_type_three, reward_name_three, reward_count_three
		FROM FRIEND_INVITE_REWARDS 
		WHERE condition_type in ('inviteFriend')
		ORDER BY id";
	
	/// <summary>
	/// Twenty columns. IFNULL turns missing function arguments into 0 and missing effect names into
	/// empty strings, so ReadSkillEffectDataModel reads them with GetFloat and GetString without
	/// null checks. The skill name comes from the LEFT OUTER JOIN on SKILLS.
	/// </summary>
	private const string SKILL_EFFECT_SELECT_SQL = @"select 
			se.id, s.name, se.priority, se.activate_probability, se.activate_pain_point, se.skill_func, 
			IFNULL(se.skill_func_arg1,0), IFNULL(se.skill_func_arg2,0), IFNULL(se.skill_func_arg3,0), IFNULL(se.skill_func_arg4,0), 
			se.bundle_id, se.activate_type, se.target_range,
			IFNULL(se.activate_effect,''), IFNULL(se.caster_effect,''), IFNULL(se.orb_core_effect,''), IFNULL(se.orb_trail_effect,''), 
			IFNULL(se.orb_explode_effect,''), IFNULL(se.target_effect,''), IFNULL(se.idle_effect,'') 
		from SKILL_EFFECTS se LEFT OUTER JOIN SKILLS s on (s.id=se.skill_id)";

	/// <summary>
	/// Does no work; the connection is opened later by Connect.
	/// </summary>
	public DataModelAccess()
	{
	}

	/// <summary>
	/// Doubles every single quote so the value can sit inside a quoted SQL literal. Example: O'Neil
	/// becomes O''Neil. A null value stays null and adds no text when concatenated into the SQL.
	/// </summary>
	private static string EscapeSqlString(string value)
	{
		return value == null ? null : value.Replace("'", "''");
	}

	/// <summary>
	/// Returns null when the database opened, met the minimum version and all startup caches
	/// loaded; otherwise returns an Error, and except when base.Connect itself reports the error,
	/// db is closed and set to null. m stays null until both config values are found, so on later
	/// failures the caller may still get a partly filled model.
	/// </summary>
	public Error Connect(string path, out ConnectDataModel m)
	{
		// The out parameter must be assigned on every path, including the early return when
		// base.Connect reports an error.
		m = null;
		try
		{
			Error error = base.Connect(path);
			if (error != null)
			{
				return error;
			}
			// Captured by the reader delegate below; each stays null until its key is seen, and a
			// repeated key keeps its last value.
			string version = null;
			string assetUrl = null;
			OpenReader(CONFIG_SELECT_SQL, delegate(SqliteDataReader reader)
			{
				while (reader.Read())
				{
					// num walks the columns, KEY at 0 then VALUE at 1.
					int num = 0;
					string key = reader.GetString(num++);
					string value = reader.GetString(num++);
					switch (key)
					{
					case "VERSION":
						version = value;
						break;
					case "ASSET_URL":
						assetUrl = value;
						break;
					default:
						// Unknown keys are only logged, so extra config rows do not stop the
						// connection.
						Log.Warning("Unknown key in CONFIG table: " + key);
						break;
					}
				}
			});
			// Both VERSION and ASSET_URL are required. Without them an exception is thrown, and
			// the catch below closes the connection.
			if (version == null || assetUrl == null)
			{
				throw new Exception("Could not read required fields out of the config table");
			}
			m = new ConnectDataModel();
			// The hash is computed from the file at path with LanvetixOut.FileMD5 and kept with
			// the version and asset URL.
			m.hash = new LanvetixOut().FileMD5(path);
			// int.Parse throws on a version that is not numeric. That exception is also handled by
			// closing the connection.
			m.version = int.Parse(version);
			m.assetUrl = assetUrl;
			// A version below the minimum closes the connection and returns OldVersion; m is
			// already filled at this point, so the caller can still see the version that was read.
			if (m.version < AppConfig.minDataModelVersion)
			{
				db.Close();
				db = null;
				return Error.OldVersion();
			}
			Log.Info("Using database version " + m.version);
			Log.Info("Asset downloads will be from " + m.assetUrl);
			// Cached tables load only after the version check, so an old database is rejected
			// before anything is read from it.
			error = CacheRequiredTables();
			if (error != null)
			{
				db.Close();
				db = null;
				return error;
			}
			return null;
		}
		catch (Exception exception)
		{
			// The connection is dropped on any failure, so a half-opened database is never kept.
			db.Close();
			db = null;
			return Error.Exception(exception);
		}
	}

	/// <summary>
	/// Runs each load in a fixed order and returns the first Error it meets, skipping the remaining
	/// steps. Each step stores its result before the next begins, so after a failure the earlier
	/// caches hold the new data while later ones keep their previous values. Feature-gated steps
	/// run only when their check passes, and those checks read the feature list, so feature loading
	/// must stay ahead of them.
	/// </summary>
	private Error CacheRequiredTables()
	{
		Log.Info("Caching CardXpCurveDataModel");
		CardXpCurveDataModel cardXpCurve;
		// GetSingle is paired here with a Read method that walks every row itself, so the whole
		// table becomes one model.
		Error error = GetSingle(CARD_XP_CURVE_SELECT_SQL, out cardXpCurve, ReadCardXpCurveDataModel);
		if (error != null)
		{
			return error;
		}
		CacheManager.cardXpCurveDM = cardXpCurve;
		Log.Info("Caching AffinityFactorDataModel");
		Dictionary<int, float> affinities;
		// Keys in this dictionary are packed from affinity id and column index by
		// ReadAffinityFactorDataModel.
		error = GetSingle(AFFINITY_FACTOR_SELECT_SQL, out affinities, ReadAffinityFactorDataModel);
		if (error != null)
		{
			return error;
		}
		CacheManager.affinityRelationshipsDM = affinities;
		Log.Info("Caching ConstantsDataModel");
		ConstantsDataModel constants;
		error = GetSingle(CONSTANTS_SELECT_SQL, out constants, ReadConstantsDataModel);
		if (error != null)
		{
			return error;
		}
		// The same object is stored in two places, so both references see identical constants.
		ConstantsDataModel.instance = constants;
		CacheManager.constants = constants;
		Log.Info("Caching UserXpCurveDataModel");
		List<UserXpLevelDataModel> userXpCurve;
		// Unlike the single-model steps above, GetList builds one UserXpLevelDataModel per row.
		error = GetList(USER_XP_CURVE_SELECT_SQL, out userXpCurve, ReadUserXpLevelDataModel);
		if (error != null)
		{
			return error;
		}
		CacheManager.UserXpCurveDM = userXpCurve.ToArray();
		// Precalculation runs only after the curve array has been put in the cache, so it reads
		// the new data.
		UserXpLevelDataModel.PrecalculateValues();
		Log.Info("Caching HintsDataModel");
		List<HintDataModel> hints;
		error = GetList(HINTS_SELECT_SQL, out hints, ReadHintDataModel);
		if (error != null)
		{
			return error;
		}
		// Stored as an array in the row order of the query.
		CacheManager.hintsDM = hints.ToArray();
		Log.Info("Caching Currencies");
		List<CurrencyDataModel> currencies;
		error = GetAllCurrencies(out currencies);
		if (error != null)
		{
			return error;
		}
		// Built by name so that offer readers can look up currencies directly.
		Dictionary<string, CurrencyDataModel> currenciesByName = new Dictionary<string, CurrencyDataModel>();
		foreach (CurrencyDataModel currency in currencies)
		{
			// Add throws if a currency name appears twice, which fails the whole caching step.
			currenciesByName.Add(currency.name, currency);
		}
		// Assigned before the offer steps below: ReadGachaOfferDataModel and
		// ReadGeneralOfferDataModel index this dictionary by each offer's currency name, and an
		// unknown name throws KeyNotFoundException.
		CacheManager.CurrenciesDM = currenciesByName;
		// The tutorial key/value table is only loaded while the tutorial is still running, or when
		// the tutorial is bypassed.
		if (!TutorialState.IsDone || AppConfig.bypassTutorial)
		{
			Log.Info("Caching tutorialKeyValueDataModel");
			Dictionary<string, string> tutorialKeyValues;
			// Add in ReadTutorialKeyValueDataModel throws on a repeated key, which fails this
			// step.
			error = GetSingle(TUTORIAL_KEY_VALUE_SELECT_SQL, out tutorialKeyValues, ReadTutorialKeyValueDataModel);
			if (error != null)
			{
				return error;
			}
			CacheManager.tutorialKeyValueDM = tutorialKeyValues;
		}
		Log.Info("Caching Gacha offers");
		List<GachaOfferDataModel> gachaOffers;
		// Requires CurrenciesDM from the step above.
		error = GetAllGachaOffers(out gachaOffers);
		if (error != null)
		{
			return error;
		}
		// The list is sorted in memory by display_order. The SQL orders by bundle id instead.
		// Subtracting the two values compares correctly only while the orders stay far from int
		// overflow.
		gachaOffers.Sort((GachaOfferDataModel x, GachaOfferDataModel y) => x.displayOrder - y.displayOrder);
		CacheManager.GachaOffersDM = gachaOffers;
		Log.Info("Caching Features");
		List<FeatureDataModel> features;
		error = GetAllFeatures(out features);
		if (error != null)
		{
			return error;
		}
		CacheManager.featureListDM = features;
		// The features must be cached and walked before any IsFeatureEnabledInDB check below.
		FeatureDataModel.WalkFeatures();
		// Stores and general offers are loaded together; both hang on the same feature flag.
		if (FeatureDataModel.IsFeatureEnabledInDB(Features.generalOffer))
		{
			Log.Info("Caching Stores");
			List<StoreDataModel> stores;
			error = GetAllStores(out stores);
			if (error != null)
			{
				return error;
			}
			CacheManager.StoresDM = stores;
			Log.Info("Caching General offers");
			List<GeneralOfferDataModel> generalOffers;
			error = GetAllGeneralOffers(out generalOffers);
			if (error != null)
			{
				return error;
			}
			// Sorted by display_order the same way as gacha offers, replacing the bundle_id order
			// from the query.
			generalOffers.Sort((GeneralOfferDataModel x, GeneralOfferDataModel y) => x.displayOrder - y.displayOrder);
			CacheManager.GeneralOffersDM = generalOffers;
		}
		else
		{
			// Even when the feature is off, the list is set to an empty one rather than left
			// unset.
			CacheManager.GeneralOffersDM = new List<GeneralOfferDataModel>();
		}
		// The event info, welcome offer, raid boss and event points steps have no else branch, so
		// a disabled feature leaves its cache field as it was.
		if (EventInfoManager.IsFeatureEnabledInDB())
		{
			Log.Info("Caching Event Info Feature");
			List<EventInfoFeatureDataModel> eventInfoFeatures;
			error = GetAllEventInfoFeatures(out eventInfoFeatures);
			if (error != null)
			{
				return error;
			}
			CacheManager.eventInfoFeatureListDM = eventInfoFeatures;
			// Called after the list is cached, matching the order of the other UpdateMinPlayerRank
			// calls below.
			EventInfoManager.UpdateMinPlayerRank();
		}
		if (WelcomeOfferManager.IsFeatureEnabledInDB())
		{
			Log.Info("Caching Welcome Offers Feature");
			List<WelcomeOfferDataModel> welcomeOffers;
			error = GetAllWelcomeOfferFeatures(out welcomeOffers);
			if (error != null)
			{
				return error;
			}
			CacheManager.welcomeOfferListDM = welcomeOffers;
		}
		// Raid boss config is cached before event points config. Raid boss rows themselves read
		// EventPointsManager.Config when they are loaded later.
		if (RaidBossManager.IsFeatureEnabledInDB())
		{
			Log.Info("Caching RaidBoss Feature");
			RaidBossConfigDataModel raidBossConfig;
			error = GetSingle(RAID_BOSS_CONFIG_SELECT_SQL, out raidBossConfig, ReadRaidBossConfigDataModel);
			if (error != null)
			{
				return error;
			}
			CacheManager.raidBossConfigDM = raidBossConfig;
			RaidBossManager.UpdateMinPlayerRank();
		}
		if (EventPointsManager.IsFeatureEnabledInDB())
		{
			Log.Info("Caching EventPoints Feature");
			EventPointsConfigDataModel eventPointsConfig;
			error = GetSingle(EVENT_POINTS_CONFIG_SELECT_SQL, out eventPointsConfig, ReadEventPointsConfigDataModel);
			if (error != null)
			{
				return error;
			}
			CacheManager.eventPointsConfigDM = eventPointsConfig;
			Log.Info("Caching EventPoints Reward");
			List<EventPointsRewardDataModel> eventPointsRewards;
			// Card rewards make ReadEventPointsRewardDataModel query the card table while this
			// list is being read.
			error = GetList(EVENT_POINTS_REWARDS_SQL, out eventPointsRewards, ReadEventPointsRewardDataModel);
			if (error != null)
			{
				return error;
			}
			CacheManager.eventPointsRewardDM = eventPointsRewards;
			// Runs only after both the config and the rewards are in the cache.
			EventPointsManager.PrecalculateValues();
		}
		if (EliteCardsManager.IsFeatureEnabledInDB())
		{
			Log.Info("Caching EliteCards Type");
			Dictionary<int, EliteCardsTypeDataModel> eliteCardsTypes;
			// Types are read first because the active rows refer to them by type id.
			error = GetSingle(ELITE_CARDS_TYPE_SELECT_SQL, out eliteCardsTypes, ReadEliteCardsTypeDataModel);
			if (error != null)
			{
				return error;
			}
			Log.Info("Caching EliteCard Active");
			Dictionary<int, int> eliteCardsActive;
			error = GetSingle(ELITE_CARDS_ACTIVE_SELECT_SQL, out eliteCardsActive, ReadEliteCardsActiveDataModel);
			if (error != null)
			{
				return error;
			}
			// A new dictionary is built each time rather than updated in place. Example: an active
			// row with card 501 and type 2 stores the type 2 model under key 501.
			CacheManager.eliteCardsDM = new Dictionary<int, EliteCardsTypeDataModel>();
			foreach (int key in eliteCardsActive.Keys)
			{
				// The active table is keyed by card id and its values are type ids. Each card id
				// is mapped to its type model through the types table. A type id missing from
				// ELITE_CARDS_TYPES makes this lookup throw KeyNotFoundException.
				CacheManager.eliteCardsDM[key] = eliteCardsTypes[eliteCardsActive[key]];
			}
			EliteCardsManager.UpdateMinPlayerRank();
		}
		else
		{
			// When the feature is off, eliteCardsDM is set to null, not to an empty collection as
			// GeneralOffersDM is.
			CacheManager.eliteCardsDM = null;
		}
		if (FeatureDataModel.IsFeatureEnabledInDB(Features.moreMenu))
		{
			Log.Info("Caching MoreMenuPopupDataModel");
			MoreMenuDataModel moreMenu;
			// Only one row becomes the menu model.
			error = GetSingleMoreMenu(out moreMenu);
			if (error != null)
			{
				return error;
			}
			CacheManager.moreMenuDM = moreMenu;
		}
		Log.Info("Caching Timers");
		List<TimerDataModel> timers;
		error = GetAllTimers(out timers);
		if (error != null)
		{
			return error;
		}
		Dictionary<string, TimerDataModel> timersByName = new Dictionary<string, TimerDataModel>();
		foreach (TimerDataModel timer in timers)
		{
			// Timer names must be unique, otherwise Add throws.
			timersByName.Add(timer.name, timer);
		}
		CacheManager.timersListDM = timersByName;
		// The names dictionary is always reset, and it stays empty when the feature is off.
		CacheManager.specialDungeonNames = new Dictionary<string, string>();
		if (FeatureDataModel.IsFeatureEnabledInDB(Features.specialDungeons))
		{
			Log.Info("Caching Special Dungeon Config");
			SpecialDungeonConfigDataModel specialDungeonConfig;
			error = GetSingle(SPECIAL_DUNGEON_CONFIG_SELECT_SQL, out specialDungeonConfig, ReadSpecialDungeonConfigDataModel);
			if (error != null)
			{
				return error;
			}
			CacheManager.specialDungeonConfig = specialDungeonConfig;
			Log.Info("Caching Special Dungeon names");
			List<DungeonInfo> dungeons;
			error = GetAllSpecialDungeonInfo(out dungeons);
			if (error != null)
			{
				return error;
			}
			// The indexer overwrites, so a repeated dungeon id keeps the last name.
			foreach (DungeonInfo dungeon in dungeons)
			{
				CacheManager.specialDungeonNames[dungeon.key] = dungeon.name;
			}
		}
		if (FeatureDataModel.IsFeatureEnabledInDB(Features.friendInvite))
		{
			Log.Info("Caching Friend Invite Config");
			FriendInviteConfigDataModel friendInviteConfig;
			error = GetSingle(FRIEND_INVITE_CONFIG_SELECT_SQL, out friendInviteConfig, ReadFriendInviteConfigDataModel);
			if (error != null)
			{
				return error;
			}
			CacheManager.friendInviteConfig = friendInviteConfig;
		}
		// null means every step that ran succeeded.
		return null;
	}

	/// <summary>
	/// Builds one dictionary from every row of the affinity query, five entries per row.
	/// </summary>
	private Dictionary<int, float> ReadAffinityFactorDataModel(SqliteDataReader reader)
	{
		// The capacity of 25 fits a 5 by 5 table. More rows only make the dictionary grow.
		Dictionary<int, float> affinityFactorDataModel = new Dictionary<int, float>(25);
		// A do/while is used because GetSingle hands over a reader already placed on the first
		// row. Calling Read first would skip that row. The same holds for every reader here that
		// loops with do/while.
		do
		{
			int num = 0;
			// num indexes reader columns while column counts factor positions; factor k comes from
			// reader column k + 1 because column 0 holds the id. Example: id 1 fills keys 8 to 12
			// from reader columns 1 to 5.
			int column = 0;
			// Each affinity row expands to five entries keyed by (row id << 3) | column index.
			// Three low bits leave room for the five columns, indices 0 to 4. Example: row 2,
			// column 3 gives key (2 << 3) | 3 = 19.
			int rowKey = reader.GetInt32(num++) << 3;
			for (int i = 0; i < 5; i++)
			{
				affinityFactorDataModel[rowKey | column++] = reader.GetFloat(num++);
			}
		}
		while (reader.Read());
		return affinityFactorDataModel;
	}

	/// <summary>
	/// Reads one row of CARDS_SELECT_SQL into a card, taking the twenty columns in query order with
	/// num as the cursor.
	/// </summary>
	private CardDataModel ReadCardDataModel(SqliteDataReader reader)
	{
		CardDataModel cardDataModel = new CardDataModel();
		int num = 0;
		cardDataModel.id = reader.GetInt32(num++);
		cardDataModel.name = reader.GetString(num++);
		cardDataModel.rarity = reader.GetInt32(num++);
		// Rarity values outside 1 to 6 leave rarityString unset.
		switch (cardDataModel.rarity)
		{
		case 1:
			cardDataModel.rarityString = "Common";
			break;
		case 2:
			cardDataModel.rarityString = "Uncommon";
			break;
		case 3:
			cardDataModel.rarityString = "Rare";
			break;
		case 4:
			cardDataModel.rarityString = "Super Rare";
			break;
		case 5:
			cardDataModel.rarityString = "Ultra Rare";
			break;
		case 6:
			cardDataModel.rarityString = "Epic";
			break;
		}
		cardDataModel.evolutionStage = reader.GetInt32(num++);
		cardDataModel.evolutionSeed = reader.GetInt32(num++);
		cardDataModel.evolutionBranchOne = reader.GetInt32(num++);
		cardDataModel.seriesId = reader.GetInt32(num++);
		cardDataModel.maxLevel = reader.GetInt32(num++);
		// Cards share the cached XP curve, so CacheRequiredTables must run before any card is
		// read.
		cardDataModel.xpCurveDM = CacheManager.cardXpCurveDM;
		cardDataModel.baseAttack = reader.GetInt32(num++);
		cardDataModel.baseHealth = reader.GetInt32(num++);
		cardDataModel.maxAttack = reader.GetInt32(num++);
		cardDataModel.maxHealth = reader.GetInt32(num++);
		cardDataModel.assetName = reader.GetString(num++);
		cardDataModel.bundleId = reader.GetInt32(num++);
		cardDataModel.bundlePriority = reader.GetInt32(num++);
		// Focus values are clamped to 0 to 1 and focus size to 0.1 to 1. portraitX is clamped to
		// plus or minus 0.25.
		cardDataModel.focusX = UnityEngine.Mathf.Clamp(reader.GetFloat(num++), 0f, 1f);
		cardDataModel.focusY = UnityEngine.Mathf.Clamp(reader.GetFloat(num++), 0f, 1f);
		cardDataModel.focusSize = UnityEngine.Mathf.Clamp(reader.GetFloat(num++), 0.1f, 1f);
		cardDataModel.portraitX = UnityEngine.Mathf.Clamp(reader.GetFloat(num++), -0.25f, 0.25f);
		// For a value that names no Affinity member, ToString gives the number as text, such as 7.
		cardDataModel.affinity = (Affinity)reader.GetInt32(num++);
		cardDataModel.affinityString = cardDataModel.affinity.ToString();
		return cardDataModel;
	}

	/// <summary>
	/// Looks up one card by id. The int is appended as digits, so no quoting is needed.
	/// </summary>
	public Error GetSingleCard(int id, out CardDataModel m)
	{
		return GetSingle(CARDS_SELECT_SQL + " where id=" + id, out m, ReadCardDataModel);
	}

	/// <summary>
	/// Builds one IN list for all ids and returns the cards ordered by bundle id. Example: ids 3,
	/// 7, 9 give WHERE id IN (3,7,9) ORDER BY ca.bundle_id ASC. A repeated id still yields one row
	/// and ids with no card are dropped, so the result can be shorter than ids.
	/// </summary>
	public Error GetSomeCards(IList<int> ids, out List<CardDataModel> cards)
	{

		// An empty id list returns early, because "IN ()" would be invalid SQL.
		if(ids.Count == 0) {
			cards = new List<CardDataModel>();
			return null;
		}

		StringBuilder builder = new StringBuilder(CARDS_SELECT_SQL);
		builder.Append(" WHERE id IN (");

		for(int i = 0; i < ids.Count; ++i) {
			builder.Append(ids[i]);
			builder.Append(",");
		}
		// remove the last ","
		builder.Remove(builder.Length - 1, 1);
		builder.Append(") ORDER BY ca.bundle_id ASC");

		return GetList<CardDataModel>(builder.ToString(), out cards, ReadCardDataModel);
	}

	/// <summary>
	/// Reads the eight columns of CARD_ASSETS_SELECT_SQL with the same clamping as
	/// ReadCardDataModel, so a card and its asset row give the same focus values.
	/// </summary>
	private CardAssetDataModel ReadCardAssetDataModel(SqliteDataReader reader)
	{
		CardAssetDataModel cardAssetDataModel = new CardAssetDataModel();
		int num = 0;
		cardAssetDataModel.assetName = reader.GetString(num++);
		cardAssetDataModel.bundleId = reader.GetInt32(num++);
		cardAssetDataModel.bundlePriority = reader.GetInt32(num++);
		cardAssetDataModel.focusX = UnityEngine.Mathf.Clamp(reader.GetFloat(num++), 0f, 1f);
		cardAssetDataModel.focusY = UnityEngine.Mathf.Clamp(reader.GetFloat(num++), 0f, 1f);
		cardAssetDataModel.focusSize = UnityEngine.Mathf.Clamp(reader.GetFloat(num++), 0.1f, 1f);
		cardAssetDataModel.portraitX = UnityEngine.Mathf.Clamp(reader.GetFloat(num++), -0.25f, 0.25f);
		cardAssetDataModel.affinity = (Affinity)reader.GetInt32(num++);
		return cardAssetDataModel;
	}
	
	
	/// <summary>
	/// Matches on asset_name as a quoted literal; quotes inside the name are doubled first.
	/// </summary>
	public Error GetSingleCardAsset(string asset_name, out CardAssetDataModel m)
	{
		return GetSingle(CARD_ASSETS_SELECT_SQL + " where asset_name='" + EscapeSqlString(asset_name) + "'", out m, ReadCardAssetDataModel);
	}

	/// <summary>
	/// Works like GetSomeCards but with quoted names. Example: names a and b'c give WHERE
	/// asset_name IN ('a','b''c') ORDER BY bundle_id ASC.
	/// </summary>
	public Error GetSomeCardAssets(IList<string> asset_names, out List<CardAssetDataModel> cardAssets) {

		if(asset_names.Count == 0) {
			cardAssets = new List<CardAssetDataModel>();
			return null;
		}

		StringBuilder builder = new StringBuilder(CARD_ASSETS_SELECT_SQL);
		builder.Append(" WHERE asset_name IN (");

		for(int i = 0; i < asset_names.Count; ++i) {
			builder.Append("'");
			builder.Append(EscapeSqlString(asset_names[i]));
			builder.Append("',");
		}
		// remove the last ","
		builder.Remove(builder.Length - 1, 1);
		builder.Append(") ORDER BY bundle_id ASC");

		return GetList<CardAssetDataModel>(builder.ToString(), out cardAssets, ReadCardAssetDataModel);
	}
	
	/// <summary>
	/// Reads the four ASSET_BUNDLE columns; both hashes are read with GetString.
	/// </summary>
	private AssetBundleDataModel ReadAssetBundleDataModel(SqliteDataReader reader)
	{
		AssetBundleDataModel assetBundleDataModel = new AssetBundleDataModel();
		int num = 0;
		assetBundleDataModel.id = reader.GetInt32(num++);
		assetBundleDataModel.priority = reader.GetInt32(num++);
		assetBundleDataModel.iPhoneHash = reader.GetString(num++);
		assetBundleDataModel.androidHash = reader.GetString(num++);
		return assetBundleDataModel;
	}

	public Error GetSingleAssetBundle(int id, out AssetBundleDataModel m)
	{
		// The constant's trailing space separates it from WHERE.
		return GetSingle(ASSET_BUNDLE_SELECT_SQL + "WHERE id=" + id, out m, ReadAssetBundleDataModel);
	}
	public Error GetAllAssetBundles(out List<AssetBundleDataModel> assetBundles)
	{
		// Ordered by priority first, with id breaking ties.
		return GetList(ASSET_BUNDLE_SELECT_SQL + "ORDER BY priority,id", out assetBundles, ReadAssetBundleDataModel);
	}
	/// <summary>
	/// Looks up the id first and then either updates one hash of the existing row or inserts a full
	/// new row. Any exception that reaches this method is returned as an Error carrying
	/// ex.ToString().
	/// </summary>
	public Error InsertAssetBundle(AssetBundleDataModel m)
	{
		try
		{
			if (!IsConnected())
			{
				return Error.NotConnected();
			}
			// The update or insert runs inside the reader callback, while the select reader is
			// still open.
			OpenReader("select id from asset_bundles where id=" + m.id, delegate(SqliteDataReader reader)
			{
				// A row found means the id exists; priority is left as stored and only a hash
				// changes.
				if (reader.Read())
				{
					using (SqliteCommand sqliteCommand = db.CreateCommand())
					{
						sqliteCommand.CommandText = "update asset_bundles set ";
						// Only one hash is updated for each call. The android hash takes
						// precedence when both are set. If both are null the statement reads "set
						// where", which is not valid SQL.
						if (m.androidHash != null)
						{
							sqliteCommand.CommandText = sqliteCommand.CommandText + "android_hash='" + EscapeSqlString(m.androidHash) + "'";
						}
						else if (m.iPhoneHash != null)
						{
							sqliteCommand.CommandText = sqliteCommand.CommandText + "iphone_hash='" + EscapeSqlString(m.iPhoneHash) + "'";
						}
						sqliteCommand.CommandText = sqliteCommand.CommandText + " where id=" + m.id;
						Log.Info(sqliteCommand.CommandText);
						sqliteCommand.ExecuteNonQuery();
					}
				}
				else
				{
					// The insert binds values as parameters in placeholder order: id, priority,
					// iPhone hash, android hash, then the osxeditor hash.
					SqliteCommand cmd = db.CreateCommand();
					try
					{
						cmd.CommandText = "INSERT INTO ASSET_BUNDLES(id,priority,iphone_hash,android_hash,osxeditor_hash) VALUES(?,?,?,?,?)";
						SqliteParameter sqliteParameter = cmd.CreateParameter();
						sqliteParameter.Value = m.id;
						cmd.Parameters.Add(sqliteParameter);
						sqliteParameter = cmd.CreateParameter();
						sqliteParameter.Value = m.priority;
						cmd.Parameters.Add(sqliteParameter);
						sqliteParameter = cmd.CreateParameter();
						sqliteParameter.Value = m.iPhoneHash;
						cmd.Parameters.Add(sqliteParameter);
						sqliteParameter = cmd.CreateParameter();
						sqliteParameter.Value = m.androidHash;
						cmd.Parameters.Add(sqliteParameter);
						sqliteParameter = cmd.CreateParameter();
						// The osxeditor_hash column is always written as an empty string.
						sqliteParameter.Value = string.Empty;
						cmd.Parameters.Add(sqliteParameter);
						cmd.ExecuteNonQuery();
					}
					finally
					{
						if (cmd != null)
						{
							cmd.Dispose();
						}
					}
				}
			});
			return null;
		}
		catch (Exception ex)
		{
			return new Error(Error.Code.Exception, ex.ToString());
		}
	}

	private MissionDataModel ReadMissionDataModel(SqliteDataReader reader)
	{
		// Object initializers run in the order written, so the num++ sequence must follow the
		// column order of MISSION_SELECT_SQL exactly.
		int num = 0;
		// regionId reads column 4 without advancing num, so regionDM.id reads that same column;
		// worldId and worldDM.id share column 9 the same way. Example: a mission in region 12 of
		// world 3 gets regionId 12, regionDM.id 12, worldId 3 and worldDM.id 3.
		return new MissionDataModel
		{
			id = reader.GetInt32(num++),
			name = reader.GetString(num++),
			energyCost = reader.GetInt32(num++),
			bossFlag = reader.GetInt32(num++),
			regionId = reader.GetInt32(num),
			regionDM = new RegionDataModel
			{
				id = reader.GetInt32(num++),
				name = reader.GetString(num++),
				description = reader.GetString(num++),
				affinity = (Affinity)reader.GetInt32(num++),
				environmentId = reader.GetString(num++),
				worldId = reader.GetInt32(num),
				worldDM = new WorldDataModel
				{
					id = reader.GetInt32(num++),
					name = reader.GetString(num++),
					environmentId = reader.GetString(num++)
				}
			}
		};
	}

	public Error GetSingleMission(int id, out MissionDataModel m)
	{
		// Filters on the qualified m.id, since the joined region and world tables also have an id
		// column.
		return GetSingle(MISSION_SELECT_SQL + " WHERE m.id = " + id, out m, ReadMissionDataModel);
	}

	public Error GetWorldMissions(int worldId, out List<MissionDataModel> missions)
	{
		// Returns every mission whose region belongs to the world, with no ORDER BY, so the order
		// is not fixed.
		return GetList(MISSION_SELECT_SQL + " WHERE w.id = " + worldId, out missions, ReadMissionDataModel);
	}

	public Error GetAllFeatures(out List<FeatureDataModel> feature)
	{
		string text = FEATURE_SELECT_SQL;
		// Only features with enabled_android set to a nonzero value are loaded.
		text += " WHERE enabled_android != 0";
		return GetList(text, out feature, ReadFeatureDataModel);
	}

	/// <summary>
	/// Columns are read by fixed index 0 to 3; minimumBinaryVersion stays a string.
	/// </summary>
	private FeatureDataModel ReadFeatureDataModel(SqliteDataReader reader)
	{
		return new FeatureDataModel
		{
			id = reader.GetString(0),
			type = reader.GetString(1),
			minimumBinaryVersion = reader.GetString(2),
			minimumPlayerRank = reader.GetInt32(3)
		};
	}

	
	public Error GetAllEventInfoFeatures(out List<EventInfoFeatureDataModel> eventsModel)
	{
		return GetList(EVENT_INFO_FEATURE_SELECT_SQL + "ORDER BY bundle_id ASC", out eventsModel, ReadEventInfoFeatureDataModel);
	}
	
	/// <summary>
	/// The stored bundle id is shifted by 30000, so a stored 4 becomes 30004; other readers here
	/// use other offsets.
	/// </summary>
	private EventInfoFeatureDataModel ReadEventInfoFeatureDataModel(SqliteDataReader reader)
	{
		return new EventInfoFeatureDataModel
		{
			screen = reader.GetString(0),
			prefabName = reader.GetString(1),
			bundleId = reader.GetInt32(2) + 30000
		};
	}
	
	public Error GetAllWelcomeOfferFeatures(out List<WelcomeOfferDataModel> welcomeOfferModel)
	{
		return GetList(WELCOME_OFFERS_FEATURE_SELECT_SQL, out welcomeOfferModel, ReadWelcomeOfferDataModel);
	}
	
	/// <summary>
	/// Null priority and show values read as 0. The bundle id is shifted by 90000, so a stored 2
	/// becomes 90002.
	/// </summary>
	private WelcomeOfferDataModel ReadWelcomeOfferDataModel(SqliteDataReader reader)
	{
		return new WelcomeOfferDataModel
		{
			id = reader.GetString(0),
			prefabName = reader.GetString(1),
			bundleId = reader.GetInt32(2) + 90000,
			priority = ((!reader.IsDBNull(3)) ? reader.GetInt32(3) : 0),
			showMaxTimes = ((!reader.IsDBNull(4)) ? reader.GetInt32(4) : 0),
			showFrequencyMinutes = ((!reader.IsDBNull(5)) ? reader.GetInt32(5) : 0)
		};
	}
	
	/// <summary>
	/// ReadMoreMenuDataModel reads only the row it is given and does not call Read, so with several
	/// MORE_MENU rows only one is used.
	/// </summary>
	public Error GetSingleMoreMenu(out MoreMenuDataModel moreMenuDataModel)
	{
		return GetSingle(MORE_MENU_SELECT_SQL, out moreMenuDataModel, ReadMoreMenuDataModel);
	}
	
	private MoreMenuDataModel ReadMoreMenuDataModel(SqliteDataReader reader)
	{
		// Shifted by 100000; a stored 1 becomes 100001.
		return new MoreMenuDataModel
		{
			prefabName = reader.GetString(0),
			bundleId = reader.GetInt32(1) + 100000
		};
	}
	
	public Error GetAllTimers(out List<TimerDataModel> timersDataModel)
	{
		return GetList(TIMERS_SELECT_SQL, out timersDataModel, ReadTimersDataModel);
	}
	
	/// <summary>
	/// end_timestamp is read as Int64, so values beyond the int range fit.
	/// </summary>
	private TimerDataModel ReadTimersDataModel(SqliteDataReader reader)
	{
		return new TimerDataModel
		{
			name = reader.GetString(0),
			endDateTimeStamp = reader.GetInt64(1)
		};
	}

	private CardXpCurveDataModel ReadCardXpCurveDataModel(SqliteDataReader reader)
	{
		CardXpCurveDataModel cardXpCurveDataModel = new CardXpCurveDataModel();
		// The query sorts levels in descending order, so the first row holds the highest level and
		// sets the array length. Each level L is then stored at index L - 1. Example: levels 1 to
		// 50 give an array of length 50, with level 50 at index 49. A gap in the levels leaves a 0
		// in that slot.
		int[] array = new int[reader.GetInt32(0)];
		do
		{
			// A level of 0 or below, or one above the first row's level, would index outside the
			// array and throw.
			array[reader.GetInt32(0) - 1] = reader.GetInt32(1);
		}
		while (reader.Read());
		cardXpCurveDataModel.curve = array;
		return cardXpCurveDataModel;
	}

	/// <summary>
	/// total_xp is stored in requiredXp; PrecalculateValues works on the cached array afterwards.
	/// </summary>
	private UserXpLevelDataModel ReadUserXpLevelDataModel(SqliteDataReader reader)
	{
		return new UserXpLevelDataModel
		{
			rank = reader.GetInt32(0),
			requiredXp = reader.GetInt32(1),
			maxFriends = reader.GetInt32(2)
		};
	}

	/// <summary>
	/// Scans every GAME_DEFAULTS row and fills one ConstantsDataModel. Numeric values go through
	/// Convert.ToInt32 or Convert.ToSingle, which throw on text that is not a number and read
	/// decimals by the current culture, so a bad value fails the whole read. Keys not listed are
	/// ignored, and a missing key leaves its field as new ConstantsDataModel() set it.
	/// </summary>
	private ConstantsDataModel ReadConstantsDataModel(SqliteDataReader reader)
	{
		ConstantsDataModel constantsDataModel = new ConstantsDataModel();
		// Fetched once before the loop; it names the device-specific keys matched in the default
		// branch.
		string deviceType = Singleton<InitializationManager>.instance.GetDeviceType();
		ConstantsDataModel deviceConstants = new ConstantsDataModel();
		ConstantsDataModel deviceConstantsSet = new ConstantsDataModel();
		do
		{
			string key = reader.GetString(0);
			switch (key)
			{
			case "energy-recharge-rate":
				constantsDataModel.energyRechargeRate = Convert.ToInt32(reader.GetString(1));
				break;
			case "max-owned-cards":
				constantsDataModel.maxOwnedCards = Convert.ToInt32(reader.GetString(1));
				break;
			case "minigame-critical-factor":
				constantsDataModel.minigameCriticalFactor = Convert.ToSingle(reader.GetString(1));
				break;
			case "minigame-miss-factor":
				constantsDataModel.minigameMissFactor = Convert.ToSingle(reader.GetString(1));
				break;
			case "stranger-turn-encounter-chance":
				constantsDataModel.strangerEncounterRate = Convert.ToSingle(reader.GetString(1));
				break;
			case "stranger-turn-encounter-chance-no-friend":
				constantsDataModel.strangerNoAllyEncounterRate = Convert.ToSingle(reader.GetString(1));
				break;
			case "friend-turn-encounter-chance":
				constantsDataModel.allyEncounterRate = Convert.ToSingle(reader.GetString(1));
				break;
			case "friend-encounter-reward-friend-currency":
				constantsDataModel.allyEncounterRewardFriendCurrency = Convert.ToInt32(reader.GetString(1));
				break;
			case "stranger-encounter-reward-friend-currency":
				constantsDataModel.strangerEncounterRewardFriendCurrency = Convert.ToInt32(reader.GetString(1));
				break;
			case "inbox-refresh-interval":
				constantsDataModel.inboxRefreshInterval = Convert.ToSingle(reader.GetString(1));
				break;
			case "allies-refresh-interval":
				constantsDataModel.alliesRefreshInterval = Convert.ToSingle(reader.GetString(1));
				break;
			case "feedback-url":
				constantsDataModel.feedbackUrl = reader.GetString(1);
				break;
			case "throw-inches-threshold":
				constantsDataModel.throwInchesThreshold = Convert.ToSingle(reader.GetString(1));
				break;
			case "throw-tablet-speed-threshold":
				constantsDataModel.throwTabletSpeedThreshold = Convert.ToSingle(reader.GetString(1));
				break;
			case "throw-tablet-distance-threshold":
				constantsDataModel.throwTabletDistanceThreshold = Convert.ToSingle(reader.GetString(1));
				break;
			case "throw-phone-speed-threshold":
				constantsDataModel.throwPhoneSpeedThreshold = Convert.ToSingle(reader.GetString(1));
				break;
			case "throw-phone-distance-threshold":
				constantsDataModel.throwPhoneDistanceThreshold = Convert.ToSingle(reader.GetString(1));
				break;
			case "max-user-cards-possible":
				constantsDataModel.maxUserCardsPossible = Convert.ToInt32(reader.GetString(1));
				break;
			case "rating-prompt-mission-id":
				constantsDataModel.ratingPromptMissionId = Convert.ToInt32(reader.GetString(1));
				break;
			case "rating-prompt-ios-url":
				constantsDataModel.ratingPromptIOSUrl = reader.GetString(1);
				break;
			case "rating-prompt-android-url":
				constantsDataModel.ratingPromptAndroidUrl = reader.GetString(1);
				break;
			case "friend-mission-reward-refresh-hours":
				// The value in hours is stored in milliseconds. Example: 2 hours becomes 2 *
				// 3600000 = 7200000.
				constantsDataModel.friendMissionRewardRefreshHours = Convert.ToInt32(reader.GetString(1)) * 3600000;
				break;
			// ios keys are matched and skipped; droid keys set the fields directly, and a matching
			// device-type key later replaces them.
			case "max-loaded-asset-bundles-ios":
				break;
			case "max-loaded-asset-bundles-droid":
				constantsDataModel.maxLoadedAssetBundles = Convert.ToInt32(reader.GetString(1));
				break;
			case "max-loaded-asset-bundle-check-time-ios":
				break;
			case "max-loaded-asset-bundle-check-time-droid":
				constantsDataModel.maxLoadedAssetBundleCheckDelay = Convert.ToSingle(reader.GetString(1));
				break;
			default:
				// This matches keys for a device type other than the ios and droid names handled
				// above, such as "max-loaded-asset-bundles-" followed by the value GetDeviceType
				// returns.
				if (key == "max-loaded-asset-bundles-" + deviceType)
				{
					deviceConstants.maxLoadedAssetBundles = Convert.ToInt32(reader.GetString(1));
					deviceConstantsSet.maxLoadedAssetBundles = 1;
				}
				else if (key == "max-loaded-asset-bundle-check-time-" + deviceType)
				{
					deviceConstants.maxLoadedAssetBundleCheckDelay = Convert.ToSingle(reader.GetString(1));
					deviceConstantsSet.maxLoadedAssetBundleCheckDelay = 1f;
				}
				break;
			}
		}
		while (reader.Read());
		// The device-specific key only overrides the droid value when it was actually seen. The
		// second and third models are used only as a value holder and a "was set" flag.
		if (deviceConstantsSet.maxLoadedAssetBundles == 1)
		{
			constantsDataModel.maxLoadedAssetBundles = deviceConstants.maxLoadedAssetBundles;
		}
		if (deviceConstantsSet.maxLoadedAssetBundleCheckDelay == 1f)
		{
			constantsDataModel.maxLoadedAssetBundleCheckDelay = deviceConstants.maxLoadedAssetBundleCheckDelay;
		}
		// Logs the two asset bundle limits after the override, so the log shows the values in use.
		Log.Info("Config got\n\t{0}", string.Join("\n\t", new string[2]
		{
			"maxLoadedAssetBundles: " + constantsDataModel.maxLoadedAssetBundles,
			"maxLoadedAssetBundleCheckDelay: " + constantsDataModel.maxLoadedAssetBundleCheckDelay
		}));
		return constantsDataModel;
	}

	private HintDataModel ReadHintDataModel(SqliteDataReader reader)
	{
		return new HintDataModel
		{
			id = reader.GetInt32(0),
			message = reader.GetString(1)
		};
	}

	private TutorialTextDataModel ReadTutorialTextDataModel(SqliteDataReader reader)
	{
		Enum parsedStep = ParseUtility.ParseEnum(typeof(TutorialState.Step), reader.GetString(0));
		// Text whose step name does not parse is logged and returned as null, which leaves a null
		// entry in the list.
		if (parsedStep == null)
		{
			Log.Error("Wrong tutorial step from db: " + reader.GetString(0));
			return null;
		}
		return new TutorialTextDataModel
		{
			step = (TutorialState.Step)parsedStep,
			text = reader.GetString(1)
		};
	}

	public Error GetAllTutorialText(out List<TutorialTextDataModel> texts)
	{
		return GetList(TUTORIAL_TEXT_SELECT_SQL, out texts, ReadTutorialTextDataModel);
	}

	/// <summary>
	/// Only column 1, the message, is returned; the id column is not read.
	/// </summary>
	private string ReadHelpMessageDataModel(SqliteDataReader reader)
	{
		return reader.GetString(1);
	}

	/// <summary>
	/// The key is quoted and escaped; GetSingle hands back the message string.
	/// </summary>
	public Error GetSingleHelpMessage(string key, out string message)
	{
		return GetSingle(HELP_MESSAGE_SELECT_SQL + "WHERE id = '" + EscapeSqlString(key) + "'", out message, ReadHelpMessageDataModel);
	}

	/// <summary>
	/// Add throws ArgumentException on a repeated key, so TUTORIAL_KEY_VALUE keys must be unique.
	/// </summary>
	private Dictionary<string, string> ReadTutorialKeyValueDataModel(SqliteDataReader reader)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		do
		{
			dictionary.Add(reader.GetString(0), reader.GetString(1));
		}
		while (reader.Read());
		return dictionary;
	}

	/// <summary>
	/// Null recharge_rate or max_value become 0.
	/// </summary>
	private CurrencyDataModel ReadCurrencyDataModel(SqliteDataReader reader)
	{
		return new CurrencyDataModel {
			name = reader.GetString(0),
			displayName = reader.GetString(1),
			assetName = reader.GetString(2),
			rechargeRate = (!reader.IsDBNull(3) ? reader.GetInt32(3) : 0),
			max = (!reader.IsDBNull(4) ? reader.GetInt32(4) : 0)
		};
	}

	public Error GetAllCurrencies(out List<CurrencyDataModel> currencies)
	{
		return GetList(CURRENCY_SELECT_SQL, out currencies, ReadCurrencyDataModel);
	}

	/// <summary>
	/// Reads one GACHA_OFFERS row. The currency is resolved against CacheManager.CurrenciesDM while
	/// reading, so currencies must be cached first.
	/// </summary>
	private GachaOfferDataModel ReadGachaOfferDataModel(SqliteDataReader reader)
	{
		// In this initializer, IsDBNull(num++) followed by GetX(num - 1) tests a column and then
		// reads that same column, because num has already moved past it.
		int num = 0;
		// currencyName reads column 3 without advancing, and the next member reads the same column
		// again as the lookup key. iapAlternative becomes null for a database null, since DBNull
		// as string gives null. showConfirmationDialog is true only for the exact text yes. A null
		// disabled_prefab_name becomes an empty string, a null summon_limit becomes 0, and the
		// bundle id is shifted by 20000.
		return new GachaOfferDataModel {
			name = reader.GetString(num++),
			displayOrder = reader.GetInt32(num++),
			pointsPerSpin = reader.GetInt32(num++),
			currencyName = reader.GetString(num),
			currencyDM = CacheManager.CurrenciesDM[reader.GetString(num++)],
			maxBatching = reader.GetInt32(num++),
			iapAlternative = reader.GetValue(num++) as string,
			showConfirmationDialog = (reader.GetString(num++) == "yes"),
			visuals = reader.GetString(num++),
			prefabName = reader.GetString(num++),
			disabledPrefabName = (!reader.IsDBNull(num++)) ? reader.GetString(num - 1) : string.Empty,
			summonLimit = ((!reader.IsDBNull(num++)) ? reader.GetInt32(num - 1) : 0),
			bundleId = reader.GetInt32(num++) + 20000
		};
	}

	public Error GetAllGachaOffers(out List<GachaOfferDataModel> gachaOffers)
	{
		return GetList(GACHA_OFFER_SELECT_SQL + "ORDER BY bundle_id ASC", out gachaOffers, ReadGachaOfferDataModel);
	}

	private GeneralOfferDataModel ReadGeneralOfferDataModel(SqliteDataReader reader)
	{
		int num = 0;
		// costCurrencyName and costCurrencyDM share column 5 the same way as in the gacha reader.
		// Unlike there, a null disabled_prefab_name stays null. Reward currencies two to four may
		// be null; the first is read with GetString. The bundle id is shifted by 120000, so a
		// stored 3 becomes 120003.
		return new GeneralOfferDataModel {
			name = reader.GetString(num++),
			displayName = reader.GetString(num++),
			storeId = reader.GetString(num++),
			displayOrder = reader.GetInt32(num++),
			pointsPerSpin = reader.GetInt32(num++),
			costCurrencyName = reader.GetString(num),
			costCurrencyDM = CacheManager.CurrenciesDM[reader.GetString(num++)],
			maxBatching = reader.GetInt32(num++),
			iapAlternative = reader.GetValue(num++) as string,
			showConfirmationDialog = (reader.GetString(num++) == "yes"),
			visuals = reader.GetString(num++),
			prefabName = reader.GetString(num++),
			disabledPrefabName = reader.GetValue(num++) as string,
			summonLimit = ((!reader.IsDBNull(num++)) ? reader.GetInt32(num - 1) : 0),
			bundleId = reader.GetInt32(num++) + 120000,
			rewardCurrencyName1 = reader.GetString(num++),
			rewardCurrencyName2 = (reader.GetValue(num++) as string),
			rewardCurrencyName3 = (reader.GetValue(num++) as string),
			rewardCurrencyName4 = (reader.GetValue(num++) as string),
			finalPopupTitle = reader.GetString(num++),
			finalPopupText = reader.GetString(num++)
		};
	}

	public Error GetAllGeneralOffers(out List<GeneralOfferDataModel> generalOffers)
	{
		return GetList(GENERAL_OFFER_SELECT_SQL + "ORDER BY bundle_id ASC", out generalOffers, ReadGeneralOfferDataModel);
	}

	private StoreDataModel ReadStoreDataModel(SqliteDataReader reader)
	{
		int num = 0;
		return new StoreDataModel {
			id = reader.GetString(num++),
			title = reader.GetString(num++)
		};
	}

	public Error GetAllStores(out List<StoreDataModel> stores)
	{
		return GetList(STORE_SELECT_SQL, out stores, ReadStoreDataModel);
	}

	/// <summary>
	/// Reads one raid boss row of thirty-three columns, with the boss hit points as Int64. The card
	/// model at the end gets only asset name, bundle id and focus values, with no clamping and no
	/// bundle offset, unlike ReadCardDataModel.
	/// </summary>
	private RaidBossDataModel ReadRaidBossDataModel(SqliteDataReader reader)
	{
		int num = 0;
		RaidBossDataModel m;
		// The first reward in the mvp and team player lists uses the multiplier column as its
		// quantity under the event point currency name; the second uses the named currency and an
		// integer amount.
		m = new RaidBossDataModel {
			id = reader.GetInt32(num++),
			name = reader.GetString(num++),
			level = reader.GetInt32(num++),
			teamBonusUserCount = reader.GetInt32(num++),
			health = reader.GetInt64(num++),
			attack = reader.GetInt32(num++),
			environmentId = reader.GetString(num++),
			battleTime = reader.GetInt32(num++),
			weakPointShowTime = reader.GetFloat(num++),
			weakPointMin = reader.GetInt32(num++),
			weakPointMax = reader.GetInt32(num++),
			earthFrequency = reader.GetFloat(num++),
			waterFrequency = reader.GetFloat(num++),
			fireFrequency = reader.GetFloat(num++),
			deathFrequency = reader.GetFloat(num++),
			eventPointReward = new RewardDataModel
			{
				type = RewardDataModel.Type.Currency,
				name = EventPointsManager.Config.eventPointCurrencyName,
				quantity = reader.GetFloat(num++)
			},
			mvpRewards = new List<RewardDataModel>
			{
				new RewardDataModel
				{
					type = RewardDataModel.Type.Currency,
					name = EventPointsManager.Config.eventPointCurrencyName,
					quantity = reader.GetFloat(num++)
				},
				new RewardDataModel
				{
					type = RewardDataModel.Type.Currency,
					name = reader.GetString(num++),
					quantity = reader.GetInt32(num++)
				}
			},
			teamPlayerRewards = new List<RewardDataModel>
			{
				new RewardDataModel
				{
					type = RewardDataModel.Type.Currency,
					name = EventPointsManager.Config.eventPointCurrencyName,
					quantity = reader.GetFloat(num++)
				},
				new RewardDataModel
				{
					type = RewardDataModel.Type.Currency,
					name = reader.GetString(num++),
					quantity = reader.GetInt32(num++)
				}
			},
			scoutRewards = new List<RewardDataModel>
			{
				new RewardDataModel
				{
					type = RewardDataModel.Type.Currency,
					name = reader.GetString(num++),
					quantity = reader.GetInt32(num++)
				}
			},
			attackerRewards = new List<RewardDataModel>
			{
				new RewardDataModel
				{
					type = RewardDataModel.Type.Currency,
					name = reader.GetString(num++),
					quantity = reader.GetInt32(num++)
				}
			},
			finisherRewards = new List<RewardDataModel>
			{
				new RewardDataModel
				{
					type = RewardDataModel.Type.Currency,
					name = reader.GetString(num++),
					quantity = reader.GetInt32(num++)
				}
			},
			cardDM = new CardDataModel
			{
				assetName = reader.GetString(num++),
				bundleId = reader.GetInt32(num++),
				focusX = reader.GetFloat(num++),
				focusY = reader.GetFloat(num++),
				focusSize = reader.GetFloat(num++),
			}
		};
		// The card model built for the boss keeps the boss name, so card-based UI can show it.
		m.cardDM.name = m.name;
		return m;
	}

	public Error GetRaidBoss(int id, out RaidBossDataModel raidBossDataModel)
	{
		return GetSingle(RAID_BOSS_SELECT_SQL
            + "WHERE rb.id = " + id, out raidBossDataModel, ReadRaidBossDataModel);
	}
	
	/// <summary>
	/// Same IN list building as GetSomeCards, but with no ORDER BY, so result order is not fixed.
	/// </summary>
	public Error GetSomeRaidBosses(IList<int> ids, out List<RaidBossDataModel> cards)
	{
		if(ids.Count == 0) {
			cards = new List<RaidBossDataModel>();
			return null;
		}
		
		StringBuilder builder = new StringBuilder(RAID_BOSS_SELECT_SQL);
		builder.Append(" WHERE rb.id IN (");
		
		for(int i = 0; i < ids.Count; ++i) {
			builder.Append(ids[i]);
			builder.Append(",");
		}
		// remove the last ","
		builder.Remove(builder.Length - 1, 1);
		builder.Append(")");
		
		return GetList<RaidBossDataModel>(builder.ToString(), out cards, ReadRaidBossDataModel);
	}

	/// <summary>
	/// Unknown keys are skipped; a missing key leaves its field as the constructor set it.
	/// </summary>
	private RaidBossConfigDataModel ReadRaidBossConfigDataModel(SqliteDataReader reader)
	{
		RaidBossConfigDataModel raidBossConfigDataModel = new RaidBossConfigDataModel();
		do
		{
			string key = reader.GetString(0);
			switch (key)
			{
			case "bosses-list-refresh-interval":
				raidBossConfigDataModel.bossesRefreshInterval = Convert.ToSingle(reader.GetString(1));
				break;
			case "energy-potion-iap":
				raidBossConfigDataModel.energyPotionIAP = reader.GetString(1);
				break;
			}
		}
		while (reader.Read());
		return raidBossConfigDataModel;
	}

	private EventPointsConfigDataModel ReadEventPointsConfigDataModel(SqliteDataReader reader)
	{
		EventPointsConfigDataModel result = new EventPointsConfigDataModel();
		do
		{
			string key = reader.GetString(0);
			switch (key)
			{
			case "event-point-currency":
				result.eventPointCurrencyName = reader.GetString(1);
				break;
			case "event-leaderboard-currency":
				result.eventLeaderboardCurrencyName = reader.GetString(1);
				break;
			}
		}
		while (reader.Read());

		return result;
	}

	/// <summary>
	/// If ParseEnum returns null, as ReadTutorialTextDataModel allows for, the unboxing cast to
	/// RewardDataModel.Type throws and the read fails.
	/// </summary>
	private EventPointsRewardDataModel ReadEventPointsRewardDataModel(SqliteDataReader reader)
	{
		RewardDataModel.Type type = (RewardDataModel.Type)(ParseUtility.ParseEnum(typeof(RewardDataModel.Type), reader.GetString(1)));
		string name = reader.GetString(2);
		CardDataModel cardDM = null;
		if(type == RewardDataModel.Type.Card) {
			// Card rewards store the card id in the name column. A failed lookup fails the read.
			Error error = this.GetSingleCard(Convert.ToInt32(name), out cardDM);
			if (error != null)
				throw new Exception(error.message);
		}
		return new EventPointsRewardDataModel {
			requiredPts = reader.GetInt32(0),
			type = type,
			name = name,
			quantity = reader.GetInt32(3),
			cardDM = cardDM
		};
	}

	/// <summary>
	/// Shifted by 40000; a stored 5 becomes 40005.
	/// </summary>
	private EnvironmentAssetDataModel ReadEnvironmentAssetDataModel(SqliteDataReader reader)
	{
		int num = 0;
		return new EnvironmentAssetDataModel {
			environmentName = reader.GetString(num++),
			bundleId = reader.GetInt32(num++) + 40000,
			bundlePriority = reader.GetInt32(num++)
		};
	}

	public Error GetAllEnvironmentAssets(out List<EnvironmentAssetDataModel> data)
	{
		return GetList(ENVIRONMENT_SELECT_SQL + "ORDER BY bundle_id ASC", out data, ReadEnvironmentAssetDataModel);
	}
	
	/// <summary>
	/// Matches on the quoted, escaped environment name.
	/// </summary>
	public Error GetSingleEnvironmentAsset(string id, out EnvironmentAssetDataModel m)
	{
		return GetSingle(ENVIRONMENT_SELECT_SQL + " where environment_name='" + EscapeSqlString(id) + "'", out m, ReadEnvironmentAssetDataModel);
	}

	/// <summary>
	/// float.Parse reads by the current culture and throws on a bad value, failing the read;
	/// unknown keys are skipped.
	/// </summary>
	private SpecialDungeonConfigDataModel ReadSpecialDungeonConfigDataModel(SqliteDataReader reader)
	{
		SpecialDungeonConfigDataModel result = new SpecialDungeonConfigDataModel();
		do {
			string name = reader.GetString(0);
			switch(name) {
			case "map-prefab":
				result.mapPrefabName = reader.GetString(1);
				break;
			case "ui-prefab":
				result.overlayPrefabName = reader.GetString(1);
				break;
			case "kill-points-ally-share-factor":
				result.allyKillShareFactor = float.Parse(reader.GetString(1));
				break;
			case "capture-points-ally-share-factor":
				result.allyCaptureShareFactor = float.Parse(reader.GetString(1));
				break;
			case "premium-capture-iap":
				result.premiumCaptureIAP = reader.GetString(1);
				break;
			default:
				break;
			}
		} while(reader.Read());
		return result;
	}

	public Error GetSpecialDungeonConfig(out SpecialDungeonConfigDataModel m)
	{
		return GetSingle(SPECIAL_DUNGEON_CONFIG_SELECT_SQL, out m, ReadSpecialDungeonConfigDataModel);
	}

	/// <summary>
	/// Reads the nine columns of SPECIAL_DUNGEON_MISSION_SELECT_SQL; floor takes f.floor_index and
	/// affinity is cast from its int.
	/// </summary>
	private SpecialDungeonMissionDataModel ReadSpecialDungeonMissionDataModel(SqliteDataReader reader)
	{
		int num = 0;
		return new SpecialDungeonMissionDataModel {
			id = reader.GetInt32(num++),
			dungeonName = reader.GetString(num++),
			floor = reader.GetInt32(num++),
			numFloors = reader.GetInt32(num++),
			chapter = reader.GetInt32(num++),
			numChapters = reader.GetInt32(num++),
			environment = reader.GetString(num++),
			affinity = (Affinity)reader.GetInt32(num++),
			energyCost = reader.GetInt32(num++)
		};
	}

	public Error GetSingleSpecialDungeonMission(int id, out SpecialDungeonMissionDataModel m)
	{
		// The int id is compared as a quoted string, and SQLite type affinity still lets it match
		// the integer id.
		return GetSingle(SPECIAL_DUNGEON_MISSION_SELECT_SQL + " where m.id='" + id + "'", out m, ReadSpecialDungeonMissionDataModel);
	}

	/// <summary>
	/// Holds only the next mission id; the chapter the query also returns is not kept.
	/// </summary>
	public class NextDungeon
	{
		public int mission;
	}

	private NextDungeon ReadNextDungeon(SqliteDataReader reader)
	{
		NextDungeon result = new NextDungeon();
		result.mission = reader.GetInt32(0);
		return result;
	}

	/// <summary>
	/// Every question mark in the query text is replaced, and the text holds only one.
	/// </summary>
	public Error GetNextSpecialDungeonMission(int curMission, out NextDungeon nextMission)
	{
		// The "?" is replaced by text rather than bound as a parameter. The id is an int, so only
		// digits are inserted.
		return GetSingle(NEXT_SPECIAL_DUNGEON_MISSION_SQL.Replace("?", "'" + curMission + "'"), out nextMission, ReadNextDungeon);
	}

	/// <summary>
	/// Pairs a dungeon id, read as text, with its name for the specialDungeonNames cache.
	/// </summary>
	protected class DungeonInfo
	{
		public string key;

		public string name;
	}

	private DungeonInfo ReadSpecialDungeonInfo(SqliteDataReader reader)
	{
		int num = 0;
		return new DungeonInfo {
			key = reader.GetString(num++),
			name = reader.GetString(num++)
		};
	}

	protected Error GetAllSpecialDungeonInfo(out List<DungeonInfo> m)
	{
		return GetList(SPECIAL_DUNGEON_ATTRIBUTES_SELECT_SQL, out m, ReadSpecialDungeonInfo);
	}

	/// <summary>
	/// The indexer lets a repeated type_id keep the last row.
	/// </summary>
	private Dictionary<int, EliteCardsTypeDataModel> ReadEliteCardsTypeDataModel(SqliteDataReader reader)
	{
		Dictionary<int, EliteCardsTypeDataModel> result = new Dictionary<int, EliteCardsTypeDataModel>();
		do {
			int num = 0;
			EliteCardsTypeDataModel cardsTypeDataModel = new EliteCardsTypeDataModel() {
				typeId = reader.GetInt32(num++),
				multiplier = reader.GetFloat(num++),
				assetName = reader.GetString(num++),
				title = reader.GetString(num++),
				description = reader.GetString(num++)
			};
			result[cardsTypeDataModel.typeId] = cardsTypeDataModel;
		} while(reader.Read());
		return result;
	}

	private Dictionary<int, int> ReadEliteCardsActiveDataModel(SqliteDataReader reader)
	{
		Dictionary<int, int> result = new Dictionary<int, int>();
		do {
			// The card id (column 1) becomes the key and the type id (column 0) the value. If the
			// same card appears more than once, the last row wins.
			result[reader.GetInt32(1)] = reader.GetInt32(0);
		} while(reader.Read());
		return result;
	}

	/// <summary>
	/// Unknown keys are skipped. int.Parse throws on a non-numeric wave or delay value, which fails
	/// the read.
	/// </summary>
	private FriendInviteConfigDataModel ReadFriendInviteConfigDataModel(SqliteDataReader reader)
	{
		FriendInviteConfigDataModel result = new FriendInviteConfigDataModel();
		do {
			string name = reader.GetString(0);
			switch(name) {
			case "prefab-name-input":
				result.inputPrefabName = reader.GetString(1);
				break;
			case "prefab-name-share":
				result.sharePrefabName = reader.GetString(1);
				break;
			case "message-input-success":
				result.inputSuccessMessage = reader.GetString(1);
				break;
			case "text-twitter":
				result.twitterMessage = reader.GetString(1);
				break;
			case "subject-email":
				result.emailSubject = reader.GetString(1);
				break;
			case "text-email":
				result.emailMessage = reader.GetString(1);
				break;
			case "text-sms":
				result.smsMessage = reader.GetString(1);
				break;
			case "app-store-link":
				break;
			// Only the google-play link is stored, and app-store-link is ignored. The same applies
			// to the ios delay, which is skipped.
			case "google-play-link":
				// The link text is stored in the field named appStoreLink.
				result.appStoreLink = reader.GetString(1);
				break;
			case "invite-question-wave":
				result.inviteQuestionWave = int.Parse(reader.GetString(1));
				break;
			case "invite-question-title":
				result.inviteQuestionTitle = reader.GetString(1);
				break;
			case "invite-question-message":
				result.inviteQuestionMessage = reader.GetString(1);
				break;
			case "invite-question-delay-ios":
				break;
			case "invite-question-delay-droid":
				// Any nonzero value turns the delay on.
				result.delayFriendQuestion = !(int.Parse(reader.GetString(1)) == 0);
				break;
			default:
				break;
			}
		} while(reader.Read());
		return result;
	}

	public Error GetFriendInviteConfig(out FriendInviteConfigDataModel m)
	{
		return GetSingle(FRIEND_INVITE_CONFIG_SELECT_SQL, out m, ReadFriendInviteConfigDataModel);
	}

	/// <summary>
	/// Reads one reward group starting at column i and leaves i three columns further on in both
	/// branches. Groups start at columns 4, 7 and 10. A non-null group copies the shared fields
	/// from core into a new model.
	/// </summary>
	private FriendInviteRewardDataModel ReadFriendInviteRewardDataModelPart(SqliteDataReader reader, ref int i, FriendInviteRewardDataModel core)
	{
		// When a reward's type column is null, all three of its columns (type, name, count) are
		// skipped. This keeps the caller's index aligned for the next reward.
		if(reader.IsDBNull(i)) {
			i += 3;
			return null;
		}
		FriendInviteRewardDataModel all = new FriendInviteRewardDataModel{
			title = core.title,
			subtitle = core.subtitle,
			conditionType = core.conditionType,
			conditionCount = core.conditionCount
		};
		all.type = (RewardDataModel.Type)(ParseUtility.ParseEnum(typeof(RewardDataModel.Type), reader.GetString(i++)));
		all.name = reader.GetString(i++);
		// The count is read as text and converted, so the column must hold a number as a string or
		// a number that can be converted to one.
		all.quantity = Convert.ToInt32(reader.GetString(i++));
		if(all.type == RewardDataModel.Type.Card) {
			Error error = this.GetSingleCard(Convert.ToInt32(all.name), out all.cardDM);
			if (error != null)
				throw new Exception(error.message);
		}
		return all;
	}

	/// <summary>
	/// Each row yields zero to three list entries, one per non-null reward group; the core model is
	/// only a template and is never added itself.
	/// </summary>
	private List<FriendInviteRewardDataModel> ReadFriendInviteRewardDataModel(SqliteDataReader reader)
	{
		List<FriendInviteRewardDataModel> result = new List<FriendInviteRewardDataModel>();
		do {
			int num = 0;
			FriendInviteRewardDataModel core = new FriendInviteRewardDataModel {
				title = reader.GetString(num++),
				subtitle = reader.GetString(num++),
				conditionType = (FriendInviteRewardDataModel.Condition)(ParseUtility.ParseEnum(typeof(FriendInviteRewardDataModel.Condition), reader.GetString(num++))),
				conditionCount = reader.GetInt32(num++)
			};
            FriendInviteRewardDataModel one = this.ReadFriendInviteRewardDataModelPart(reader, ref num, core);
            if(one != null) {
                result.Add(one);
            }
            one = this.ReadFriendInviteRewardDataModelPart(reader, ref num, core);
            if(one != null) {
                result.Add(one);
            }
            one = this.ReadFriendInviteRewardDataModelPart(reader, ref num, core);
            if(one != null) {
                result.Add(one);
            }
		} while(reader.Read());
		return result;
	}

	public Error GetAllFriendInviteRewards(out List<FriendInviteRewardDataModel> m)
	{
		// GetSingle is used with a reader that loops over every row itself. The result is one list
		// that holds up to three rewards per row.
		return GetSingle(FRIEND_INVITE_REWARDS_SELECT_SQL, out m, ReadFriendInviteRewardDataModel);
	}
	
	/// <summary>
	/// Reads twenty columns. The context text naming the row id is passed to both ParseEnumEx
	/// calls. flyoffLabel takes the joined skill name, and the bundle id is shifted by 110000.
	/// </summary>
	private SkillEffectDataModel ReadSkillEffectDataModel(SqliteDataReader reader)
	{
		int i = 0;
		int id = reader.GetInt32(i++);
		string context = "SkillEffect ID " + id.ToString();
		return new SkillEffectDataModel {
			id = id,
			flyoffLabel = reader.GetString(i++),
			priority = reader.GetInt32(i++),
			activateProbability = reader.GetFloat(i++),
			activatePainPoint = reader.GetInt32(i++),
			func = reader.GetString(i++),
			funcArg1 = reader.GetFloat(i++),
			funcArg2 = reader.GetFloat(i++),
			funcArg3 = reader.GetFloat(i++),
			funcArg4 = reader.GetFloat(i++),
			bundleId = reader.GetInt32(i++) + 110000,
			activateType = ParseUtility.ParseEnumEx<SkillEffectDataModel.ActivateType>(reader.GetString(i++), context),
			range = ParseUtility.ParseEnumEx<SkillEffectDataModel.Range>(reader.GetString(i++), context),
			activateEffect = reader.GetString(i++),
			casterEffect = reader.GetString(i++),
			orbCoreEffect = reader.GetString(i++),
			orbTrailEffect = reader.GetString(i++),
			orbExplodeEffect = reader.GetString(i++),
			targetEffect = reader.GetString(i++),
			idleEffect = reader.GetString(i++)
		};
	}
	
	/// <summary>
	/// Example: card fox at level 5 with enemies a and b yields where user_card_key='fox' and
	/// 5&gt;=min_card_level and 5&lt;=max_card_level and IFNULL(enemy_key,'') in ('a','b'), highest
	/// priority first. A null enemy_key counts as an empty string, so it matches only when an empty
	/// key is in the list.
	/// </summary>
	public Error GetSkillEffectDataModelsForCard(string cardKey, int cardLevel, string[] potentialEnemyKeys, out List<SkillEffectDataModel> list)
	{
		// Each enemy key is escaped and joined into a quoted IN list. An empty array produces ('')
		// and matches only rows where enemy_key is null or empty.
		var potentialEnemies = String.Join("','", Array.ConvertAll(potentialEnemyKeys, EscapeSqlString));
		return GetList(SKILL_EFFECT_SELECT_SQL +
		" where user_card_key='" + EscapeSqlString(cardKey) + "' and " + cardLevel + ">=min_card_level and " + cardLevel + "<=max_card_level and IFNULL(enemy_key,'') in ('" + potentialEnemies + "') ORDER BY priority DESC", out list, ReadSkillEffectDataModel);
	}
	
	/// <summary>
	/// Ordered by the stored bundle_id, before the reader adds its offset.
	/// </summary>
	public Error GetAllSkillEffectDataModels(out List<SkillEffectDataModel> list)
	{
		return GetList(SKILL_EFFECT_SELECT_SQL + " ORDER BY bundle_id", out list, ReadSkillEffectDataModel);
	}
	
	/// <summary>
	/// Wraps the misses count so a Read method can return it through GetSingle.
	/// </summary>
	private class CurrentPainPointValue
	{
		public int current;
	}

	private CurrentPainPointValue ReadCurrentPainPointValue(SqliteDataReader reader)
	{
		return new CurrentPainPointValue {
			current = reader.GetInt32(0)
		};
	}
	
	/// <summary>
	/// Reads the stored miss count for one card and skill effect pair.
	/// </summary>
	public Error GetSkillPainPointCount(string userCardId, int skillEffectId, out int current)
	{
		CurrentPainPointValue value;
		var result = GetSingle(
			"SELECT misses FROM SKILL_PAIN_POINTS " +
			"WHERE user_card_id='" + EscapeSqlString(userCardId) + "' AND skill_effect_id=" + skillEffectId,
			out value, ReadCurrentPainPointValue);
		// On error, current is set to 0 so the out parameter is always assigned.
		if(result != null) {
			current = 0;
			return result;
		}
		current = value.current;
		return result;
	}
	
	/// <summary>
	/// INSERT OR REPLACE replaces an existing row only when the table has a unique key over the
	/// card and effect columns; the nested IFNULL reads the old count before the write.
	/// </summary>
	public Error UpsertSkillPainPoint(string userCardId, int skillEffectId, out int current)
	{
		CurrentPainPointValue value;
		// The insert sets misses to the old count + 1, or to 1 when there is no row yet. The
		// SELECT that follows in the same batch returns the new value. Example: a stored 3 becomes
		// 4.
		var result = GetSingle(
			@"INSERT OR REPLACE INTO SKILL_PAIN_POINTS ( user_card_id, skill_effect_id, misses ) 
				VALUES ( '" + EscapeSqlString(userCardId) + "', " + skillEffectId + @", (
					SELECT IFNULL((SELECT misses+1 FROM SKILL_PAIN_POINTS " +
					"WHERE user_card_id='" + EscapeSqlString(userCardId) + "' AND skill_effect_id=" + skillEffectId + "),1))); " +
			@"SELECT misses FROM SKILL_PAIN_POINTS " +
				"WHERE user_card_id='" + EscapeSqlString(userCardId) + "' AND skill_effect_id=" + skillEffectId,
			out value, ReadCurrentPainPointValue);
		if(result != null) {
			current = 0;
			return result;
		}
		current = value.current;
		return result;
	}

	/// <summary>
	/// Returns every card, with no WHERE or ORDER BY.
	/// </summary>
	public Error GetAllCards(out List<CardDataModel> cards)
	{
		return GetList(CARDS_SELECT_SQL, out cards, ReadCardDataModel);
	}

	public Error GetAllSpecialDungeonMissions(out List<SpecialDungeonMissionDataModel> missions)
	{
		return GetList(SPECIAL_DUNGEON_MISSION_SELECT_SQL, out missions, ReadSpecialDungeonMissionDataModel);
	}

	/// <summary>
	/// Bundle ids here are returned as stored, with no offset.
	/// </summary>
	private LoadingPrefabDataModel ReadLoadingPrefabDataModel(SqliteDataReader reader)
	{
		return new LoadingPrefabDataModel {
			prefabName = reader.GetString(0),
			bundleId = reader.GetInt32(1)
		};
	}

	public Error GetAllLoadingPrefabs(out List<LoadingPrefabDataModel> prefabs)
	{
		return GetList("SELECT prefab_name, bundle_id FROM LOADING_PREFABS", out prefabs, ReadLoadingPrefabDataModel);
	}

	/// <summary>
	/// id is read as text, and the bundle id has no offset.
	/// </summary>
	private CardParticlePrefabDataModel ReadCardParticlePrefabDataModel(SqliteDataReader reader)
	{
		return new CardParticlePrefabDataModel {
			id = reader.GetString(0),
			prefabName = reader.GetString(1),
			bundleId = reader.GetInt32(2)
		};
	}

	public Error GetAllCardParticlePrefabs(out List<CardParticlePrefabDataModel> prefabs)
	{
		return GetList("SELECT id, prefab_name, bundle_id FROM CARD_PARTICLE_PREFABS", out prefabs, ReadCardParticlePrefabDataModel);
	}

	/// <summary>
	/// Only the English value is read into engValue.
	/// </summary>
	private LocalizationDataModel ReadLocalizationDataModel(SqliteDataReader reader)
	{
		return new LocalizationDataModel {
			key = reader.GetString(0),
			engValue = reader.GetString(1)
		};
	}

	public Error GetAllLocalizations(out List<LocalizationDataModel> texts)
	{
		return GetList("SELECT key, eng_value FROM LOCALIZATION", out texts, ReadLocalizationDataModel);
	}
}
