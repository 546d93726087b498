/*
 * Drives one row of the mission list. ChangeDataModel fills the row from a mission: it marks the
 * row new or completed against the player's highest mission id, tints the button by region
 * affinity and hides the boss flag when there is none. A click runs checks on energy and the
 * normal-mission deck, each failure showing a popup, before asking the scene's
 * MissionListController to start the mission. RechargeEnergy refills energy from a potion or a
 * purchase, and after a potion is used it calls OnClick again so the checks rerun.
 */
using UnityEngine;
using FuzionServer;

public class MissionListItemController : MonoBehaviour
{
    /// <summary>
    /// Set by ChangeDataModel. OnClick and GetDataModel read it, so ChangeDataModel must run before
    /// the row is clicked.
    /// </summary>
    private MissionDataModel     dataModel;
    
    public UILabel      missionLabel;
    public UILabel      completedLabel;
    public UILabel      startButtonLabel;
    public UISprite     completedSprite;
    public UISprite     bossFlagImage;  
    
    public Color        completeColor;
    public Color        notCompleteColor;

    public GameObject   noBossElements;

    /// <summary>
    /// Passed unchanged to StartMission together with regionEnd.
    /// </summary>
    public bool         worldEnd;   
    // in the data model, I determine some things from the id that in the new system come from the server
    // thus we must invent this secondary value that we can then just feed lazily to the connector
    public bool         regionEnd;
    /// <summary>
    /// Reads back the colour that ChangeDataModel chose, so it is true only for rows shown as
    /// "New".
    /// </summary>
    public bool         IsNew
    {
        get
        {
            return (completedLabel.color == notCompleteColor);
        }
    }

    public void ChangeDataModel(MissionDataModel dataModel, int index)
    {
        this.dataModel = dataModel;
        missionLabel.SetLocalizationParameters(new object[] { dataModel.name });
    
        UISprite            background = GetComponent<ButtonController>().Background;
        string              spriteName = "buttonIronUp";

        // A mission is new when its id is above the highest mission id. If the highest is 12,
        // mission 13 shows "New" and mission 12 shows "Completed".
        if(Singleton<UserProfileManager>.instance.UserProfile.stats.highestMissionId < dataModel.id)
        {
            completedLabel.text          = "New";
            completedSprite.spriteName   = "iconNew";
            completedSprite.transform.localScale = new Vector3(12.0f, 10.0f, 1);
            completedLabel.color         = notCompleteColor;
        }
        else
        {
            completedLabel.text          = "Completed";
            completedLabel.color         = completeColor;
        }

        // Any affinity not listed keeps the default "buttonIronUp" sprite.
        switch(dataModel.regionDM.affinity)
        {
            case Affinity.Neutral   : spriteName = "buttonIronUp";      break;
            case Affinity.Earth     : spriteName = "buttonIronEarthUp"; break;
            case Affinity.Water     : spriteName = "buttonIronWaterUp"; break;
            case Affinity.Fire      : spriteName = "buttonIronFireUp";  break;
            case Affinity.Death     : spriteName = "buttonIronDeathUp"; break;

            default: break;
        }
        
        background.spriteName = spriteName;

        // With no boss, the other elements move up by the boss image's y scale less 2 to take its
        // place. The move is relative to their current position.
        if(dataModel.bossFlag == 0)
        {
            noBossElements.transform.localPosition = new Vector3 ( noBossElements.transform.localPosition.x, 
                                                                   noBossElements.transform.localPosition.y + bossFlagImage.transform.localScale.y - 2.0f,
                                                                   noBossElements.transform.localPosition.z);  
            bossFlagImage.enabled       = false;
        }

    }

    public MissionDataModel GetDataModel()
    {
        return dataModel;
    }

    public float GetHeight()
    {
        // The base of 108 covers a label of relativeSize.y 1, and each extra unit adds 18. A value
        // of 3 gives 108 + 2 * 18 = 144.
        return 108.0f + (missionLabel.relativeSize.y - 1) * 18.0f;
    }

    void OnClick()
    {
        UserProfile userProfile = Singleton<UserProfileManager>.instance.UserProfile;

        // The normal-mission deck is made current first, so every deck check below and the started
        // mission use that deck.
        Singleton<UserProfileManager>.instance.UserProfile.SetCurrentDeckIndex(userProfile.GetUserDeckFor(UserProfile.DECK_PURPOSES.NORMAL_MISSION));
        
        // The checks stop at the first failure, in this order: energy, leader cards equipped,
        // owned cards within card slots.
        if (userProfile.Energy < dataModel.energyCost)
        {
            RechargeEnergy();
        }
        else if(!Singleton<UserProfileManager>.instance.UserProfile.AreLeaderCardsEquipped(userProfile.GetUserDeckFor(UserProfile.DECK_PURPOSES.NORMAL_MISSION)))
		{
            PopupManager.ShowPopup( PopupDataModel.DeckNotReady( delegate() {
                SceneTransitionManager.PushToScene(SceneTransitionManager.Scene.CardEquipScene);
            }));
		}
		else if(userProfile.ownedCards.Count > userProfile.stats.cardSlots)
		{
			PopupManager.ShowPopup(PopupDataModel.TooManyCreatures( delegate() 
			{
				SceneTransitionManager.PushToScene(SceneTransitionManager.Scene.CardBrowserScene);
			}));
		}
        else
        {
            // The tutorial advances once those checks pass, even if the deck then turns out to be
            // empty.
            if (!TutorialState.IsDone)
            {
                TutorialState.Advance();
            }

            if(!Singleton<UserProfileManager>.instance.UserProfile.IsDeckEmpty(userProfile.GetUserDeckFor(UserProfile.DECK_PURPOSES.NORMAL_MISSION)))
            {
                // For a partly equipped deck, one popup choice opens the equip scene and the other
                // starts the mission as it is.
                if(!Singleton<UserProfileManager>.instance.UserProfile.IsDeckAllEquiped(userProfile.GetUserDeckFor(UserProfile.DECK_PURPOSES.NORMAL_MISSION)))
                {
                    PopupManager.ShowPopup( PopupDataModel.NoYes("Deck not Ready", "Do you want to set all of your deck?",
                        delegate()
                        {
                            SceneTransitionManager.PushToScene(SceneTransitionManager.Scene.CardEquipScene);
                        },

                        delegate()
                        {
                            (FindObjectOfType(typeof(MissionListController)) as MissionListController).StartMission(dataModel, worldEnd, regionEnd);
                        }));
                }
                else
                {
                    (FindObjectOfType(typeof(MissionListController)) as MissionListController).StartMission(dataModel, worldEnd, regionEnd);
                }
            }
            else
            {
                PopupManager.ShowPopup(PopupDataModel.Ok("Deck is Clean", "The Deck that you selected does not have any cards, please choose another one"));
            }
        }
    }
 
