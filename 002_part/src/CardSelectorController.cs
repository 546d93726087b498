using UnityEngine;

/// <summary>
/// The card selector screen: its proceed button works only while a card is selected.
/// </summary>
public class CardSelectorController : MonoBehaviour
{
	public CardSelectorList cardList;
	public ButtonController proceedButton;

	public void SelectionChanged()
	{
		proceedButton.Enable(cardList.GetSelectedUserCards().Count > 0);
	}
}
