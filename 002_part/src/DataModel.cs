using System.Collections.Generic;

/// <summary>
/// The game data the screens read. The cached tables are read from CacheManager; the rest is
/// loaded once at the start by Load.
/// </summary>
public class DataModel
{
	public static DataModel current;

	public Dictionary<int, CardDataModel> cardDMsById = new Dictionary<int, CardDataModel>();
	public Dictionary<int, SpecialDungeonMissionDataModel> specialDungeonMissionDMsById = new Dictionary<int, SpecialDungeonMissionDataModel>();
	public LoadingPrefabDataModel[] loadingPrefabDMs;
	public List<CardParticlePrefabDataModel> cardParticlePrefabDMs;
	public Dictionary<string, LocalizationDataModel> localizationDM = new Dictionary<string, LocalizationDataModel>();

	public ConstantsDataModel constantsDM
	{
		get { return CacheManager.constants; }
	}

	public MoreMenuDataModel moreMenuDM
	{
		get { return CacheManager.moreMenuDM; }
	}

	public Dictionary<string, string> specialDungeonNamesDM
	{
		get { return CacheManager.specialDungeonNames; }
	}

	/// <summary>
	/// Loads from a connected database and makes the result current; null on success.
	/// </summary>
	public static Error Load(DataModelAccess dma)
	{
		DataModel m = new DataModel();
		List<CardDataModel> cards = null;
		List<SpecialDungeonMissionDataModel> missions = null;
		List<LoadingPrefabDataModel> prefabs = null;
		List<LocalizationDataModel> texts = null;
		Error error = dma.GetAllCards(out cards) ?? dma.GetAllSpecialDungeonMissions(out missions)
			?? dma.GetAllLoadingPrefabs(out prefabs) ?? dma.GetAllCardParticlePrefabs(out m.cardParticlePrefabDMs)
			?? dma.GetAllLocalizations(out texts);
		if (error != null)
		{
			return error;
		}
		cards.ForEach(c => m.cardDMsById[c.id] = c);
		missions.ForEach(d => m.specialDungeonMissionDMsById[d.id] = d);
		texts.ForEach(t => m.localizationDM[t.key] = t);
		m.loadingPrefabDMs = prefabs.ToArray();
		current = m;
		return null;
	}
}
