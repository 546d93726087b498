/*
 * Lets the user pick one deck sort order among attack, defense and balance. Each choice button
 * shows only its own indicator and records the choice in sort; the Done button writes it to the
 * user profile's sortDeck and closes. Dismiss and Escape close without writing, so the profile
 * keeps its previous order.
 */
using UnityEngine;

public class RecommendDeckOptionsPopupController : PopupController
{
    public int currentIndexDeck;
    public ButtonController DoneButton;
    public GameObject AttackIndicator;
    public GameObject DefenseIndicator;
    public GameObject BalanceIndicalor;

    public System.Collections.Generic.List<GameObject> IndicatorList;
    public typeOfSort sort;

    private void Start()
    {
        // Without a Model the fallback sets sortType to none explicitly; a Model built without
        // setting it holds byAttack, the enum's first value.
        Model data = PopupManager.CurrentPopupDM as Model;
        if (data == null)
        {
            data = new Model();
            data.scene = SceneTransitionManager.Scene.RecommendDeckOptionsPopup;
            data.sortType = RecommendDeckOptionsPopupController.typeOfSort.none;
        }
        currentIndexDeck = data.indexDeck;
        // With none all three indicators are hidden; for any other value they stay as the scene
        // has them, not matched to the stored sort.
        if (data.sortType == typeOfSort.none)
        {
            AttackIndicator.gameObject.SetActive(false);
            AttackIndicator.gameObject.SetChildrenActiveRecursively(false);
            DefenseIndicator.gameObject.SetActive(false);
            DefenseIndicator.gameObject.SetChildrenActiveRecursively(false);
            BalanceIndicalor.gameObject.SetActive(false);
            BalanceIndicalor.gameObject.SetChildrenActiveRecursively(false);
        }
        // Holds the incoming sort, so pressing Done without choosing writes it back unchanged.
        sort = data.sortType;
    }

    protected override void AdjustCameraAndPosition()
    {
    }

    public void OnDoneButton()
    {
        UserProfile up = Singleton<UserProfileManager>.instance.UserProfile;
        // Writes to the shared profile object directly; no server call is made here.
        up.sortDeck = this.sort;
        PopupManager.DestroyPopup(popupDM);
    }

    public void ByAttack()
    {
        // Each of the three choice methods sets all three indicators so exactly one stays visible.
        AttackIndicator.gameObject.SetActive(true);
        AttackIndicator.gameObject.SetChildrenActiveRecursively(true);
        DefenseIndicator.gameObject.SetActive(false);
        DefenseIndicator.gameObject.SetChildrenActiveRecursively(false);
        BalanceIndicalor.gameObject.SetActive(false);
        BalanceIndicalor.gameObject.SetChildrenActiveRecursively(false);
        sort = typeOfSort.byAttack;
    }

    public void ByDefense()
    {
        AttackIndicator.gameObject.SetActive(false);
        AttackIndicator.gameObject.SetChildrenActiveRecursively(false);
        DefenseIndicator.gameObject.SetActive(true);
        DefenseIndicator.gameObject.SetChildrenActiveRecursively(true);
        BalanceIndicalor.gameObject.SetActive(false);
        BalanceIndicalor.gameObject.SetChildrenActiveRecursively(false);
        sort = typeOfSort.byDefense;
    }

    public void ByBalance()
    {
        AttackIndicator.gameObject.SetActive(false);
        AttackIndicator.gameObject.SetChildrenActiveRecursively(false);
        DefenseIndicator.gameObject.SetActive(false);
        DefenseIndicator.gameObject.SetChildrenActiveRecursively(false);
        BalanceIndicalor.gameObject.SetActive(true);
        BalanceIndicalor.gameObject.SetChildrenActiveRecursively(true);
        sort = typeOfSort.byBalance;
    }

    public override void Dispose()
    {
        Destroy(gameObject);
        PopupManager.RegisterPopupDisposed();
    }

    public void OnDismissButton()
    {
        PopupManager.DestroyPopup(popupDM);
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
                PopupManager.DestroyPopup(popupDM);
    }

    public class Model : PopupDataModel
    {
        public int indexDeck;
        public typeOfSort sortType;

        public Model()
        {
            this.scene = SceneTransitionManager.Scene.RecommendDeckOptionsPopup;
        }
    }
    /// <summary>
    /// none is last, so it is not the default value of a typeOfSort field left unset.
    /// </summary>
    public enum typeOfSort
    {
        byAttack,
        byDefense,
        byBalance,
        none
    }
}
