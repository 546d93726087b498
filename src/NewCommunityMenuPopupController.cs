/*
 * Shows the community menu popup using a prefab loaded from a bundle listed among the
 * loading-prefab data models. Once loaded, the prefab's buttons are pointed at this object and the
 * content slides up 150 units. Dismiss and Escape slide it down 150 units and then close it, while
 * OnNavigate closes it at once. The Nine Sages and feedback buttons open external links after a
 * short input-blocked delay, the Nine Sages one behind a first-time confirmation popup.
 */
using UnityEngine;
using System.Collections;

public class NewCommunityMenuPopupController : PopupController
{
    public Transform prefab;
    public PrefabProxy prefabProxy;

    /// <summary>
    /// Relative offsets for MovePrefab, not absolute positions: in moves up 150, out moves down
    /// 150.
    /// </summary>
    private Vector3 inPosition = new Vector3(0, 150, 0);
    private Vector3 outPosition = new Vector3(0, -150, 0);

    void Start()
    {
        Model data = PopupManager.CurrentPopupDM as Model;
        if (data == null)
        {
            data = new Model();
            data.scene = SceneTransitionManager.Scene.CommunityMenuPopup;
        }
        StartCoroutine(LoadAndMove());
    }

    private IEnumerator LoadAndMove()
    {
        bool prefabFound = false;
        LoadingPrefabDataModel[] prefabDM = DataModel.current.loadingPrefabDMs;
        // Only the first entry named CommunityMenuPrefab.prefab is loaded; with no such entry
        // nothing is wired or moved.
        for (int i = 0; i < prefabDM.Length; i++)
        {
            if (prefabDM[i].prefabName == "CommunityMenuPrefab.prefab")
            {
                prefabFound = true;
                yield return StartCoroutine(prefabProxy.ChangeAssetCoroutine(prefabDM[i].prefabName, prefabDM[i].bundleId, null));
                break;
            }
        }
        if (prefabFound)
        {
            // Each ButtonController directly under the loaded prefab's first grandchild gets this
            // object as target; deeper buttons keep theirs.
            for (int i = 0; i < prefabProxy.transform.GetChild(0).GetChild(0).childCount; i++)
            {
                if (prefabProxy.transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<ButtonController>() != null)
                {
                    prefabProxy.transform.GetChild(0).GetChild(0).GetChild(i).GetComponent<ButtonController>().target = gameObject;
                }
            }
            StartCoroutine(MovePrefab(inPosition, false));
        }
    }

    private IEnumerator MovePrefab(Vector3 position, bool destroy)
    {
        // The tween is relative and lasts 0.2 s; waiting the same time lets it finish before the
        // popup is destroyed.
        Holoville.HOTween.HOTween.To(prefab.gameObject.transform, 0.2f, "localPosition", position, true);
        yield return new WaitForSeconds(0.2f);
        if (destroy)
        {
            PopupManager.DestroyPopup(popupDM);
        }
    }

    protected override void AdjustCameraAndPosition()
    {
    }

    public override void Dispose()
    {
        Destroy(gameObject);
        PopupManager.RegisterPopupDisposed();
    }

    public void OnDismissButton()
    {
        StartCoroutine(DismissPopup());
    }

    IEnumerator DismissPopup()
    {

        yield return StartCoroutine(MovePrefab(outPosition, true));
    }

    void Update()
    {
        // Escape slides out and closes just as the dismiss button does.
        if (Input.GetKeyDown(KeyCode.Escape))
            StartCoroutine(MovePrefab(outPosition, true));
    }

    void OnNavigate()
    {
        PopupManager.DestroyPopup(popupDM);
    }

    public void OnNineSagesButton()
    {
        // isPopupShowed is set before the confirmation is answered, so later presses skip it even
        // if it was cancelled.
        if (Singleton<UserProfileManager>.instance.isPopupShowed)
        {
            OnNineClick();
        }
        else
        {
            Singleton<UserProfileManager>.instance.isPopupShowed = true;
            PopupManager.ShowPopup(PopupDataModel.CancelOk(DataModel.current.localizationDM["9sagesPopupTitle"].engValue, DataModel.current.localizationDM["9sagesPopupDescription"].engValue, delegate
            {
                OnNineClick();
            }, null));
        }
    }

    public void OnNineClick()
    {
        StartCoroutine(NineSagesCoroutine());
    }

    public void OnFeedbackButton()
    {
        Debug.Log("FeedBack coroutine started!");
        StartCoroutine(FeedbackCoroutine());
    }

    IEnumerator FeedbackCoroutine()
    {
        // Input stays blocked through the 0.4 s wait until the link is handed to
        // Application.OpenURL; NineSagesCoroutine follows the same steps.
        UICamera.StartBlockingInput();
        yield return new WaitForSeconds(0.4f);
        Application.OpenURL(DataModel.current.constantsDM.feedbackUrl);
        UICamera.StopBlockingInput();
    }

    IEnumerator NineSagesCoroutine()
    {
        UICamera.StartBlockingInput();
        yield return new WaitForSeconds(0.4f);
        Application.OpenURL(DataModel.current.localizationDM["9sagesLink"].engValue);
        UICamera.StopBlockingInput();
    }

    public class Model : PopupDataModel
    {
        public Model()
        {
            this.scene = SceneTransitionManager.Scene.CommunityMenuPopup;
        }
    }
}
