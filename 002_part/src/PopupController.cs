using UnityEngine;

/// <summary>
/// Base of a popup's controller: aso is the PopupDataModel shown when the popup was built, the one
/// PopupManager.DestroyPopup closes.
/// </summary>
public class PopupController : MonoBehaviour
{
	public UIWidget overlay;
	public Transform frameRoot;
	public PopupDataModel aso;

	void Awake()
	{
		aso = PopupManager.CurrentPopupDM;
		if (aso != null)
			aso.controller = this;
		AdjustCameraAndPosition();
	}

	protected virtual void AdjustCameraAndPosition()
	{
	}

	public virtual void Dispose()
	{
		Destroy(gameObject);
		PopupManager.RegisterPopupDisposed();
	}

	public virtual void OnDismissButton()
	{
		PopupManager.DestroyPopup(aso);
	}

	public virtual void OnLeftButton()
	{
		OnDismissButton();
	}
}
