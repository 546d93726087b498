/*
 * Builds one row per user card, with no recycling, under the camera's parent. Each row is stacked
 * rowHeight apart and wired so that selecting it opens the card's details. The scroll position is
 * the camera transform's local y. Drag limits come from the card count and are cached on first
 * use.
 */
using UnityEngine;
using System.Collections.Generic;

public class SummonResultList : UIDraggableCamera {
	public Transform rowPrefab;
	private float rowHeight;

	protected override void Awake(){
	    base.Awake();
		rowHeight = rowPrefab.GetComponent<CardSliceListItem>().GetHeight();
	}
	public void SetUserCards (List<UserCard> cards) {
		this.cards = cards;

		// Row i is centred at y = -(i + 0.5) * rowHeight. With a rowHeight of 80, row 2 sits at
		// -200.
		float half = rowHeight/2.0f;
		UIDraggableCamera draggableCamera = GetComponent<UIDraggableCamera>();
		for(int i=0; i < cards.Count; i++){
			Transform row = (Transform)Instantiate(this.rowPrefab);
			this.transform.parent.MakeChild(row);

			Vector3 pos = row.localPosition;
			pos.y = -i * this.rowHeight - half;
			row.transform.localPosition = pos;

			CardSliceListItem csItem = row.GetComponent<CardSliceListItem>();
			csItem.ChangeUserCard(cards[i]);
			csItem.selectAction = OnCardButton;
			csItem.SetSelected(false);

			// Dragging a row then scrolls this list.
			row.GetComponent<UIDragCamera>().draggableCamera = draggableCamera;
		}
	}

	public void SetScrollPosition(float p)
	{
		Vector3 pos = this.transform.localPosition;
		pos.y = p;
		this.transform.localPosition = pos;
	}

	public float GetScrollPosition()
	{
		return this.transform.localPosition.y;
	}

	private void OnCardButton(CardSliceListItem listItem)
	{
		(FindObjectOfType(typeof(SummonResultController)) as SummonResultController).ShowCardDetails(listItem.GetUserCard());
	}

	private Vector3 minRect = Vector3.zero;
	private Vector3 maxRect = Vector3.zero;
	private List<UserCard> cards;
	public override Vector3 CalculateConstrainOffset()
	{
		// The bounds are computed once, on the first call while maxRect is still zero. They use
		// this.cards, so SetUserCards must run first, and later card changes do not update them.
		if(maxRect == Vector3.zero){
			this.minRect = this.transform.parent.TransformPoint(0, -this.rowHeight * this.cards.Count,0);
			this.maxRect = this.transform.parent.TransformPoint(0, 28,0);
		}


		Vector3 uc, lc;

		// Screen points of the upper & lower corner of the draggable camera
		uc = new Vector3(this.camera.rect.xMin * Screen.width, this.camera.rect.yMin * Screen.height, 0);
		lc = new Vector3(this.camera.rect.xMax * Screen.width, this.camera.rect.yMax * Screen.height, 0);

		uc = this.camera.ScreenToWorldPoint(uc);
		lc = this.camera.ScreenToWorldPoint(lc);

		// Returns the offset that keeps the camera's view inside the cached list bounds.
		return NGUIMath.ConstrainRect (minRect, maxRect, uc, lc);
	}
}
