/*
 * Shows a More menu popup whose content is a prefab loaded from an asset bundle. Start waits for
 * the online-ready state, checks the moreMenu feature, loads the prefab named in the data model
 * and slides it in; a failure sets isError and destroys the popup. Closing works once the slide-in
 * tween completes. Dispose plays a slide-out tween, or a sideways slide when the prefab reported
 * navigation, before destroying the object.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

public class MoreMenuPopupController : PopupController
{
    public PrefabProxy prefabProxy;
    public Transform debugPrefab;
    public AudioClip closeSound;
    public float sceneTransitionTime = 0.2f;

    private MoreMenuPopupPrefab moreMenuPopupPrefab;
    /// <summary>
    /// Set when the slide-in tween completes; OnCloseButton plays its sound but does not close
    /// before that.
    /// </summary>
    private bool isLoaded = false;
    /// <summary>
    /// Set by OnNavigate; Dispose then slides sideways and reports disposal before the tween
    /// starts.
    /// </summary>
    private bool isNavigate = false;
    /// <summary>
    /// Makes Dispose destroy at once without the tween, which needs values from the loaded prefab.
    /// </summary>
    private bool isError = false;

    protected override void AdjustCameraAndPosition()
    {
    }

    IEnumerator Start()
    {
        overlay.enabled = false;
        ButtonHighlight overlayButtonHighlight = overlay.GetComponent<ButtonHighlight>();
        overlayButtonHighlight.enabled = false;
        bool online = false;
        // Start polls each frame until the callback sets online when the OnlineReady state is
        // reached.
        Singleton<InitializationManager>.instance.ExecuteOnState(InitializationManager.State.OnlineReady,
            // Intentional use of closure
            () => { online = true; });
        while (online == false) yield return 0;

        // Check that this feature is enabled
        if (FeatureDataModel.IsFeatureEnabledInDB(Features.moreMenu) == false)
        {
            Log.Error("MoreMenu feature is not enabled!!");
            isError = true;

            yield return 0;

            PopupManager.DestroyPopup(popupDM);
            yield break;
        }

        int loadingPopupId = LoadingPopupManager.ShowLoadingPopup(1f);

        MoreMenuDataModel moreMenuDM = DataModel.current.moreMenuDM;
        yield return StartCoroutine(prefabProxy.ChangeAssetCoroutine(moreMenuDM.prefabName, moreMenuDM.bundleId, debugPrefab));

        LoadingPopupManager.ClearLoadingPopup(loadingPopupId);

        GameObject instance = prefabProxy.Prefab;
        // A missing instance and a prefab without the component are handled alike: error log,
        // popup destroyed and a non-fatal network error shown.
        moreMenuPopupPrefab = instance != null ? instance.GetComponent<MoreMenuPopupPrefab>() : null;
        if (moreMenuPopupPrefab == null)
        {
            Log.Error("MoreMenu prefab doesn't have a MoreMenuPrefab component or it doesnt exists. Instance was null?: " + (instance == null));
            isError = true;

            yield return 0;

            PopupManager.DestroyPopup(popupDM);
            PopupManager.ShowPopup(PopupDataModel.NetworkErrorNonFatal(null));
            yield break;
        }

        instance.SetActive(true);
        instance.SetChildrenActiveRecursively(true);

        overlay.enabled = true;
        // From tweens: the overlay fades in from alpha 0 and the frame rises from height units
        // below its place, relative to where it sits now.
        HOTween.From(overlay, moreMenuPopupPrefab.moveOnTime, "alpha", 0);
        HOTween.From(frameRoot, moreMenuPopupPrefab.moveOnTime, "localPosition", new Vector3(0, -moreMenuPopupPrefab.height, 0),true).onComplete = () =>
            {
                isLoaded = true;
            };
        overlayButtonHighlight.enabled = true;
        overlayButtonHighlight.SetTarget(moreMenuPopupPrefab.closeButtonSprite);
        // The prefab reports navigation through this callback, which closes the popup along the
        // navigate path of Dispose.
        moreMenuPopupPrefab.OnNavigateAction = OnNavigate;
    }

    void OnNavigate()
    {
        isNavigate = true;
        PopupManager.DestroyPopup(popupDM);
    }

    public void OnCloseButton()
    {
        Singleton<AudioManager>.instance.PlaySfx(closeSound);
        if (isLoaded)
            PopupManager.DestroyPopup(popupDM);
    }

    public override void OnLeftButton()
    {
        OnCloseButton();
    }

    public override void Dispose()
    {
        if (isError)
        {
            Destroy(gameObject);
            PopupManager.RegisterPopupDisposed();
            return;
        }

        Vector3 moveTo = new Vector3(0, -moreMenuPopupPrefab.height, 0);
        float time = moreMenuPopupPrefab.moveOffTime;
        EaseType ease = HOTween.defEaseType;
        if (isNavigate){
            // Navigation slides the frame 320 left, relative to its position, over
            // sceneTransitionTime with a sine ease instead of dropping down.
            moveTo.x = -320;
            moveTo.y = 0;
            time = sceneTransitionTime;
            ease = EaseType.EaseInOutSine;
        }

        Sequence seq = new Sequence();
        seq.Insert(0,HOTween.To(overlay, time, "alpha", 0));
        seq.Insert(0,HOTween.To(frameRoot, time, new TweenParms().Prop("localPosition", moveTo, true).Ease(ease)));
        if (isNavigate)
        {
            // On navigation, disposal is reported right away and only destroying the object waits
            // for the tween; otherwise both wait.
            PopupManager.RegisterPopupDisposed();
            seq.onComplete = () =>
            {
                Destroy(gameObject);
            };
        }
        else
        {
            seq.onComplete = () =>
            {
                Destroy(gameObject);
                PopupManager.RegisterPopupDisposed();
            };
        }
        seq.Play();
    }
}