    /// <summary>
    /// Refills energy in one of three ways. With the general offer feature on, a popup offers to
    /// use a potion or to buy more. With the feature off, a held potion is used without asking.
    /// With no potion, an in-app purchase is offered.
    /// </summary>
    void RechargeEnergy()
    {
        // use server-side items for this now
        if( FeatureDataModel.IsFeatureEnabledForPlayer( Features.generalOffer ) )
        {
            if(Singleton<UserProfileManager>.instance.UserProfile.EnergyPotions > 0)
            {
                // The plural suffix follows the count: 1 gives "1 energy potion", 3 gives "3
                // energy potions".
                PopupManager.ShowPopup(PopupDataModel.Full("Out of Energy", string.Format("You currently have {0} energy potion{1}. Would you like to use one?", Singleton<UserProfileManager>.instance.UserProfile.EnergyPotions, Singleton<UserProfileManager>.instance.UserProfile.EnergyPotions == 1 ? string.Empty : "s"), "Use one", delegate ()
                {
                    // Input stays blocked and the loading popup stays up until the server replies.
                    // Both are cleared on either path.
                    UICamera.StartBlockingInput();
                    var autoRefreshHandle = LoadingPopupManager.ShowLoadingPopup(0.4f, LoadingPopupManager.TalkingToServer);
                    Singleton<SessionManager>.instance.ConsumeItem(CurrencyDataModel.KnownType.energyPotion.ToString(), delegate (Response response) {
                        // On an error, nothing happens beyond clearing the blocking state. The
                        // player must click again.
                        if (response.error != null)
                        {
                            UICamera.StopBlockingInput();
                            LoadingPopupManager.ClearLoadingPopup(autoRefreshHandle);
                            return;
                        }
                        UICamera.StopBlockingInput();
                        LoadingPopupManager.ClearLoadingPopup(autoRefreshHandle);
                        // On success, the whole OnClick check chain reruns, so the mission can
                        // start once energy is enough.
                        OnClick();
                    });

                }, "Buy", delegate ()
                {
                    SceneTransitionManager.PushToScene(SceneTransitionManager.Scene.PlayersInventoryScene);

                }, true));
            }
            else
            {
                PopupManager.ShowPopup(PopupDataModel.Full("Out of Energy", "You currently have no energy potions. Would you like to buy more?", null, null, "Buy", delegate ()
                {
                    SceneTransitionManager.PushToScene(SceneTransitionManager.Scene.PlayersInventoryScene);

                }, true));
            }
        }
        else if(Singleton<UserProfileManager>.instance.UserProfile.EnergyPotions > 0)
        {
            // In this branch the potion is consumed right away, with no confirmation popup.
            UICamera.StartBlockingInput();
            var autoRefreshHandle = LoadingPopupManager.ShowLoadingPopup(0.4f, LoadingPopupManager.TalkingToServer);
            Singleton<SessionManager>.instance.ConsumeItem(CurrencyDataModel.KnownType.energyPotion.ToString(), delegate (Response response) {
                if (response.error != null)
                {
                    UICamera.StopBlockingInput();
                    LoadingPopupManager.ClearLoadingPopup(autoRefreshHandle);
                    return;
                }
                UICamera.StopBlockingInput();
                LoadingPopupManager.ClearLoadingPopup(autoRefreshHandle);
                OnClick();
            });
        }
        else
        {
            PopupManager.ShowPopup(PopupDataModel.NoYes("Out of Energy", string.Format("Would you like to use {0} to buy more?", AppConfig.premiumCurrency), delegate ()
            {
                IAPManager.PurchaseItem("Fuzion_1xEnergyPotion", delegate (IAPManager.Result result)
                {
                    Log.Info("PurchaseItem completed with: " + result.ToString());

                    // An error shows a popup. Any result other than Error or Success does nothing.
                    if (result == IAPManager.Result.Error)
                    {
                        PopupManager.ShowPopup(PopupDataModel.Ok("Could Not Complete", "Your purchase could not be completed.\nPlease try again later.."));
                    }
                    else if (result == IAPManager.Result.Success)
                    {
                        // After a purchase, this runs again. With a potion now held, it takes a
                        // branch that offers or consumes it.
                        RechargeEnergy();
                    }

                });

            }, null));
        }
    }
}
