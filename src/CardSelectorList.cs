using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Same windowed row recycling as the ally list, plus selecting up to maxSelections cards.
/// </summary>
public class CardSelectorList : UIDraggableCamera {
    public Transform rowPrefab;

    // Row instances that actually represent a datum.
    private List<Transform> rowInstances = new List<Transform>();

    // Instances unattached to collection instances.
    private Queue<Transform> reuseInstances = new Queue<Transform>();

    // First index in rowInstances.
    private int rowFirstIndex;

    // One-past-end index in rowInstances.
    private int rowLastIndex;

    // Data to be shown.
    private UserCard[] userCards = new UserCard[0];

    // Fixed height of each row.
    private float rowHeight;

    private CardSelectorController controller;

    private int maxSelections;

    private List<UserCard> selectedCards = new List<UserCard>();

    private UserCard prevCard;

    private bool goingToReinforce = false;

    protected override void Awake() {
        base.Awake();

        rowHeight = rowPrefab.GetComponent<CardSliceListItem>().GetHeight();
        controller = (GameObject.FindObjectOfType(typeof(CardSelectorController)) as CardSelectorController);
    }

    public void SetPrevCard(UserCard prevCard) {
        this.prevCard = prevCard;
    }

    public void GotoTop() {
        UIViewport viewPort = GetComponent<UIViewport>();
        float centerLocalY = (viewPort.bottomRight.localPosition.y - viewPort.topLeft.localPosition.y) / 2f;
        transform.localPosition = new Vector3(transform.localPosition.x, centerLocalY, transform.localPosition.z);

        // Zero any current momentum and disable springing, if any.
        mMomentum = Vector2.zero;
        SpringPosition springPosition = GetComponent<SpringPosition>();
        if (springPosition != null) {
            springPosition.enabled = false;
        }
    }

    /// <summary>
    /// Rows are rebuilt immediately. selectedCards is not cleared, so earlier picks carry over.
    /// </summary>
    public void SetUserCards(UserCard[] userCards, int maxSelections) {
        this.userCards = userCards;
        this.maxSelections = maxSelections;
        ReloadData();
    }

    /// <summary>
    /// Returns the live list, so changes the caller makes alter the selection itself.
    /// </summary>
    public List<UserCard> GetSelectedUserCards() {
        return selectedCards;
    }

    // Instantiates and initializes a new object to correspond to a particular datum.
    private Transform AddInstance(int i) {
        UserCard userCard = userCards[i];

        // If there are any reusable instances, use one of them instead.
        Transform instance;
        if (reuseInstances.Count > 0) {
            instance = reuseInstances.Dequeue();
        } else {
            instance = Instantiate(rowPrefab) as Transform;
        }
        instance.parent = transform.parent;
        instance.localPosition = new Vector3(rowPrefab.localPosition.x, -i * rowHeight - rowHeight / 2f, rowPrefab.localPosition.z);
        instance.localScale = rowPrefab.localScale;

        // Modify the drag camera to move this scrolling object.
        foreach (UIDragCamera dragCamera in instance.GetComponentsInChildren<UIDragCamera>()) {
            dragCamera.draggableCamera = this;
        }

        if (!gameObject.active) {
            instance.gameObject.SetActiveRecursively(false);
        }

        // Set the data element in the list item.
        CardSliceListItem csli = instance.GetComponent<CardSliceListItem>();
        csli.SetPrevCard(prevCard);
        csli.ChangeUserCard(userCard);
        csli.selectAction = new Action<CardSliceListItem>(CardTapped);
        // With maxSelections 0 the list is view-only: rows are not selectable and taps are
        // ignored.
        if (maxSelections != 0) {
            // Selection state comes from selectedCards, so a recycled row never keeps a previous
            // card's highlight.
            csli.SetSelected(selectedCards.Contains(userCard));
        } else {
            csli.SetSelectable(false);
        }

        return instance;
    }

    // Moves the row out of view and queues it for later reuse.
    private void RecycleRow(Transform row) {
        row.localPosition = new Vector3(800, row.localPosition.y, row.localPosition.z);
        reuseInstances.Enqueue(row);
    }

