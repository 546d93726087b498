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
	public DataModelAccess access;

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
	/// Loads from a connected database and makes the result current; null on success. The database
	/// stays open in access for what screens read later.
	/// </summary>
	public static Error Load(DataModelAccess dma)
	{
		DataModel m = new DataModel();
		List<CardDataModel> cards;
		Error error = dma.GetAllCards(out cards);
		if (error != null)
		{
			return error;
		}
		List<SpecialDungeonMissionDataModel> missions;
		error = dma.GetAllSpecialDungeonMissions(out missions);
		if (error != null)
		{
			return error;
		}
		List<LoadingPrefabDataModel> prefabs;
		error = dma.GetAllLoadingPrefabs(out prefabs);
		if (error != null)
		{
			return error;
		}
		error = dma.GetAllCardParticlePrefabs(out m.cardParticlePrefabDMs);
		if (error != null)
		{
			return error;
		}
		List<LocalizationDataModel> texts;
		error = dma.GetAllLocalizations(out texts);
		if (error != null)
		{
			return error;
		}
		foreach (CardDataModel card in cards)
		{
			m.cardDMsById[card.id] = card;
		}
		foreach (SpecialDungeonMissionDataModel mission in missions)
		{
			m.specialDungeonMissionDMsById[mission.id] = mission;
		}
		foreach (LocalizationDataModel text in texts)
		{
			m.localizationDM[text.key] = text;
		}
		m.loadingPrefabDMs = prefabs.ToArray();
		m.access = dma;
		current = m;
		return null;
	}
}
