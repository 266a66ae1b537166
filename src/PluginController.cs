using System;
using UnityEngine;
using RRMediation;

public class PluginController : MonoBehaviour
{
    /// <summary>
    /// Seconds of unscaled time that Update waits between product list retries; Initialize also
    /// resets the clock, so the first retry comes at least this long after initialization.
    /// </summary>
    private const float PRODUCT_LIST_REQUEST_DELTA = 5f;
    /// <summary>
    /// Retry cap. After ten requests Update stops asking, even if the product list has still not
    /// arrived.
    /// </summary>
    private const int PRODUCT_LIST_REQUEST_MAX_COUNT = 10;

    /// <summary>
    /// Set in Awake, so it points at whichever controller woke most recently.
    /// </summary>
    public static PluginController INSTANCE;
    /// <summary>
    /// Subscribers get lastProductId and lastAmount as they stood when OnPurchaseItemDone ran.
    /// </summary>
    public static event Action<string, int> purchaseItemDoneEvent;
    private float m_lastProductListRequestTime = 0;
    private int m_productListRequestCount = 0;
    public bool showVersionPopup = false;
    /// <summary>
    /// Guards Initialize. It is only set at the very end, so an exception in a step not wrapped by
    /// TryCatchAction leaves it false, and the next call repeats the whole setup.
    /// </summary>
    private bool hasInitialized = false;
    /// <summary>
    /// Respect points granted by the last purchase. It is zero for the boost and unlock products,
    /// and the bundle value (possibly doubled) otherwise.
    /// </summary>
    private int lastAmount = 0;
    private string lastProductId = string.Empty;

    public static event Action cleanUpShopEvent;
    public static event Action purchaseItemFailedEvent;
    public static event Action purchaseItemCancelEvent;

    void Awake()
    {
        INSTANCE = this;
    }

    void Start()
    {
        // Store and game network callbacks are hooked before Initialize runs, so any event raised
        // during plugin setup already finds its handler.
        RRPlugin.RRIAP.OnProductPurchasedEvent += purchaseSuccessful;
        RRPlugin.RRIAP.OnProductPurchasedFailEvent += purchaseFailedEvent;
        RRPlugin.RRIAP.OnProductPurchasedCancelEvent += purchaseCancelledCallBack;
        RRPlugin.RRGameNetwork.OnLoggedInEvent += playerAuthenticated;
        RRPlugin.RRGameNetwork.OnReportScoreSuccessful += reportScoreFinished;
        RRPlugin.RRVersionCheck.ShowPopup += OnShowVersionCheckPopup;
        TryInitFocusChange();
        RRAdNetworkMediationManager.houseAdIAPSuccess += HandleHouseAdIAPSuccess;
        Initialize();
    }

    /// <summary>
    /// Static, so the focus event is bound once per app run, even if another controller is created
    /// later.
    /// </summary>
    static bool FocusChangeInitialized = false;
    /// <summary>
    /// Polls every half second until RRInput.Instance exists. Invoke finds the method by its name
    /// string, so renaming this method stops the retry.
    /// </summary>
    private void TryInitFocusChange()
    {
        if (!FocusChangeInitialized)
        {
            if (RRInput.Instance != null)
            {
                RRInput.Instance.BindFocusEvent(OnFocusChange);
                FocusChangeInitialized = true;
            }
            else
                this.Invoke("TryInitFocusChange", 0.5f);
        }
    }

    /// <summary>
    /// Retries the product list request while the store is initialized but has no list. For
    /// example, if Initialize ran at t=10, requests go out after t=15, t=20 and so on, ten at most.
    /// Unscaled time keeps the retries going while focus loss has set timeScale to 0.
    /// </summary>
    void Update()
    {
        if (m_productListRequestCount < PRODUCT_LIST_REQUEST_MAX_COUNT
            && RRPlugin.RRPlugins.GetInstance().IAP.HasInitialized()
            && !RRPlugin.RRPlugins.GetInstance().IAP.HasProductList
            && Time.unscaledTime > m_lastProductListRequestTime + PRODUCT_LIST_REQUEST_DELTA)
        {
            Debug.LogWarning("Still no product list available! SendProductListRequest");
            m_productListRequestCount++;
            m_lastProductListRequestTime = Time.unscaledTime;
            RRPlugin.RRPlugins.GetInstance().IAP.SendProductListRequest();
        }
    }

    private void OnShowVersionCheckPopup()
    {
        showVersionPopup = true;
    }

