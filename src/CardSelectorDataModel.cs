using System.Collections.Generic;

/// <summary>
/// What the card selector scene offers: the cards, how many may be picked, its button, the card
/// being replaced and the scene that follows.
/// </summary>
public class CardSelectorDataModel : SceneDataModel
{
	public enum Mode
	{
		ForSocialRaidboss
	}

	public List<UserCard> selected;
	public int maxSelections;
	public List<UserCard> cards;
	public Mode mode;
	public string buttonLabel;
	public bool buttonCentered;
	public UserCard previousCard;
	public SceneTransitionManager.Scene nextScene;
	public bool keepOnStack;

	public void SetupCards(List<UserCard> selected, int maxSelections, List<UserCard> cards, Mode mode)
	{
		this.selected = selected;
		this.maxSelections = maxSelections;
		this.cards = cards;
		this.mode = mode;
	}

	public void SetupAppearance(string buttonLabel = "OK", bool buttonCentered = false)
	{
		this.buttonLabel = buttonLabel;
		this.buttonCentered = buttonCentered;
	}

	public void SetPreviousCard(UserCard card)
	{
		previousCard = card;
	}

	public void SetupTransition(SceneTransitionManager.Scene nextScene, bool keepOnStack)
	{
		this.nextScene = nextScene;
		this.keepOnStack = keepOnStack;
	}
}
