/*
 * Runs the popup that renames a deck and can also mark it as favourite. Start reads the popup
 * Model for the deck index and current name, and disables the favourite button when that deck
 * already is the MASTER-purpose deck. Update keeps inputText in step with the UIInput text.
 * CheckName prefers that text over the label and checks, in order, for an empty name, the prompt
 * text, the character pattern and finally the Mobage profanity service, reporting one errors
 * value. ChangeDeckName acts on that value, sends the rename and favourite requests, and closes
 * the popup from whichever reply settles it, while IsServerDone keeps OnDismissButton idle as long
 * as requests are pending.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class ChangeDeckNamePopupController : PopupController
{
    /// <summary>
    /// Divisor SetFavoriteLabel applies to the deck index to pick an entry from the profile's deck
    /// list, e.g. index 20 gives 20 / 9 = 2.
    /// </summary>
    public const int DECK_SIZE = 9;

	public UILabel inputLabel;
	public UILabel deckNameLabel;
	public UITexture paper2;
	public ButtonController favoriteButton;

    /// <summary>
    /// Copied from the UIInput text every frame by Update; CheckName uses it instead of the label
    /// text when the two differ.
    /// </summary>
    private string inputText = string.Empty;
    private string originalInputText;
    /// <summary>
    /// Looked up lazily by Update once inputLabel is set; while it is null, inputText is not
    /// refreshed.
    /// </summary>
    private UIInput uiInputCache; 
    public string deckName;
    public int currentIndexDeck;
    public GameObject FavoriteIndicator;
    public bool showingError;//becase showpopup doesnt happens immediately until end of frame.
    public bool activePopup = true;

    public bool nameChanged;

    public ButtonController DoneButton;

    protected bool IsServerDone = true; // No server comunication has been done
    private void Start()
    {
        // Without a Model the fallback has indexDeck 0 and a null currentDeckName, so only a space
        // is appended to the label below.
        Model data = PopupManager.CurrentPopupDM as Model;
        if (data == null)
        {
            data = new Model();
            data.scene = SceneTransitionManager.Scene.ChangeDeckNamePopup;
        }
        currentIndexDeck = data.indexDeck;
        originalInputText = inputLabel.text;
        // The label's existing text stays as a prefix, e.g. a label reading "Name:" with deck
        // "ABC" becomes "Name: ABC".
        deckNameLabel.text = deckNameLabel.text +" "+data.currentDeckName;
        SetFavoriteLabel(data.indexDeck);
        showingError = false;
        nameChanged = false;

        // The collider stays off until ChangeDeckName turns it on for the server round trip; the
        // error and reply paths turn it off again.
        paper2.GetComponent<BoxCollider>().enabled = false;
    }

    protected override void AdjustCameraAndPosition()
    {
    }

    protected bool CheckExpression(string str)
    {
        // The string is trimmed before matching, so outer spaces don't count toward the 3 to 6
        // characters: "  ab  " becomes "ab" and fails, "Ab 12" passes.
        return GetRegularExpression().IsMatch(str.Trim());
    }

    public static Regex GetRegularExpression()
    {
        // Shoud consist of 3 - 6 characters of A - Z , a - z , 0-9 and space chars.
        return new Regex("^[0-9a-zA-Z ][0-9a-zA-Z0-9 ]{2,5}$");
    }

    /// <summary>
    /// Done button handler: it disables Done, blocks UI input and clears IsServerDone before the
    /// asynchronous CheckName, so neither a second press nor the dismiss button acts until a reply
    /// path restores them.
    /// </summary>
    public void ChangeDeckName()
    {
        paper2.GetComponent<BoxCollider>().enabled = true;
        DoneButton.Enable(false);

        UICamera.StartBlockingInput();
        IsServerDone = false;

        // The callback handles the name result first and then, whatever that result was, sends the
        // favourite request whenever FavoriteIndicator is active.
        CheckName(delegate(errors result)
        {
            // ya tengo lo que ten√≠a que obtener del servidor
            if (result == errors.specialCharacters)
            {
                // Pattern failures, like profanity failures below, keep the popup open: Done is
                // re-enabled, input blocking ends and IsServerDone is set so the user can edit or
                // dismiss.
                PopupManager.ShowPopup(PopupDataModel.OkWithDismiss("Warning!", "The deck name should have between  three (3) and six (6) characters. Remember that special characters are not allowed."));
                showingError = true;
                DoneButton.Enable(true);

                if (UICamera.IsBlockingInput())
                {
                    UICamera.StopBlockingInput();
                }
                IsServerDone = true;
                paper2.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                if (result == errors.profanity)
                {
                    PopupManager.ShowPopup(PopupDataModel.OkWithDismiss("Warning!", "Invalid deck name."));
                    showingError = true;
                    DoneButton.Enable(true);

                    if (UICamera.IsBlockingInput())
                    {
                        UICamera.StopBlockingInput();
                    }
                    IsServerDone = true;
                    paper2.GetComponent<BoxCollider>().enabled = false;
                }
                else
                {
                    if (result == errors.noError)
                    {
                        // Only a name that passed every check reaches the server; the saved
                        // loading popup id lets this reply clear its own spinner.
                        int loadingPopupId = LoadingPopupManager.ShowLoadingPopup();
                        showingError = false;
                        deckName = deckName.Trim();

                        IsServerDone = false;
                        Singleton<SessionManager>.instance.ChangeDeckName(deckName, currentIndexDeck, delegate(FuzionServer.Response response)
                        {
                            LoadingPopupManager.ClearLoadingPopup(loadingPopupId);
                            paper2.GetComponent<BoxCollider>().enabled = false;
                            if (UICamera.IsBlockingInput())
                            {
                                UICamera.StopBlockingInput();
                            }

                            IsServerDone = true;
                            // A server error keeps the popup open with Done enabled and a message
                            // carrying the error code.
                            if (response.error != null)
                            {
                                // Retornamos el estado a como estaba el popup
                                DoneButton.Enable(true); // Habilitamos el done button nuevamente
                                PopupManager.ShowPopup(PopupDataModel.OkWithDismiss("Warning!", string.Format("The deck name could not be changed. Reference: {0}", response.error.code)));
                                showingError = true;
                            }

                            // With favourite also pending, the favourite reply closes the popup
                            // instead. After a refused rename the popup stays open.
                            if (!FavoriteIndicator.activeSelf && !showingError)
                            {
                                PopupManager.DestroyPopup(popupDM);
                            }
                        });
                    }
                }
            }

            // The favourite request runs beside the rename, with its own loading popup; its reply
            // closes the popup unless showingError is true when it arrives, then hides the
            // indicator.
            if (FavoriteIndicator.activeSelf)
            {
                int loadingPopupId = LoadingPopupManager.ShowLoadingPopup();
                Singleton<SessionManager>.instance.SetFavoriteDeck(currentIndexDeck, delegate(FuzionServer.Response response)
                {
                    LoadingPopupManager.ClearLoadingPopup(loadingPopupId);
                    paper2.GetComponent<BoxCollider>().enabled = false;
                    if (UICamera.IsBlockingInput())
                    {
                        UICamera.StopBlockingInput();
                    }
                    // Done is re-enabled on failure, yet the popup still closes below unless
                    // showingError is set.
                    if (response.error != null)
                    {
                        // Retornamos el estado a como estaba el popup
                        DoneButton.Enable(true); // Habilitamos el done button nuevamente
                    }

                    IsServerDone = true;
                    if (!showingError)
                    {
                        PopupManager.DestroyPopup(popupDM);
                    }

                    FavoriteIndicator.gameObject.SetActive(false);
                    FavoriteIndicator.gameObject.SetChildrenActiveRecursively(false);
                });
            }

            // An empty or placeholder name with no favourite change closes the popup without any server call.
            if (result == errors.emptyString || result == errors.noneDeckName)
            {
                if (!FavoriteIndicator.activeSelf)
                {
                    if (UICamera.IsBlockingInput())
                    {
                        UICamera.StopBlockingInput();
                    }
                    PopupManager.DestroyPopup(popupDM);
                }

            }
        });
    }

    public void CheckName(System.Action<errors> cb)
    {

        // The label text is the starting value; inputText, polled by Update, overrides it when
        // they differ and is written back into the input.
        deckName = inputLabel.GetComponent<UIInput>().label.text;

        // Chequear caracteres generados por IOS en el teclado custom
        if (!inputText.Equals(deckName))
        {
            deckName = inputText;
            inputLabel.GetComponent<UIInput>().text = inputText;
        }
        // Each check reports one errors value and returns, so the profanity service is called only
        // for a name that passed the pattern.
        if (string.IsNullOrEmpty(deckName))
        {
            cb(errors.emptyString);
            return;
        }
        // The exact prompt text counts as no name, so like empty input it gets no rename request.
        if (string.Compare(deckName, "Write a name for your deck.") == 0)
        {
            cb(errors.noneDeckName);
            return;
        }
        if (!CheckExpression(deckName))
        {
            cb(errors.specialCharacters);
            return;
        }

        bool isClean = false;
        // A failed call or an error leaves isClean false, so the name is reported as profane.
        Mobage.Profanity.checkProfanity( deckName, delegate( Mobage.SimpleAPIStatus status, Mobage.Error error, bool isValid ) {
            if ( status != Mobage.SimpleAPIStatus.Success )
            {
            }
            else if ( error == null )
            {
                isClean = isValid;
            }

            if (!isClean)
            {
                cb(errors.profanity);
            }
            else
            {
                cb(errors.noError);
            }
        });
    }


    /// <summary>
    /// ChangeDeckName reads the indicator's active state to decide whether to send the favourite
    /// request and which reply closes the popup.
    /// </summary>
    public void OnFavoriteClick()
    {
        bool showIndicator = !FavoriteIndicator.gameObject.activeSelf;
        FavoriteIndicator.gameObject.SetActive(showIndicator);
        FavoriteIndicator.gameObject.SetChildrenActiveRecursively(showIndicator);

    }

    /// <summary>
    /// Compares the deck at index / DECK_SIZE with the one the profile returns for the MASTER
    /// purpose; when Equals reports them equal the favourite button is disabled. E.g. index 20
    /// checks decks[2].
    /// </summary>
    public void SetFavoriteLabel(int index)
    {
        List<UserDeck> decks = Singleton<UserProfileManager>.instance.UserProfile.decks;

        bool isFavoriteDeck = decks[index / DECK_SIZE].Equals(decks[Singleton<UserProfileManager>.instance.UserProfile.GetUserDeckFor(UserProfile.DECK_PURPOSES.MASTER)]);

        if (isFavoriteDeck)
        {
            favoriteButton.Enable(false);
        }
        else
        {
            favoriteButton.Enable(true);
        }
    }

    public override void Dispose()
    {
        Destroy(gameObject);
        PopupManager.RegisterPopupDisposed();
    }

    /// <summary>
    /// Ignored while IsServerDone is false, from the start of ChangeDeckName until an error or
    /// reply path sets it again.
    /// </summary>
    public override void OnDismissButton()
    {
        if (IsServerDone)
        {
            PopupManager.DestroyPopup(popupDM);
        }
    }

    /// <summary>
    /// The first frame with inputLabel set only caches the UIInput; inputText follows it from the
    /// next frame on.
    /// </summary>
    void Update()
    {
        if (uiInputCache == null)
        {
            //load up status for iOS devices to check custom charac
            if (inputLabel != null)
            {
                uiInputCache = inputLabel.GetComponent<UIInput>();
            }
        }
        else
        {
            inputText = uiInputCache.text;
        }
    }

    /// <summary>
    /// Read through PopupManager.CurrentPopupDM in Start; indexDeck becomes currentIndexDeck and
    /// feeds SetFavoriteLabel.
    /// </summary>
    public class Model : PopupDataModel
    {
        public int indexDeck;
        public string currentDeckName;

        public Model()
        {
            this.scene = SceneTransitionManager.Scene.ChangeDeckNamePopup;
        }
    }

    /// <summary>
    /// Result codes CheckName passes to its callback; ChangeDeckName branches on each of them.
    /// </summary>
    public enum errors
    {
        specialCharacters,
        emptyString,
        noneDeckName,
        profanity,
        noError
    }
}