    /// <summary>
    /// Logs only the exception message and swallows it, so one failing plugin call does not stop
    /// the remaining setup steps.
    /// </summary>
    private void TryCatchAction(Action aAction)
    {
        try
        {
            aAction();
        }
        catch (Exception e)
        {
            Debug.LogError("TryCatchAction failed! Error:" + e.Message);
        }
    }

    /// <summary>
    /// Safe to call more than once, because the hasInitialized guard makes later calls do nothing
    /// once setup has completed.
    /// </summary>
    public void Initialize()
    {
        if (!hasInitialized)
        {
            Debug.Log("Initializing Plugins!");
            SkateboardQualitySettings.Instance.LoadQualitySettings();
            // Ad mediation is skipped entirely on Google TV and Amazon TV.
            if (!RREtcetera.IsGoogleTV() && !RREtcetera.IsAmazonTV())
            {
                var mediationController = RRPlugin.RRPlugins.GetInstance().MediationController;
                mediationController.AddMediator(RRMediation.eMediator.admob, RRPlugin.PluginDatabase.Instance.AdMobDataHashtable);
                mediationController.AddMediator(RRMediation.eMediator.fyber, RRPlugin.PluginDatabase.Instance.FyberDataHashtable);
                mediationController.AddMediator(RRMediation.eMediator.mopub, RRPlugin.PluginDatabase.Instance.MoPubDataHashtable);
                mediationController.AddMediator(RRMediation.eMediator.amazon, RRPlugin.PluginDatabase.Instance.AmazonDataHashtable);
                mediationController.StartMediation(RRPlugin.PluginDatabase.Instance.MediationURL);
            }

            if (CONST.APP_TYPE == AppType.full)
            {
                RRMediationController.IsFullVersion = true;
            }

            // Restarts the retry timer, so Update does not request the product list immediately
            // after the store is initialized.
            m_lastProductListRequestTime = Time.unscaledTime;
            TryCatchAction(() =>
            {
                // Automatic login is attempted only if no earlier login has failed.
                if(RRPlugin.RRPlugins.GetInstance().GameNetwork.LoginFailedCount == 0)
                {
                    Debug.Log("PluginController::GameNetwork.Login");
                    RRPlugin.RRPlugins.GetInstance().GameNetwork.Login();
                }
            });

            TryCatchAction(() =>
            {
                RRPlugin.RRPlugins.GetInstance().IAP.Initialize();
            });

            TryCatchAction(() =>
            {
                RRPlugin.RRPlugins.GetInstance().Recorder.SetLowQualityDevice(true);
            });

            TryCatchAction(() =>
            {
                RRPlugin.RRPlugins.GetInstance().Recorder.SetMaximumRecordMinutes(5);
            });

            // Crash reporting is enabled only when the id is neither null nor empty.
            if (RRPlugin.PluginDatabase.Instance.UnityCrashPUID_Lite != null && RRPlugin.PluginDatabase.Instance.UnityCrashPUID_Lite != string.Empty)
            {
                RRPlugin.RRPlugins.GetInstance().EnableUnityCrashReporting(RRPlugin.PluginDatabase.Instance.UnityCrashPUID_Lite, RR_BuildInfo.RRBuildInfo.GetInfo().GameVersion, RRPlugin.RRSystemInfo.deviceUniqueIdentifier);
            }

            if (RRPlugin.PluginDatabase.Instance.TwitterEnabled)
            {
                TryCatchAction(() =>
                {
                    RRPlugin.RRPlugins.GetInstance().Twitter.Init(RRPlugin.PluginDatabase.Instance.Twitter.ConsumerKey, RRPlugin.PluginDatabase.Instance.Twitter.ConsumerSecret);
                });
            }

            // The exact equality means the review prompt appears only on the one run whose count
            // matches, and never on TV devices.
            if (CONST.APP_RUN_COUNT == CONST.SHOW_POP_UP_AFTER
                && !RREtcetera.IsAmazonTV()
                && !RREtcetera.IsGoogleTV())
            {
                TryCatchAction(() =>
                {
                    Prime31.EtceteraAndroid.askForReviewNow(SkateboardGameplayDatabase.Instance.KeysDefinitions.RatingTitle, SkateboardGameplayDatabase.Instance.KeysDefinitions.RatingBody, false);
                });
            }

            hasInitialized = true;
            ScheduleLocalNotification();
        }
    }

    void playerAuthenticated()
    {
    }

