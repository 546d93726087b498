using UnityEngine;

/// <summary>
/// The card selector screen, set up from the CardSelectorDataModel it was pushed with: its proceed
/// button works only while a card is selected.
/// </summary>
public class CardSelectorController : MonoBehaviour
{
	public CardSelectorList cardList;
	public ButtonController proceedButton;

	private CardSelectorDataModel model;

	/// <summary>
	/// A centred button moves to the middle of the screen.
	/// </summary>
	void Start()
	{
		model = SceneTransitionManager.CurrentSceneDM as CardSelectorDataModel;
		cardList.SetPrevCard(model.previousCard);
		cardList.SetUserCards(model.cards.ToArray(), model.maxSelections);
		proceedButton.GetComponentInChildren<UILabel>().text = model.buttonLabel;
		if (model.buttonCentered)
		{
			Vector3 position = proceedButton.transform.localPosition;
			proceedButton.transform.localPosition = new Vector3(0f, position.y, position.z);
		}
		SelectionChanged();
	}

	public void SelectionChanged()
	{
		proceedButton.Enable(cardList.GetSelectedUserCards().Count > 0);
	}

	/// <summary>
	/// The selection goes in the model's selected, and the next scene gets the model as its payload.
	/// </summary>
	void OnProceedButton()
	{
		model.selected = cardList.GetSelectedUserCards();
		SceneTransitionManager.PushToScene(model.nextScene, new SceneDataModel { payload = model }, model.keepOnStack);
	}
}
