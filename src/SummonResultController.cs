using UnityEngine;

/// <summary>
/// The summon result screen: tapping a card opens its details panel.
/// </summary>
public class SummonResultController : MonoBehaviour
{
	public GameObject detailsPanel;
	public UILabel cardNameLabel;

	public void ShowCardDetails(UserCard card)
	{
		cardNameLabel.text = card.cardDM.name;
		detailsPanel.SetActive(true);
	}
}