    void reportScoreFinished()
    {
    }

    /// <summary>
    /// Besides notifying listeners, a cancelled purchase releases the UI input lock and hides the
    /// activity view where one is implemented.
    /// </summary>
    void purchaseCancelledCallBack()
    {
        Utils.LogEventWithParameter("PurchaseResult", "Result", "Cancel");
        if (purchaseItemCancelEvent != null)
        {
            purchaseItemCancelEvent();
        }
        UIManager.instance.ClearInputLock();
        if (RRPlugin.RRPlugins.GetInstance().ActivityView.IsImplemented())
        {
            RRPlugin.RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0f);
        }
    }

    /// <summary>
    /// A house ad purchase is handled as a single NORMAL purchase, so it gets the same popup flow
    /// as a store purchase.
    /// </summary>
    void HandleHouseAdIAPSuccess(string obj)
    {
        purchaseSuccessful(obj, 1, RRPlugin.ePurchaseSuccessReason.NORMAL);
    }

    /// <summary>
    /// Logs the purchase, then matches productId against each special product key in turn. Boost
    /// and unlock products set profile flags, and anything else is treated as a respect point
    /// bundle. The event and the save run after whichever branch is taken.
    /// </summary>
    public void purchaseSuccessful(string productId, int qty, RRPlugin.ePurchaseSuccessReason aPurchaseSuccessReason)
    {
        Utils.LogEventWithParameter("PurchaseSuccessful", "ProductId", productId);
        Utils.LogEventWithParameter("PurchaseResult", "Result", "Success");
        SkateboardPlayerProfile currentProfile = SkateboardPlayerProfileManager.Instance.GetCurrentProfile();
        int bundleRespectPoint = CONST.GetBundleRespectPoint(productId);
        lastProductId = productId;
        // The comparison is case-insensitive and sits outside the chain below. So this product
        // also falls into one of the branches that follow, usually the bundle branch.
        if (productId.ToLower() == CONST.GetLiteToPaidId.ToLower())
        {
            SkateboardPlayerProfileManager.Instance.GetCurrentProfile().IsFullPurchased = true;
            CONST.APP_TYPE = AppType.full;
            if (RRPlugin.RRPlugins.GetInstance().MediationController.IsImplemented())
            {
                RRMediationController.IsFullVersion = true;
                RRPlugin.RRPlugins.GetInstance().MediationController.CloseBannerAd();
            }
        }

        // For NORMAL purchases a popup is shown, and OnPurchaseItemDone runs when it is dismissed.
        // For any other reason the done event is raised at once, with no popup.
        bool isMainCaller = aPurchaseSuccessReason == RRPlugin.ePurchaseSuccessReason.NORMAL ? true : false;

        if (productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.double_exp_bundle).ProductKey)
        {
            currentProfile.IAPDoubleEXP = true;
            lastAmount = 0;
            if (isMainCaller)
            {
                PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_item_doubleexp_text"), Language.Get(EN_LANG.PURCHASE_TITLE), this, "OnPurchaseItemDone", false);
            }
            else
            {
                OnPurchaseItemDone();
            }
        }
        else if (productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.quad_exp_bundle).ProductKey)
        {
            currentProfile.IAPQuadEXP = true;
            lastAmount = 0;
            if (isMainCaller)
            {
                PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_item_quadexp_text"), Language.Get(EN_LANG.PURCHASE_TITLE), this, "OnPurchaseItemDone", false);
            }
            else
            {
                OnPurchaseItemDone();
            }
        }
        else if (productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.unlimited_exp_bundle).ProductKey)
        {
            currentProfile.IAPUnlimitedEXP = true;
            // Marking the first bundle as bought here means a later respect point bundle does not
            // get the first-purchase doubling.
            currentProfile.HasBoughtFirstBundle = true;
            // This assigns a fixed experience value rather than adding to the current one.
            currentProfile.ProfileEXP = 9999999;
            lastAmount = 0;
            if (isMainCaller)
            {
                PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_item_unlimitedexp_text"), Language.Get(EN_LANG.PURCHASE_TITLE), this, "OnPurchaseItemDone", false);
            }
            else
            {
                OnPurchaseItemDone();
            }
        }
        else if (productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.unlock_locations).ProductKey)
        {
            currentProfile.IAPUnlockLocations = true;
            // Unlocks every level index defined in the game database.
            for (int i = 0; i < SkateboardGameDatabase.Instance.LevelDefinitions.Count; i++)
            {
                currentProfile.UnlockLevel(i);
            }
            lastAmount = 0;
            if (isMainCaller)
            {
                PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_item_unlocklocation_text"), Language.Get(EN_LANG.PURCHASE_TITLE), this, "OnPurchaseItemDone", false);
            }
            else
            {
                OnPurchaseItemDone();
            }
        }
        else if (productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.unlock_boards).ProductKey)
        {
            currentProfile.IAPUnlockBoards = true;
            for (int i = 0; i < SkateboardGameDatabase.Instance.BoardDefinitions.Count; i++)
            {
                // Unlocks every board index defined in the game database, passing false as the
                // second argument.
                currentProfile.UnlockBoard(i, false);
            }
            lastAmount = 0;
            if (isMainCaller)
            {
                PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_item_unlockboards_text"), Language.Get(EN_LANG.PURCHASE_TITLE), this, "OnPurchaseItemDone", false);
            }
            else
            {
                OnPurchaseItemDone();
            }
        }
        else if (productId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.unlock_characters).ProductKey)
        {
            currentProfile.IAPUnlockCharacters = true;
            for (int i = 0; i < SkateboardGameDatabase.Instance.CharacterDefinitions.Count; i++)
            {
                currentProfile.UnlockCharacter(i);
            }
            lastAmount = 0;
            if (isMainCaller)
            {
                PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get("popup_item_unlockriders_text"), Language.Get(EN_LANG.PURCHASE_TITLE), this, "OnPurchaseItemDone", false);
            }
            else
            {
                OnPurchaseItemDone();
            }
        }
        else
        {
            // The first respect point bundle is doubled. For example, a 500 point bundle grants
            // 1000 points and sets lastAmount to 1000 the first time, and 500 on later purchases.
            if (!currentProfile.HasBoughtFirstBundle)
            {
                bundleRespectPoint = bundleRespectPoint * 2;
                currentProfile.HasBoughtFirstBundle = true;
                // Records an analytics event with the player's completed session count at the time
                // of the first purchase.
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("First Purchase", (float)currentProfile.CurrentCompletedSessions);
            }
            currentProfile.ProfileEXP += bundleRespectPoint;
            lastAmount = bundleRespectPoint;
            if (isMainCaller)
            {
                PopUpController.GetInstance().ShowSmallInfoPopup(CONST.GetBundlePopUpText(productId, bundleRespectPoint), Language.Get(EN_LANG.PURCHASE_TITLE), this, "OnPurchaseItemDone", false);
            }
            else
            {
                OnPurchaseItemDone();
            }
        }

        // The shop clean-up is raised right after the branch. For NORMAL purchases this happens
        // before the popup is dismissed, and so before purchaseItemDoneEvent fires.
        if (cleanUpShopEvent != null)
        {
            cleanUpShopEvent();
        }

        // Saves the profile after all purchase changes have been applied, tagged with a fresh
        // Guid.
        currentProfile.Save(Guid.NewGuid(), true);
    }

    /// <summary>
    /// The popup calls this by its name string, so renaming it breaks the popup callback path.
    /// </summary>
    void OnPurchaseItemDone()
    {
        if (purchaseItemDoneEvent != null)
        {
            purchaseItemDoneEvent(lastProductId, lastAmount);
        }
    }

    void purchaseFailedEvent()
    {
        Utils.LogEventWithParameter("PurchaseResult", "Result", "Fail");
        // Shows a large warning popup with no callback, then notifies any failure listeners.
        PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get(EN_LANG.IN_APP_ERROR), Language.Get(EN_LANG.WARNING_TEXT), this, null, -1L);
        if (purchaseItemFailedEvent != null)
        {
            purchaseItemFailedEvent();
        }
    }

    /// <summary>
    /// Gaining focus sets timeScale to 1 and losing it sets timeScale to 0. Either way, this
    /// overwrites any time scale set elsewhere in the game.
    /// </summary>
    void OnFocusChange(bool aVal)
    {
        Debug.Log("OnFocusChange");
        if (aVal)
        {
            AdjustTimeScale(1);
        }
        else
        {
            AdjustTimeScale(0);
        }
    }

    private void AdjustTimeScale(float timeScale)
    {
        Time.timeScale = timeScale;
    }

    /// <summary>
    /// Notifications are scheduled only when the app pauses, not when it resumes.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            ScheduleLocalNotification();
        }
    }

    void ScheduleLocalNotification()
    {
    }
}
