using UnityEngine;

/// <summary>
/// Base of a popup's controller: popupDM is the PopupDataModel shown when the popup was built, the one
/// PopupManager.DestroyPopup closes.
/// </summary>
public class PopupController : MonoBehaviour
{
	public UIWidget overlay;
	public Transform frameRoot;
	public PopupDataModel popupDM;

	void Awake()
	{
		popupDM = PopupManager.CurrentPopupDM;
		if (popupDM != null)
			popupDM.controller = this;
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
		PopupManager.DestroyPopup(popupDM);
	}

	public virtual void OnLeftButton()
	{
		OnDismissButton();
	}
}