    private void LateUpdate() {
        // If the camera isn't enabled, no use trying to find what will scroll into view.
        if (!camera.OnScreen()) {
            return;
        }

        // Find bounding box of visible area in camera's local coordinates.
        Vector3 topLeft = new Vector3(camera.rect.xMin * Screen.width, camera.rect.yMin * Screen.height, 0);
        Vector3 bottomRight = new Vector3(camera.rect.xMax * Screen.width, camera.rect.yMax * Screen.height, 0);
        topLeft = transform.worldToLocalMatrix * camera.ScreenToWorldPoint(topLeft);
        bottomRight = transform.worldToLocalMatrix * camera.ScreenToWorldPoint(bottomRight);

        // Find first and one-past-end indices of visible items.
        int currRowFirstIndex = Mathf.FloorToInt(Mathf.Clamp(-bottomRight.y / rowHeight, 0, userCards.Length));
        int currRowLastIndex = Mathf.CeilToInt(Mathf.Clamp(-topLeft.y / rowHeight + 2, 0, userCards.Length));

        // If they are unchanged, do nothing.
        if (currRowFirstIndex == rowFirstIndex && currRowLastIndex == rowLastIndex) {
            return;
        }

        // Modify instances that are already part of collection:
        // Remove instances before new rowFirstIndex.
        while (rowFirstIndex < currRowFirstIndex && rowFirstIndex < rowLastIndex) {
            Transform row = rowInstances[0];
            RecycleRow(row);
            rowInstances.RemoveAt(0);
            ++rowFirstIndex;
        }

        // Remove instances past new rowLastIndex.
        while (rowLastIndex > currRowLastIndex && rowLastIndex > rowFirstIndex) {
            int lastIndex = rowInstances.Count - 1;
            Transform row = rowInstances[lastIndex];
            RecycleRow(row);
            rowInstances.RemoveAt(lastIndex);
            --rowLastIndex;
        }

        // Grow collection, but only as much as is needed:
        // Add items as needed at the start.
        while (rowFirstIndex > currRowFirstIndex) {
            --rowFirstIndex;
            rowInstances.Insert(0, AddInstance(rowFirstIndex));
        }

        // Add items as needed the end.
        while (rowLastIndex < currRowLastIndex) {
            rowInstances.Add(AddInstance(rowLastIndex));
            ++rowLastIndex;
        }
    }

    public override Vector3 CalculateConstrainOffset() {
        Vector3 topLeft = new Vector3(camera.rect.xMin * Screen.width, camera.rect.yMin * Screen.height, 0);
        Vector3 bottomRight = new Vector3(camera.rect.xMax * Screen.width, camera.rect.yMax * Screen.height, 0);
        topLeft = camera.ScreenToWorldPoint(topLeft);
        bottomRight = camera.ScreenToWorldPoint(bottomRight);

        Vector3 constraintMaxTopLeft = transform.parent.TransformPoint(new Vector3(0, -rowHeight * userCards.Length, 0));
        // No header row here, so the upper scroll limit is the top of the first row.
        Vector3 constraintMinBottomRight = transform.parent.TransformPoint(new Vector3(0, 0, 0));
        return NGUIMath.ConstrainRect(constraintMaxTopLeft, constraintMinBottomRight, topLeft, bottomRight);
    }

    public void ReloadData() {
        // Recycle or remove everything.
        foreach (Transform row in rowInstances) {
            RecycleRow(row);
        }
        rowInstances.Clear();

        // Set indices to a state that forces a refresh.
        rowFirstIndex = 0;
        rowLastIndex = 0;

        // Populate items.
        LateUpdate();
    }

    public void ReinforcingCards() {
        // Nothing here clears this flag, so later taps on rare cards keep asking for confirmation.
        goingToReinforce = true;
    }

    public void CardTapped(CardSliceListItem item) {
        // Until the tutorial is done, equipped cards cannot be picked.
        if (TutorialState.IsDone == false && item.GetUserCard().equipped) {
            return;
        }

        if (maxSelections == 0) {
            return;
        }
        UserCard userCard = item.GetUserCard();

        Action action = delegate() {
            // A tap toggles the card in or out of the selection.
            if (selectedCards.Contains(userCard)) {
                selectedCards.Remove(userCard);
                item.SetSelected(false);
            } else {
                selectedCards.Add(userCard);
                item.SetSelected(true);
            }

            // Going over the limit drops the oldest pick. With maxSelections 2, picking A, B, then
            // C leaves B and C. Only a row currently in view needs its highlight cleared.
            if (selectedCards.Count > maxSelections) {
                UserCard formerlySelectedCard = selectedCards[0];
                selectedCards.RemoveAt(0);
                foreach (Transform row in rowInstances) {
                    CardSliceListItem csli = row.GetComponent<CardSliceListItem>();
                    if (csli.GetUserCard() == formerlySelectedCard) {
                        csli.SetSelected(false);
                        break;
                    }
                }
            }
            controller.SelectionChanged();
        };

        if (goingToReinforce) {
            // Rarity above 2 needs confirmation only when adding the card, not when deselecting
            // it.
            if (userCard.cardDM.rarity > 2 && !selectedCards.Contains(userCard)) {
                SceneTransitionManager.ShowPopup(PopupDataModel.NoYes("Rare Creature",
                    "Are you sure that you want to select a rare creature to reinforce?", action, null));
            } else {
                action();
            }
        } else {
            action();
        }
    }
}
