using System;
using System.Collections.Generic;

/// <summary>
/// The player's profile as the server sends it. Energy, potions and spins are derived from the stored
/// values and the cached data models.
/// </summary>
public class UserProfile
{
	public enum DECK_PURPOSES { MASTER, NORMAL_MISSION }

	public long id;
	public string nickname;
	public UserStats stats = new UserStats();
	public EventState eventState = new EventState();
	public SocialRaidbossInfo socialRaidboss = new SocialRaidbossInfo();
	public Dictionary<long, UserCard> ownedCards = new Dictionary<long, UserCard>();
	public List<long> equippedCards = new List<long>();
	public List<UserDeck> decks = new List<UserDeck>();
	public Dictionary<DECK_PURPOSES, int> deckFor = new Dictionary<DECK_PURPOSES, int>();
	public int currentDeckIndex;
	public Dictionary<long, long> missionBlockedAllies = new Dictionary<long, long>();
	public List<long> topTen = new List<long>();
	public List<long> invitees = new List<long>();
	public RecommendDeckOptionsPopupController.typeOfSort sortDeck;
	public Dictionary<string, int> currencies = new Dictionary<string, int>();
	// Energy stored by the server at energyTime (ms); it recharges from then on.
	public int energy;
	public long energyTime;
	public int EventPoints;
	public int EventLeaderboardRank;

	/// <summary>
	/// One point each rechargeRate seconds of the energy currency since energyTime, up to its max; energy
	/// already at or above the max stays as it is.
	/// </summary>
	public int Energy
	{
		get
		{
			CurrencyDataModel c = CurrencyDataModel.GetKnown(CurrencyDataModel.KnownType.energy);
			if (energy >= c.max || c.rechargeRate <= 0)
				return energy;
			return (int)Math.Min(c.max, energy + (TimeUtility.UnixTs - energyTime) / (c.rechargeRate * 1000L));
		}
	}

	public int EnergyPotions
	{
		get { return Amount(CurrencyDataModel.KnownType.energyPotion.ToString()); }
	}

	private int Amount(string currency)
	{
		int n;
		return currencies.TryGetValue(currency, out n) ? n : 0;
	}

	public int GetUserDeckFor(DECK_PURPOSES purpose)
	{
		return deckFor[purpose];
	}

	public void SetCurrentDeckIndex(int deck)
	{
		currentDeckIndex = deck;
	}

	// A squad holding followers needs its leader; an empty squad passes, so an empty deck reaches IsDeckEmpty.
	public bool AreLeaderCardsEquipped(int deck)
	{
		List<long> cards = decks[deck].cards;
		for (int i = 0; i < cards.Count; i += 3)
			if (cards[i] == 0 && (cards[i + 1] != 0 || cards[i + 2] != 0))
				return false;
		return true;
	}

	public bool IsDeckEmpty(int deck)
	{
		return decks[deck].cards.TrueForAll(c => c == 0);
	}

	public bool IsDeckAllEquiped(int deck)
	{
		return !decks[deck].cards.Contains(0);
	}

	/// <summary>
	/// Spins the player can pay for in every gacha offer, e.g. 250 friend points at 100 a spin give 2.
	/// </summary>
	public int TotalGachaAvailableSpins()
	{
		int spins = 0;
		foreach (GachaOfferDataModel offer in CacheManager.GachaOffersDM)
			if (offer.pointsPerSpin > 0)
				spins += Amount(offer.currencyName) / offer.pointsPerSpin;
		return spins;
	}
}
