using System;
using UnityEngine;

/// <summary>
/// One card row. A click on a selectable row runs selectAction; the row marks the kind of card it
/// would replace (SetPrevCard) and whether it is selected.
/// </summary>
public class CardSliceListItem : MonoBehaviour
{
	public UILabel nameLabel;
	public UISprite cardSprite;
	public GameObject selectedIndicator;
	public GameObject previousIndicator;
	public float height = 100f;

	public Action<CardSliceListItem> selectAction;

	private UserCard userCard;
	private UserCard prevCard;
	private bool selectable = true;

	public float GetHeight()
	{
		return height;
	}

	public void SetPrevCard(UserCard prevCard)
	{
		this.prevCard = prevCard;
	}

	public void ChangeUserCard(UserCard userCard)
	{
		this.userCard = userCard;
		nameLabel.text = userCard.cardDM.name;
		cardSprite.spriteName = userCard.cardDM.assetName;
		previousIndicator.SetActive(prevCard != null && userCard.cardDM == prevCard.cardDM);
	}

	public UserCard GetUserCard()
	{
		return userCard;
	}

	public void SetSelected(bool selected)
	{
		selectedIndicator.SetActive(selected);
	}

	public void SetSelectable(bool selectable)
	{
		this.selectable = selectable;
	}

	void OnClick()
	{
		if (selectable && selectAction != null)
			selectAction(this);
	}
}
