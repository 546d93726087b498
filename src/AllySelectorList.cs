using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Windowed list: only rows near the visible area exist, and rows leaving view are recycled for
/// rows entering it.
/// </summary>
public class AllySelectorList: UIDraggableCamera {
    public Transform rowPrefab;

    public int labelHeight;

    // Row instances that actually represent a datum.
    private List<Transform> rowInstances = new List<Transform>();

    // Instances unattached to collection instances.
    private Queue<Transform> reuseInstances = new Queue<Transform>();

    // First index in rowInstances.
    private int rowFirstIndex;

    // One-past-end index in rowInstances.
    private int rowLastIndex;

    // Data to be shown.
    private List<FriendRecord> allies = new List<FriendRecord>();

    // Fixed height of each row.
    private float rowHeight;

    // If allies are deleted, refresh the list when the view controller is done.
    private bool refreshFriendsList = false;

    private AllySelectorController controller;

    protected override void Awake() {
        base.Awake();

        // Every row is assumed to be the prefab's height; row placement, visible-index math and
        // scroll limits all depend on it.
        rowHeight = rowPrefab.GetComponent<SocialListItem>().GetHeight();
        controller = (AllySelectorController)GameObject.FindObjectOfType(typeof(AllySelectorController));
    }

    private void OnDestroy() {
        // Deleting allies changes the server's list, so it is fetched again once, when this screen
        // goes away. The response is ignored.
        if (refreshFriendsList) {
            Singleton<SessionManager>.instance.GetFriendList(delegate(FuzionServer.Response getFriendListResponse) { });
        }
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
    /// Only stores the list; rows are not rebuilt until ReloadData runs.
    /// </summary>
    public void SetAllies(List<FriendRecord> allies) {
        this.allies = allies;
    }

    private void DeleteAllyAction(SocialListItem socialListItem) {
        PopupDataModel popupDataModel = PopupDataModel.CancelOk("Confirm",
            string.Format("Are you sure you want to remove {0} from your ally list?", socialListItem.GetFriendRecord().nickname),
            delegate() {
                FriendRecord record = socialListItem.GetFriendRecord();

                // Remove returns false if the record is already gone, so a second confirmation
                // does nothing.
                if (allies.Remove(record)) {
                    ReloadData();
                    refreshFriendsList = true;
                    controller.RefreshTopbar();

                    Reporting.UIEvent("allyRemove", record.nickname);

                    Singleton<SessionManager>.instance.DeleteAlly(record.id,
                        delegate(FuzionServer.Response deleteAllyResponse) {
                            // Nothing is shown for OutOfSync errors. The ally has already been
                            // dropped locally, whatever the server answers.
                            if (deleteAllyResponse.error != null && deleteAllyResponse.error.code != FuzionServer.Error.Code.OutOfSync) {
                                SceneTransitionManager.ShowPopup(PopupDataModel.Ok
                                    ("Could Not Remove", string.Format("Your Ally could not be removed. Reference: {0}", deleteAllyResponse.error.code)));
                            }
                        });

                    // With no allies left, the selection is cleared.
                    if (allies.Count == 0) {
                        // Close details.
                        controller.AllySelected(null);
                    }
                }
            },
            null);

        SceneTransitionManager.ShowPopup(popupDataModel);
    }

    private void SelectAllyAction(SocialListItem socialListItem) {
        FriendRecord ally = socialListItem.GetFriendRecord();
        // Confirming an already-taken ally still selects it. Confirming an inactive ally goes
        // ahead with no ally.
        if (ally.AlreadyTaken) {
            SceneTransitionManager.ShowPopup(PopupDataModel.NoYes("Confirm",
                string.Format("Ally already taken today, you won't receive {0}. Are you sure you want to continue?",
                    SummonTypeConversion.ToUIString(SummonType.friend)),
                delegate() {
                    controller.AllySelected(ally);
                },
                null));
        } else if (!ally.IsActive) {
            SceneTransitionManager.ShowPopup(PopupDataModel.NoYes("Inactive Ally",
                string.Format("Inactive Allies won't aid you\nor give you {0}." +
                    "\nAre you sure you want to continue?", SummonTypeConversion.ToUIString(SummonType.friend)),
                delegate() {
                    controller.AllySelected(null);
                },
                null));
        } else {
            controller.AllySelected(ally);
        }
    }

    // Instantiates and initializes a new object to correspond to a particular datum.
    private Transform AddInstance(int i) {
        // If there are any reusable instances, use one of them instead.
        Transform instance;
        if (reuseInstances.Count > 0) {
            instance = reuseInstances.Dequeue();
        } else {
            instance = Instantiate(rowPrefab) as Transform;
        }
        instance.parent = transform.parent;
        // Row i is centred at -(i + 0.5) * rowHeight; with rowHeight 100, row 2 sits at y = -250.
        instance.localPosition = new Vector3(rowPrefab.localPosition.x, -i * rowHeight - rowHeight / 2f, rowPrefab.localPosition.z);
        instance.localScale = rowPrefab.localScale;

        // Modify the drag camera to move this scrolling object.
        foreach (UIDragCamera dragCamera in instance.GetComponentsInChildren<UIDragCamera>()) {
            dragCamera.draggableCamera = this;
        }

        // New rows stay hidden while the list object is inactive.
        if (!gameObject.active) {
            instance.gameObject.SetActiveRecursively(false);
        }

        // Set the data element in the list item.
        SocialListItem socialListItem = instance.GetComponent<SocialListItem>();
        socialListItem.SetAllyForSelection(allies[i], ConstantsDataModel.instance.allyEncounterRewardFriendCurrency);
        // Handlers are assigned every time because a recycled row may still hold them from a
        // previous datum.
        socialListItem.rejectAction = new Action<SocialListItem>(DeleteAllyAction);
        socialListItem.clickAction = new Action<SocialListItem>(SelectAllyAction);

        return instance;
    }

    // Moves the row out of view and queues it for later reuse.
    private void RecycleRow(Transform row) {
        // Rows are parked off to the side rather than deactivated, so reusing one needs only a new
        // position and data.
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
        int currRowFirstIndex = Mathf.FloorToInt(Mathf.Clamp(-bottomRight.y / rowHeight, 0, allies.Count));
        int currRowLastIndex = Mathf.CeilToInt(Mathf.Clamp(-topLeft.y / rowHeight + 2, 0, allies.Count));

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

        // Scrolling is limited to the full height of all rows, plus labelHeight above the first
        // row.
        Vector3 constraintMaxTopLeft = transform.parent.TransformPoint(new Vector3(0, -rowHeight * allies.Count, 0));
        Vector3 constraintMinBottomRight = transform.parent.TransformPoint(new Vector3(0, labelHeight, 0));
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
}
