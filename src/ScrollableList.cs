using UnityEngine;

/// <summary>
/// A list of rows made from rowPrefab, row i rowHeight below row i - 1. topOffset is the space
/// above the first row.
/// </summary>
public class ScrollableList : MonoBehaviour
{
	public Transform rowPrefab;
	public float rowHeight;
	public float topOffset;

	protected virtual Transform AddInstance(int i)
	{
		Transform row = Instantiate(rowPrefab);
		row.localPosition = new Vector3(rowPrefab.localPosition.x, -topOffset - i * rowHeight, rowPrefab.localPosition.z);
		return row;
	}
}
