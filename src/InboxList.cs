/*
 * Shows inbox records as a scrolling list that only keeps rows for records near the visible area.
 * Each LateUpdate maps the camera's corners into local space and works out which record indices
 * are visible. It then trims rows from either end and adds rows for newly visible indices, reusing
 * parked rows from a queue before creating new ones. SetInboxItems and the accept/decline handlers
 * call ReloadData, which parks every row and rebuilds the visible range. Accepting or declining a
 * request removes the record, notifies the server and InboxManager, then fires the callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InboxList : UIDraggableCamera {
	public Transform rowPrefab;

	/// <summary>
	/// rowInstances[k] shows record rowFirstIndex + k, covering the half-open range [rowFirstIndex,
	/// rowLastIndex).
	/// </summary>
	private List<Transform> rowInstances = new List<Transform>();
	private Queue<Transform> reuseInstances = new Queue<Transform>();
	private int rowFirstIndex;
	private int rowLastIndex;
	/// <summary>
	/// Read from the prefab in Awake and used for both placing rows and finding visible indices.
	/// </summary>
	private float rowHeight;

	private List<InboxRecord> inboxRecords = new List<InboxRecord>();
	public System.Action listChangedCb = null;
	public System.Action<FriendRecord> addFriendCb = null;

	protected override void Awake(){
	    base.Awake();
		rowHeight = rowPrefab.GetComponent<SocialListItem>().GetHeight();
	}

	public void GotoTop()
	{
		UIViewport view = GetComponent<UIViewport>();

		// Half of the viewport's vertical span, measured from top corner to bottom corner.
		float newY = (view.bottomRight.localPosition.y - view.topLeft.localPosition.y)/2.0f;

		this.transform.localPosition = new Vector3(
			this.transform.localPosition.x,
			newY,
			this.transform.localPosition.z);

		// Clearing momentum and disabling the spring stops leftover drag motion from moving the
		// list away from the new position.
		this.mMomentum = Vector2.zero;

		SpringPosition sp = GetComponent<SpringPosition>();
		if(sp != null){sp.enabled = false;}
	}

	public void SetInboxItems (List<InboxRecord> inboxRecords) {
		this.inboxRecords = inboxRecords;
		ReloadData ();
	}

	private void AcceptFriend(SocialListItem socialListItem)
	{
		InboxRecord inboxRecord = socialListItem.GetInboxRecord();

		// Remove returns false if the record is no longer in the list, so a repeat tap on a stale
		// row does nothing.
		if (!this.inboxRecords.Remove(inboxRecord))
			return;

		// The list is rebuilt before the server call, so the row disappears without waiting for a
		// reply, which is ignored.
		this.ReloadData();

		Reporting.UIEvent("allyAcceptRequest", inboxRecord.friendRecord.nickname);

		Singleton<SessionManager>.instance.AcceptAllyRequest(inboxRecord.id, delegate(FuzionServer.Response response) {
		});

		Singleton<InboxManager>.instance.Invalidate();

		listChangedCb();
		addFriendCb(inboxRecord.friendRecord);
	}

	private void DeclinetFriend(SocialListItem socialListItem)
	{
		InboxRecord inboxRecord = socialListItem.GetInboxRecord();

		if (!this.inboxRecords.Remove(inboxRecord))
			return;

		this.ReloadData();

		Reporting.UIEvent("allyRejectRequest", inboxRecord.friendRecord.nickname);

		Singleton<SessionManager>.instance.RejectAllyRequest(inboxRecord.id, delegate(FuzionServer.Response response) {
		});

		Singleton<InboxManager>.instance.Invalidate();
		listChangedCb();
	}

	/// <summary>
	/// Fills the row for record i, reusing a parked row when there is one, and places row i centred
	/// at y = -(i + 0.5) * rowHeight. With a rowHeight of 100, row 0 sits at -50 and row 3 at -350.
	/// </summary>
	private Transform AddInstance (int i) {
		Transform row;

		if (reuseInstances.Count > 0)
			row = reuseInstances.Dequeue();
		else
			row = Instantiate(this.rowPrefab) as Transform;

		row.parent = this.transform.parent;
		row.localPosition = new Vector3(this.rowPrefab.localPosition.x, -i*this.rowHeight - this.rowHeight/2.0f,	this.rowPrefab.localPosition.z);
		row.localScale = this.rowPrefab.localScale;

		// Dragging anywhere on the row then scrolls this list.
		UIDragCamera[] dragCameras = row.GetComponentsInChildren<UIDragCamera>();
		foreach(UIDragCamera d in dragCameras)
			d.draggableCamera = this;

		if (!gameObject.active)
			row.gameObject.SetActiveRecursively(false);

		SocialListItem fItem = row.GetComponent<SocialListItem>();
		// A reused row still holds its previous record and actions, so all three are set again
		// here.
		fItem.SetInboxRecord(this.inboxRecords[i]);
		fItem.rejectAction = DeclinetFriend;
		fItem.acceptAction = AcceptFriend;

		return row;
	}

	private void RecycleRow (Transform row) {
		// Parked rows are moved aside to x = 800 instead of being deactivated.
		row.localPosition = new Vector3 (800, row.localPosition.y,	row.localPosition.z);
		reuseInstances.Enqueue (row);
	}

	private void LateUpdate () {
		// Nothing changes while the camera is off screen.
		if (!this.camera.OnScreen ())
			return;

		Vector3 uc, lc;

		uc = new Vector3(this.camera.rect.xMin * Screen.width, this.camera.rect.yMin * Screen.height, 0);
		lc = new Vector3(this.camera.rect.xMax * Screen.width, this.camera.rect.yMax * Screen.height, 0);

		uc = base.transform.worldToLocalMatrix * this.camera.ScreenToWorldPoint (uc);
		lc = base.transform.worldToLocalMatrix * this.camera.ScreenToWorldPoint (lc);

		// Calculate the first and last indices that should currently be visible
		int newFirst = Mathf.FloorToInt (Mathf.Clamp (-lc.y / this.rowHeight, 0,
			this.inboxRecords.Count));
		// For example, with a rowHeight of 100, a top corner at y = -250 and a bottom corner at y
		// = -750: newFirst = floor(2.5) = 2 and newLast = ceil(7.5 + 2) = 10. Both values are
		// clamped to the record count.
		int newLast = Mathf.CeilToInt (Mathf.Clamp (-uc.y / this.rowHeight + 2/*half a row above & below*/, 0,
			this.inboxRecords.Count)); // Magic number != magic b/c we have half rows above and below

		// There's no reason to change anything if the indices haven't changed.
		if (newFirst == this.rowFirstIndex && newLast == this.rowLastIndex)
			return;

		// 1. Recycle any rows before newFirst
		while (this.rowFirstIndex < newFirst && this.rowFirstIndex < this.rowLastIndex) {
			// The guard on rowLastIndex ends the loop once no rows are left.
			Transform row = this.rowInstances [0];
			RecycleRow (row);
			this.rowInstances.RemoveAt (0);
			this.rowFirstIndex++;
		}

		// 2. Recycle any rows beyond newLast
		while (this.rowLastIndex > newLast && this.rowLastIndex > this.rowFirstIndex) {
			int lastIndex = this.rowInstances.Count-1;
			Transform row = this.rowInstances [lastIndex];
			RecycleRow (row);
			this.rowInstances.RemoveAt (lastIndex);
			this.rowLastIndex--;
		}

		// At this point, the only rows remaining in this.rowInstances are indices in [newFirst, newLast)

		// 3. Add new rows before firstIndex
		while (this.rowFirstIndex > newFirst) {
			this.rowFirstIndex--;
			// Inserting at the front keeps rowInstances[0] matched to rowFirstIndex.
			this.rowInstances.Insert (0, this.AddInstance(this.rowFirstIndex));
		}

		// 4. Add new rows after last index
		while (this.rowLastIndex < newLast) {
			this.rowInstances.Add (AddInstance(this.rowLastIndex));
			this.rowLastIndex++;
		}
	}

	public override Vector3 CalculateConstrainOffset()
	{
		Vector3 uc, lc;

		// Screen points of the upper & lower corner of the draggable camera
		uc = new Vector3(this.camera.rect.xMin * Screen.width, this.camera.rect.yMin * Screen.height, 0);
		lc = new Vector3(this.camera.rect.xMax * Screen.width, this.camera.rect.yMax * Screen.height, 0);

		uc = this.camera.ScreenToWorldPoint(uc);
		lc = this.camera.ScreenToWorldPoint(lc);

		// The list spans parent-space y from 0 down to -rowHeight * count. That span is turned
		// into world space and compared with the camera's world corners.
		Vector3 mn = this.transform.parent.TransformPoint(new Vector3(0, -this.rowHeight * inboxRecords.Count,0));
		Vector3 mx = this.transform.parent.TransformPoint(new Vector3(0, 0,0));

		return NGUIMath.ConstrainRect (mn, mx, uc, lc);
	}

	public void ReloadData () {
		// Move all the current rows to the array...
		foreach (Transform t in this.rowInstances) {
			RecycleRow (t);
		}
		// With the range reset to empty, LateUpdate adds every row that is visible again.
		this.rowInstances.Clear ();

		// Empty the current list...
		this.rowFirstIndex = 0;
		this.rowLastIndex = 0;

		// Recalculate the number of rows and stuff...
		this.LateUpdate ();
	}
}
