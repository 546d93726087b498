using System.Collections.Generic;
using System.Text.Json.Serialization;

/// <summary>
/// A card the player owns. cardDM is looked up by cardId unless it was set.
/// </summary>
public class UserCard
{
	public long id;
	public int cardId;
	public bool equipped;

	private CardDataModel _cardDM;

	[JsonIgnore]
	public CardDataModel cardDM
	{
		get
		{
			if (_cardDM == null)
				DataModel.current.cardDMsById.TryGetValue(cardId, out _cardDM);
			return _cardDM;
		}
		set { _cardDM = value; }
	}
}

/// <summary>
/// A deck: ChangeDeckNamePopupController.DECK_SIZE slots of owned card ids (0 is an empty slot), three
/// squads of a leader and two followers.
/// </summary>
public class UserDeck
{
	public string name;
	public List<long> cards = new List<long>();
}
