/*
 * Runs a menu screen with four switchable sections (photos, partner logos, soundtrack logos and
 * credits), a profile readout, and a bottom bar with back and buy-points buttons. Start finds each
 * section under the prefab and wires every button to a handler named by string. It also registers
 * a controller navigation graph with AddNavButton. Tab presses go through SyncExtrasBTN, which
 * swaps the visible section, resets the tab toggles and rebuilds the bottom bar's links. Logo
 * buttons store a link and open it only after a confirm popup, while ad rewards add experience and
 * are shown with a timed roll-up in Update.
 */
using System;
using System.Collections.Generic;
using RRPlugin;
using RRMediation;
using UnityEngine;

/// <summary>
/// Builds on UIController, whose prefabGO, currentNav, navButtonList, popup queue and navigation
/// helpers are used here without being declared. Buttons call their handlers by method name, so
/// each private handler's name must keep matching the string that refers to it.
/// </summary>
public class ExtrasMenuHandler : UIController
{
    /// <summary>
    /// Which section is visible. NotDefined matches no case in SyncStateTabs or
    /// UpdateButtonNavigationWithTabs, so using it turns no tab on and leaves the bottom bar
    /// without navigation entries.
    /// </summary>
    private enum ExtrasMenuState
    {
        PartnerSettings,
        SoundTab,
        CreditPage,
        Photos,

        NotDefined
    }

    #region IVars
    /// <summary>
    /// Section roots, looked up once in Start. Every later FindChildByName searches beneath one of
    /// them, so they must be set before any Config method runs.
    /// </summary>
    private GameObject buttonsGO;
    private GameObject creditsGO;
    private GameObject soundGO;
    private GameObject partnerGO;
    private GameObject photosGO;
    private GameObject userProfileGO;

    private GameObject titleGO;

    /// <summary>
    /// Shared title text. Each Show method rewrites it, and on overscan devices every edit re-runs
    /// AdaptTitle.
    /// </summary>
    private SpriteText titleText;
    /// <summary>
    /// The "+N" gain label under the profile points. It is hidden except while a reward gain is
    /// pending or rolling.
    /// </summary>
    private SpriteText expSubTextExt;
    /// <summary>
    /// Profile points readout. Update overwrites it on every frame of a roll-up, and ConfigProfile
    /// resets it afterwards.
    /// </summary>
    private SpriteText expText;

    private UIButton continueBTN;
    private UIStateToggleBtn soundBTN;

    /// <summary>
    /// Starts as Photos to match the section Start shows directly. SyncExtrasBTN swaps sections
    /// only when the requested state differs from this value, so it must always describe what is on
    /// screen.
    /// </summary>
    private ExtrasMenuState currentState = ExtrasMenuState.Photos;
    private UIStateToggleBtn creditSettingsBTN;
    private UIStateToggleBtn partnersSettingsBTN;
    private UIStateToggleBtn photoSettingsBTN;
    private UIButton buyPtsBTN;

    private Vector3 titleGOdefaultPos = new Vector3();

    //Partner Vars
    private string m_selectedURL = String.Empty;

    //photo Stuff
    private Vector3 photoGOdefaultPos = new Vector3();

    /// <summary>
    /// Local y the photo section starts from in ExtrasSlideIn before easing back to its laid-out
    /// height.
    /// </summary>
    private float xOffSet = 20f;
    private bool isFirstViewing = true;

    /// <summary>
    /// Duration in seconds of the photo slide-in tween.
    /// </summary>
    private float simulationTime = 0.35f;

    /// <summary>
    /// Experience gained but not yet rolled into the points readout. UpdateCashGain adds to it, and
    /// Update drains it to zero when the roll-up ends.
    /// </summary>
    private SecuredInt m_cashGainAmount = new SecuredInt();
    /// <summary>
    /// Bottom-bar buttons and tab buttons cached so that UpdateButtonNavigationWithTabs can rebuild
    /// the bottom bar's links on every tab change.
    /// </summary>
    private GameObject m_buyPtsGameObject;
    /// <summary>
    /// One photo, one partner logo and one soundtrack logo are kept as upward targets from the
    /// bottom bar, one per section, so an upward move has a candidate in whichever section is
    /// active.
    /// </summary>
    private GameObject m_photo4;

    private GameObject m_photo6;

    private GameObject m_fkd;

    private GameObject m_back;

    private GameObject m_nectar;

    private GameObject m_outspoken;

    private GameObject m_templeton;

    private GameObject m_credit;

    private GameObject m_sound;

    private GameObject m_partners;

    private GameObject creditLeftGO;
    private GameObject creditRightGO;
    private UIButton photoOneFullscreen;
    private UIButton photoTwoFullscreen;
    private UIButton photoThreeFullscreen;
    private UIButton photoFourFullscreen;
    private UIButton photoFiveFullscreen;
    private UIButton photoSixFullscreen;
    /// <summary>
    /// Full-screen image opened most recently. It is null until the first thumbnail is opened and
    /// keeps its reference after closing. OnControllerBack uses it to decide whether back closes a
    /// photo or leaves the menu.
    /// </summary>
    private UIButton currentFullscreenPhoto;
    /// <summary>
    /// Close button shown over a full-screen photo. Opening a photo moves controller focus onto it.
    /// </summary>
    private UIButton closeFullscreenPhoto;

    private GameObject m_selectedTab;

    /// <summary>
    /// Navigation entry that had focus before a popup or full-screen photo took over. OnPopupDone
    /// returns focus to its owner.
    /// </summary>
    private UIButtonNavigation m_lastNav;
    private int shoeIndex;

    #endregion IVars

    #region Implementation of MonoBehaviour and UIController

    /// <summary>
    /// Sets the global game state and the prefab prefix before base.Awake, so both are already in
    /// place when the base runs.
    /// </summary>
    public override void Awake()
    {
        // Marks the game as being in a UI screen for code that reads CONST.GAME_STATE.
        CONST.GAME_STATE = GameState.UI;
        prefabName = "EXTRAS_MENU_";

        base.Awake();
    }

    public override void Start()
    {
        base.Start();

        // On overscan devices, the tab buttons, close button, title and bottom bar are moved
        // inside the visible area before anything else is configured.
        if (RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan())
        {
            AdaptElementsForTV();
        }

        // Sections GO
        buttonsGO = Utils.FindChildByName(prefabGO, "BUTTONS");
        creditsGO = Utils.FindChildByName(prefabGO, "CREDITS");
        soundGO = Utils.FindChildByName(prefabGO, "SOUND");
        partnerGO = Utils.FindChildByName(prefabGO, "PARTNERS");
        userProfileGO = Utils.FindChildByName(prefabGO, "PROFILE_INFO");
        photosGO = Utils.FindChildByName(prefabGO, "PHOTOS");

        //now config extra scene
        ConfigCommon();
        // Fills the profile labels from currentProfile. The same method runs again after each
        // reward roll-up to restore them.
        ConfigProfile();
        ConfigSharedBTN();
        ConfigPartnerSettings();
        ConfigSound();
        ConfigPhotos();

        // Turns the photo tab ON and the other three OFF to match the initial currentState.
        SyncStateTabs(currentState);
        // ExtrasSlideIn reads photoGOdefaultPos, which ConfigCommon captured above, so this call
        // must stay after ConfigCommon.
        ExtrasSlideIn();
        // The photo section is shown directly because SyncExtrasBTN would skip the swap here: the
        // requested state would equal the initial currentState.
        ShowPhotoSettings();

        // Extras Check Version
        m_popupQueue.Enqueue(new Action(CheckVersion));
        // The two startup checks are queued in order. NextPopup then starts working through the
        // queue.
        m_popupQueue.Enqueue(new Action(CheckPendingReward));

        NextPopup();

        //Ads
        if (CONST.APP_TYPE == AppType.full && !isTV && RRMediationController.IsVaild())
        {
            // Banners are touched only for the full app, off TV, with a usable mediation
            // controller. Large devices try to show one.
            if (RREtcetera.isLargeDevice())
            {
                TryShowBannerAd(false);
            }
            else
            {
                // Smaller devices lock the automatic banner refresh and close any banner that is
                // open.
                RRMediationController.INSTANCE.LockAutoUpdate();
                RRMediationController.INSTANCE.CloseBannerAd();
            }
        }
    }

    /// <summary>
    /// Looks up the UI camera by name and asks the overscan helper to pull renderer groups inside
    /// the visible area on both axes. The first call takes the four tab buttons, and the second
    /// takes the photo close button on its own. Each call passes a group of paths and a second list
    /// naming one member of that group. The title and bottom bar use the shared helpers.
    /// </summary>
    private void AdaptElementsForTV()
    {
        var m_uiCamera = GameObject.Find("UI_Camera").GetComponent<Camera>();

        RROverscanHelper.MoveRendererGroupInsideOverscan(m_uiCamera,
            new string[]
            {
                "BUTTONS/PHOTO_BTN",
                "BUTTONS/PARTNERS_BTN",
                "BUTTONS/SOUND_BTN",
                "BUTTONS/CREDITS_BTN",
            },
            new string[]
            {
                "BUTTONS/CREDITS_BTN",
            },
            eOverscanAxis.XY);

        RROverscanHelper.MoveRendererGroupInsideOverscan(m_uiCamera,
            new string[]
            {
                "PHOTOS/PHOTO_CLOSE",
            },
            new string[]
            {
                "PHOTOS/PHOTO_CLOSE",
            },
            eOverscanAxis.XY);

        AdaptTitleForTV("UI_Camera");
        AdaptBottomBarForTV("UI_Camera");
    }

    /// <summary>
    /// Runs after the startup popups finish. It clears the pending objective and achievement
    /// experience and restores controller focus through OnPopupDone. Where the mediation controller
    /// supports rewards, it then asks for any pending reward; a reward that arrives through
    /// rewardReceivedEvent reaches HandleUserReward.
    /// </summary>
    protected override void OnQueueComplete()
    {
        objectiveEXP = 0;
        achievementEXP = 0;
        OnPopupDone();

        // The null check comes first because INSTANCE is read before any method is called on it.
        if (RRMediationController.INSTANCE != null && RRMediationController.INSTANCE.HasRewardSupport())
        {
            RRMediationController.INSTANCE.RequestPendingReward();
        }
    }

    /**************************
     * Config Methods
     * **************************/
    private void ConfigCommon()
    {
        //common var
        titleGO = Utils.FindChildByName(prefabGO, "TITLE_TEXT");
        titleText = titleGO.GetComponent<SpriteText>();
        titleGOdefaultPos = titleGO.transform.position;
        // photoGOdefaultPos is the resting local position that ExtrasSlideIn tweens the photo
        // section back to.
        photoGOdefaultPos = photosGO.transform.localPosition;

        // Subscribing to text edits means every title change made by the Show methods re-applies
        // the overscan title adjustment.
        if (RRPlugin.RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan())
            titleText.delOnTextEdit += AdaptTitle;

        // While ads are showing, the black top strip is deactivated and the title is hidden.
        if (AreAdsAvailable())
        {
            GameObject blackTop = Utils.FindChildByName(prefabGO, "BLACK_TOP");
            blackTop.SetActive(false);

            // DontRequireReceiver lets the message go out even if nothing on the title handles
            // Hide.
            titleText.SendMessage("Hide", true, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void AdaptTitle()
    {
        AdaptTitleForTV("UI_Camera");
    }

    /// <summary>
    /// Jumps the photo section to local y = xOffSet (20) and springs it back to its recorded height
    /// over simulationTime (0.35 s), keeping x and z. The islocal flag makes iTween work in parent
    /// space, matching the localPosition values used here.
    /// </summary>
    private void ExtrasSlideIn()
    {
        photosGO.transform.localPosition = new Vector3(photosGO.transform.localPosition.x, xOffSet,
                photosGO.transform.localPosition.z);

        iTween.MoveTo(photosGO, iTween.Hash("y", photoGOdefaultPos.y, "islocal",
            true, "time", simulationTime, "easeType", "spring"));
    }

    /// <summary>
    /// Fills the name and points labels from currentProfile and hides the gain label. Points are
    /// formatted with "N0" in the current language's culture, so 12345 reads as 12,345 where that
    /// culture groups digits with commas. Update calls this again at the end of a roll-up, which
    /// resets expText to the final total.
    /// </summary>
    protected override void ConfigProfile()
    {
        SpriteText sT;
        GameObject profileNameGO = null;
        GameObject profilePtsGO = null;

        //ProfileVar
        profileNameGO = Utils.FindChildByName(userProfileGO, "NAME");
        profilePtsGO = Utils.FindChildByName(userProfileGO, "PTS");

        //ConfigProfileName
        sT = profileNameGO.GetComponent<SpriteText>();
        sT.Text = string.Format(Language.Get("profile_name_text"), currentProfile.ProfileName);

        //ConfigProfilePoints
        expText = profilePtsGO.GetComponent<SpriteText>();
        expText.Text = string.Format(Language.Get("profile_exp_text"), currentProfile.ProfileEXP.ToString("N0", Language.GetCultureForCurrentLanguage()));

        GameObject exp = Utils.FindChildByName(userProfileGO, "EXP");
        expSubTextExt = exp.GetComponent<SpriteText>();
        // This Hide message is sent without DontRequireReceiver, so the EXP object needs a
        // component that handles it.
        expSubTextExt.SendMessage("Hide", true);
    }

    /// <summary>
    /// Wires the back, buy-points and four tab buttons to their handlers and attaches pointer
    /// delegates to the tabs for hover states. It caches objects from the other sections and
    /// registers the starting navigation for the bottom bar and the tabs.
    /// </summary>
    private void ConfigSharedBTN()
    {
        GameObject backGO = null;
        backGO = Utils.FindChildByName(buttonsGO, "BTN_BACK");
        continueBTN = backGO.GetComponent<UIButton>();
        continueBTN.scriptWithMethodToInvoke = this;
        continueBTN.methodToInvoke = "OnContinue";
        continueBTN.touchScaleFactor = new Vector3(2f, 2f, 1);

        m_back = backGO;

        GameObject creditBTNGO = Utils.FindChildByName(buttonsGO, "CREDITS_BTN");
        creditSettingsBTN = creditBTNGO.GetComponent<UIStateToggleBtn>();
        creditSettingsBTN.scriptWithMethodToInvoke = this;
        creditSettingsBTN.methodToInvoke = "OnCreditOption";
        // The input delegate runs on pointer events and keeps the toggle's ON, OFF or HOVER look
        // in line with currentState. CreditButtonDelegate shows the rule.
        creditSettingsBTN.SetInputDelegate(CreditButtonDelegate);
        m_credit = creditBTNGO;

        GameObject soundBTNGO = Utils.FindChildByName(buttonsGO, "SOUND_BTN");
        soundBTN = soundBTNGO.GetComponent<UIStateToggleBtn>();
        soundBTN.scriptWithMethodToInvoke = this;
        soundBTN.methodToInvoke = "OnSoundOption";
        // Each tab gets both a click handler and a pointer delegate. The handler switches
        // sections, and the delegate only updates the toggle's look.
        soundBTN.SetInputDelegate(SoundtrackButtonDelegate);

        m_sound = soundBTNGO;

        GameObject partnerBTNGO = Utils.FindChildByName(buttonsGO, "PARTNERS_BTN");
        partnersSettingsBTN = partnerBTNGO.GetComponent<UIStateToggleBtn>();
        partnersSettingsBTN.scriptWithMethodToInvoke = this;
        partnersSettingsBTN.methodToInvoke = "OnPartnerOption";
        partnersSettingsBTN.SetInputDelegate(PartnerButtonDelegate);

        m_partners = partnerBTNGO;

        GameObject photoBTNGO = Utils.FindChildByName(buttonsGO, "PHOTO_BTN");
        photoSettingsBTN = photoBTNGO.GetComponent<UIStateToggleBtn>();
        photoSettingsBTN.scriptWithMethodToInvoke = this;
        photoSettingsBTN.methodToInvoke = "OnPhotoOption";
        photoSettingsBTN.SetInputDelegate(PhotoButtonDelegate);

        GameObject buyPts = Utils.FindChildByName(buttonsGO, "BTN_BUY_PTS");
        buyPtsBTN = buyPts.GetComponent<UIButton>();
        buyPtsBTN.scriptWithMethodToInvoke = this;
        buyPtsBTN.methodToInvoke = "OnBuyPts";
        buyPtsBTN.touchScaleFactor = new Vector3(2f, 2f, 1);

        m_buyPtsGameObject = buyPts;

        //Partners
        m_nectar = Utils.FindChildByName(partnerGO, "LOGO_NECTAR");
        GameObject omnit = Utils.FindChildByName(partnerGO, "LOGO_OMNIT");
        m_fkd = Utils.FindChildByName(partnerGO, "LOGO_FKD");
        GameObject darkStar = Utils.FindChildByName(partnerGO, "LOGO_DARKSTAR");

        //soundtrack
        m_outspoken = Utils.FindChildByName(soundGO, "LOGO_OUTSPOKEN");
        m_templeton = Utils.FindChildByName(soundGO, "LOGO_TEMPLETON");
        GameObject sinkAlaska = Utils.FindChildByName(soundGO, "LOGO_SINKALASKA");

        //photo
        m_photo6 = Utils.FindChildByName(photosGO, "PHOTO_6");
        m_photo4 = Utils.FindChildByName(photosGO, "PHOTO_4");
        GameObject p3 = Utils.FindChildByName(photosGO, "PHOTO_3");

        // Neighbour arrays are mirrored between entries: back lists buy-points in its second slot
        // and buy-points lists back in its first, which reads as left, right, up and down. Back's
        // upward candidates are a photo, a partner logo, a soundtrack logo and the credits tab.
        AddNavButton(m_back, null, new GameObject[] { m_buyPtsGameObject }, new GameObject[]
        {
            m_photo4, m_nectar, m_outspoken, m_credit

        }, null, "OnContinue", NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        // Tabs link sideways in the order photo, partners, sound, credits. Each tab's downward
        // list names a photo, a partner logo and a soundtrack logo, one per section, followed by
        // the bottom buttons.
        AddNavButton(m_credit, new GameObject[] { m_sound }, null, null
            , new GameObject[] { p3, darkStar, sinkAlaska, m_buyPtsGameObject, m_back }, "OnCreditOption",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        AddNavButton(m_sound, new GameObject[] { m_partners }, new GameObject[] { m_credit }, null
            , new GameObject[] { p3, darkStar, sinkAlaska, m_buyPtsGameObject, m_back }, "OnSoundOption"
            , NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        AddNavButton(m_partners, new GameObject[] { photoBTNGO }, new GameObject[] { m_sound }, null
            , new GameObject[] { p3, darkStar, sinkAlaska, m_buyPtsGameObject, m_back }, "OnPartnerOption"
            , NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        // The photo tab is the leftmost: it has no entry in its first slot.
        AddNavButton(photoBTNGO, null, new GameObject[] { m_partners }, null
            , new GameObject[] { p3, sinkAlaska, darkStar, m_buyPtsGameObject, m_back }, "OnPhotoOption"
            , NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        // UpdateButtonNavigationWithTabs replaces this bottom-bar wiring on every tab change.
        AddNavButton(m_buyPtsGameObject, new GameObject[] { m_back }, null, new GameObject[]{
            m_photo6, m_fkd, m_templeton, m_credit}, null, "OnBuyPts",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);
    }

    /// <summary>
    /// Re-registers the buy-points and back entries, changing only the last upward candidate.
    /// Partner and sound states end that list with their own tab, while Credits and Photos both end
    /// it with the credits tab, as in ConfigSharedBTN. Both entries are removed first so they are
    /// replaced rather than registered twice. A state with no case, such as NotDefined, leaves both
    /// unregistered.
    /// </summary>
    private void UpdateButtonNavigationWithTabs(ExtrasMenuState aState)
    {
        RemoveNavButton(m_buyPtsGameObject);
        RemoveNavButton(m_back);

        switch (aState)
        {
            // Credits and Photos share one body, so both give the bottom bar the same links.
            case ExtrasMenuState.CreditPage:
            case ExtrasMenuState.Photos:
                {
                    AddNavButton(m_buyPtsGameObject,
                            new GameObject[] { m_back },
                            null,
                            new GameObject[] { m_photo6, m_fkd, m_templeton, m_credit },
                            null,
                            "OnBuyPts",
                            NavigationAction.HighLightItem,
                            NavigationAction.HighLightItem);

                    AddNavButton(m_back,
                            null,
                            new GameObject[] { m_buyPtsGameObject },
                            new GameObject[] { m_photo4, m_nectar, m_outspoken, m_credit },
                            null,
                            "OnContinue",
                            NavigationAction.HighLightItem,
                            NavigationAction.HighLightItem);
                }
                break;
            case ExtrasMenuState.PartnerSettings:
                {
                    AddNavButton(m_buyPtsGameObject,
                            new GameObject[] { m_back },
                            null,
                            new GameObject[] { m_photo6, m_fkd, m_templeton, m_partners },
                            null,
                            "OnBuyPts",
                            NavigationAction.HighLightItem,
                            NavigationAction.HighLightItem);
                    AddNavButton(m_back,
                            null,
                            new GameObject[] { m_buyPtsGameObject },
                            new GameObject[] { m_photo4, m_nectar, m_outspoken, m_partners },
                            null,
                            "OnContinue",
                            NavigationAction.HighLightItem,
                            NavigationAction.HighLightItem);
                }
                break;
            case ExtrasMenuState.SoundTab:
                {
                    AddNavButton(m_buyPtsGameObject,
                            new GameObject[] { m_back },
                            null,
                            new GameObject[] { m_photo6, m_fkd, m_templeton, m_sound },
                            null,
                            "OnBuyPts",
                            NavigationAction.HighLightItem,
                            NavigationAction.HighLightItem);
                    AddNavButton(m_back,
                            null,
                            new GameObject[] { m_buyPtsGameObject },
                            new GameObject[] { m_photo4, m_nectar, m_outspoken, m_sound },
                            null,
                            "OnContinue",
                            NavigationAction.HighLightItem,
                            NavigationAction.HighLightItem);
                }
                break;
        }
    }

    /// <summary>
    /// Points each of the seven partner logos at its handler. Except on the two TV platforms
    /// checked below, it links the logos into a navigation grid whose edges lead to the back,
    /// buy-points and partners tab buttons.
    /// </summary>
    private void ConfigPartnerSettings()
    {
        UIButton sT;

        GameObject darkStarGO = Utils.FindChildByName(partnerGO, "LOGO_DARKSTAR");
        sT = darkStarGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = "OnDarkstar";
        var p3 = darkStarGO;

        GameObject fkdGO = Utils.FindChildByName(partnerGO, "LOGO_FKD");
        sT = fkdGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = "OnFKD";
        var fkd = fkdGO;

        GameObject jammypackGO = Utils.FindChildByName(partnerGO, "LOGO_JAMMYPACK");
        sT = jammypackGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = "OnJammypack";
        var p4 = jammypackGO;

        GameObject nectarGO = Utils.FindChildByName(partnerGO, "LOGO_NECTAR");
        sT = nectarGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = "OnNectar";
        GameObject p6 = nectarGO;

        GameObject ocRampsGO = Utils.FindChildByName(partnerGO, "LOGO_OCRAMPS");
        sT = ocRampsGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = "OnOCRamps";
        GameObject p5 = ocRampsGO;

        GameObject omnitGO = Utils.FindChildByName(partnerGO, "LOGO_OMNIT");
        sT = omnitGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = "OnOmnit";
        GameObject omnit = omnitGO;

        GameObject osirisGO = Utils.FindChildByName(partnerGO, "LOGO_OSIRIS");
        sT = osirisGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = "OnOsiris";
        GameObject osiris = osirisGO;

        // The local named soundtrackBTNGO holds the partners tab here, because it looks up
        // PARTNERS_BTN.
        GameObject soundtrackBTNGO = Utils.FindChildByName(buttonsGO, "PARTNERS_BTN");
        GameObject backGO = Utils.FindChildByName(buttonsGO, "BTN_BACK");
        GameObject buyPtsGO = Utils.FindChildByName(buttonsGO, "BTN_BUY_PTS");

        // On these TV platforms the logos keep their click handlers but get no navigation entries,
        // because the early return skips only the AddNavButton calls.
        if (RRPlugin.RREtcetera.IsAmazonTV() || RRPlugin.RREtcetera.IsGoogleTV())
        {
            return;
        }

        // The locals p3 to p6 are aliases for the logo objects found above.
        AddNavButton(p4, new GameObject[] { backGO }, new GameObject[] { omnit }, new GameObject[] { p5 }, new GameObject[] { p6 }, "OnJammypack",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        AddNavButton(p3, new GameObject[] { osiris }, null, new GameObject[] { soundtrackBTNGO }, new GameObject[] { omnit }
        , "OnDarkstar",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        AddNavButton(fkd, new GameObject[] { p6 }, null, new GameObject[] { omnit }, new GameObject[] { buyPtsGO }
        , "OnFKD",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        AddNavButton(p5, new GameObject[] { backGO }, new GameObject[] { osiris }, new GameObject[] { soundtrackBTNGO }, new GameObject[] { p4 }
        , "OnOCRamps",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        // This logo sits on the bottom edge of the grid: both its first and its last neighbour
        // lead to back.
        AddNavButton(p6, new GameObject[] { backGO }, new GameObject[] { fkd }, new GameObject[] { p4 }, new GameObject[] { backGO }
        , "OnNectar",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        AddNavButton(osiris, new GameObject[] { p5 }, new GameObject[] { darkStarGO }, new GameObject[] { soundtrackBTNGO }, new GameObject[] { omnit }
        , "OnOsiris",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        AddNavButton(omnit, new GameObject[] { p4 }, null, new GameObject[] { darkStarGO }, new GameObject[] { fkd }
        , "OnOmnit",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);
    }

    /// <summary>
    /// Applies the partner-section pattern to the eight soundtrack logos. Each logo gets its named
    /// handler, and off the two TV platforms they form a navigation grid whose edges reach the
    /// sound tab, back and buy-points buttons.
    /// </summary>
    private void ConfigSound()
    {
        UIButton sT;

        GameObject cdmGO = Utils.FindChildByName(soundGO, "LOGO_CDM");
        sT = cdmGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = "OnCDM";
        GameObject cdm = cdmGO;

        GameObject closerGO = Utils.FindChildByName(soundGO, "LOGO_CLOSER");
        sT = closerGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = "OnCloser";
        GameObject closer = closerGO;

        GameObject melodicGO = Utils.FindChildByName(soundGO, "LOGO_MELODIC");
        sT = melodicGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = "OnMelodic";
        GameObject melodic = melodicGO;

        GameObject outSpokenGO = Utils.FindChildByName(soundGO, "LOGO_OUTSPOKEN");
        sT = outSpokenGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = "OnOutspoken";
        GameObject outSpoken = outSpokenGO;

        GameObject pearGO = Utils.FindChildByName(soundGO, "LOGO_PEAR");
        sT = pearGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = "OnPear";
        GameObject pear = pearGO;

        GameObject sinkGO = Utils.FindChildByName(soundGO, "LOGO_SINKALASKA");
        sT = sinkGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = "OnSinkAlaska";
        GameObject sink = sinkGO;

        GameObject templetonGO = Utils.FindChildByName(soundGO, "LOGO_TEMPLETON");
        sT = templetonGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = "OnTempleton";
        GameObject templeton = templetonGO;

        GameObject voaGO = Utils.FindChildByName(soundGO, "LOGO_VOA");
        sT = voaGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = "OnVOA";
        GameObject voa = voaGO;

        GameObject soundtrackBTNGO = Utils.FindChildByName(buttonsGO, "SOUND_BTN");
        GameObject backGO = Utils.FindChildByName(buttonsGO, "BTN_BACK");
        GameObject buyPtsGO = Utils.FindChildByName(buttonsGO, "BTN_BUY_PTS");

        // As in the partner section, only the navigation entries are skipped on these platforms.
        if (RRPlugin.RREtcetera.IsAmazonTV() || RRPlugin.RREtcetera.IsGoogleTV())
        {
            return;
        }

        AddNavButton(voa, new GameObject[] { backGO }, new GameObject[] { pear }, new GameObject[] { soundtrackBTNGO }, new GameObject[] { outSpoken }
        , "OnVOA",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        AddNavButton(pear, new GameObject[] { voa }, new GameObject[] { sink }, new GameObject[] { soundtrackBTNGO }, new GameObject[] { cdm }
        , "OnPear",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        AddNavButton(sink, new GameObject[] { pear }, null, new GameObject[] { soundtrackBTNGO }
        , new GameObject[] { melodic }, "OnSinkAlaska",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        AddNavButton(outSpoken, new GameObject[] { backGO }, new GameObject[] { closer }, new GameObject[] { voa }, new GameObject[] { backGO }
        , "OnOutspoken",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        AddNavButton(cdm, new GameObject[] { outSpoken }, new GameObject[] { melodic }, new GameObject[] { pear }, new GameObject[] { closer }
        , "OnCDM",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        AddNavButton(melodic, new GameObject[] { cdm }, null, new GameObject[] { sink }, new GameObject[] { templeton }
        , "OnMelodic",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        AddNavButton(closer, new GameObject[] { outSpoken }, new GameObject[] { templeton }, new GameObject[] { cdm }, new GameObject[] { backGO }
        , "OnCloser",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        // The last logo entry leads to buy-points both sideways and downward, linking the grid's
        // corner to the bottom bar's right-hand button.
        AddNavButton(templeton, new GameObject[] { closer }, new GameObject[] { buyPtsGO }, new GameObject[] { melodic }, new GameObject[] { buyPtsGO }
        , "OnTempleton",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);
    }

    /// <summary>
    /// Six thumbnails each open their own full-screen image. The full-screen images and the close
    /// button all route to OnPhotoClose, and all of them start hidden. Photo navigation is
    /// registered on every platform, in two rows of three (1-2-3 above 4-5-6). The top row leads up
    /// to the photo tab, and the bottom row leads down to back or buy-points.
    /// </summary>
    private void ConfigPhotos()
    {
        UIButton sT;
        GameObject goTo;

        GameObject photoOneGO = Utils.FindChildByName(photosGO, "PHOTO_1");
        sT = photoOneGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = "OnPhotoOne";
        GameObject photoOne = photoOneGO;

        GameObject photoTwoGO = Utils.FindChildByName(photosGO, "PHOTO_2");
        sT = photoTwoGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = "OnPhotoTwo";
        GameObject photoTwo = photoTwoGO;

        GameObject photoThreeGO = Utils.FindChildByName(photosGO, "PHOTO_3");
        sT = photoThreeGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = "OnPhotoThree";
        GameObject photoThree = photoThreeGO;

        GameObject photoFourGO = Utils.FindChildByName(photosGO, "PHOTO_4");
        sT = photoFourGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = "OnPhotoFour";
        GameObject photoFour = photoFourGO;

        GameObject photoFiveGO = Utils.FindChildByName(photosGO, "PHOTO_5");
        sT = photoFiveGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = "OnPhotoFive";
        GameObject photoFive = photoFiveGO;

        GameObject photoSixGO = Utils.FindChildByName(photosGO, "PHOTO_6");
        sT = photoSixGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = "OnPhotoSix";
        GameObject photoSix = photoSixGO;

        goTo = Utils.FindChildByName(photosGO, "PHOTO_CLOSE");
        closeFullscreenPhoto = goTo.GetComponent<UIButton>();
        closeFullscreenPhoto.scriptWithMethodToInvoke = this;
        closeFullscreenPhoto.methodToInvoke = "OnPhotoClose";
        closeFullscreenPhoto.touchScaleFactor = new Vector3(2f, 2f, 1);
        var photoClose = goTo;
        closeFullscreenPhoto.Hide(true);

        goTo = Utils.FindChildByName(photosGO, "PHOTO_1_OPEN");
        photoOneFullscreen = goTo.GetComponent<UIButton>();
        photoOneFullscreen.scriptWithMethodToInvoke = this;
        // Tapping the open image itself also closes it, like the close button.
        photoOneFullscreen.methodToInvoke = "OnPhotoClose";

        goTo = Utils.FindChildByName(photosGO, "PHOTO_2_OPEN");
        photoTwoFullscreen = goTo.GetComponent<UIButton>();
        photoTwoFullscreen.scriptWithMethodToInvoke = this;
        photoTwoFullscreen.methodToInvoke = "OnPhotoClose";

        goTo = Utils.FindChildByName(photosGO, "PHOTO_3_OPEN");
        photoThreeFullscreen = goTo.GetComponent<UIButton>();
        photoThreeFullscreen.scriptWithMethodToInvoke = this;
        photoThreeFullscreen.methodToInvoke = "OnPhotoClose";

        goTo = Utils.FindChildByName(photosGO, "PHOTO_4_OPEN");
        photoFourFullscreen = goTo.GetComponent<UIButton>();
        photoFourFullscreen.scriptWithMethodToInvoke = this;
        photoFourFullscreen.methodToInvoke = "OnPhotoClose";
        goTo = Utils.FindChildByName(photosGO, "PHOTO_5_OPEN");
        photoFiveFullscreen = goTo.GetComponent<UIButton>();
        photoFiveFullscreen.scriptWithMethodToInvoke = this;
        photoFiveFullscreen.methodToInvoke = "OnPhotoClose";
        goTo = Utils.FindChildByName(photosGO, "PHOTO_6_OPEN");
        photoSixFullscreen = goTo.GetComponent<UIButton>();
        photoSixFullscreen.scriptWithMethodToInvoke = this;
        photoSixFullscreen.methodToInvoke = "OnPhotoClose";

        photoOneFullscreen.Hide(true);
        photoTwoFullscreen.Hide(true);
        photoThreeFullscreen.Hide(true);
        photoFourFullscreen.Hide(true);
        photoFiveFullscreen.Hide(true);
        photoSixFullscreen.Hide(true);
        // The local named soundtrackBTNGO holds the photo tab here, because it looks up PHOTO_BTN.
        GameObject soundtrackBTNGO = Utils.FindChildByName(buttonsGO, "PHOTO_BTN");
        GameObject backGO = Utils.FindChildByName(buttonsGO, "BTN_BACK");
        GameObject buyPtsGO = Utils.FindChildByName(buttonsGO, "BTN_BUY_PTS");

        // The close button has no neighbours, so while it holds focus, directional input finds no
        // target and only select or back act.
        AddNavButton(photoClose, null, null, null, null, "OnPhotoClose", NavigationAction.HighLightItem,
            NavigationAction.HighLightItem);

        AddNavButton(photoOne, new GameObject[] { backGO }, new GameObject[] { photoTwo }, new GameObject[] { soundtrackBTNGO }
        , new GameObject[] { photoFour }, "OnPhotoOne",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        AddNavButton(photoTwo, new GameObject[] { photoOne }, new GameObject[] { photoThree }, new GameObject[] { soundtrackBTNGO }
        , new GameObject[] { photoFive }, "OnPhotoTwo",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        AddNavButton(photoThree, new GameObject[] { photoTwo }, null, new GameObject[] { soundtrackBTNGO }
        , new GameObject[] { photoSix }, "OnPhotoThree",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        AddNavButton(photoFour, new GameObject[] { backGO }, new GameObject[] { photoFive }, new GameObject[] { photoOne }
        , new GameObject[] { backGO }, "OnPhotoFour",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        AddNavButton(photoFive, new GameObject[] { photoFour }, new GameObject[] { photoSix }, new GameObject[] { photoTwo }
        , new GameObject[] { backGO }, "OnPhotoFive",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        // Photo six lists both buy-points and back as downward candidates.
        AddNavButton(photoSix, new GameObject[] { photoFive }, new GameObject[] { buyPtsGO }, new GameObject[] { photoThree }
        , new GameObject[] { buyPtsGO, backGO }, "OnPhotoSix",
            NavigationAction.HighLightItem, NavigationAction.HighLightItem);
    }

    /**************************
    * Callback main methods
    * **************************/
    private void OnPhotoOne()
    {
        // Opening a photo closes the banner while the image covers the screen and saves focus so
        // the thumbnail gets it back later. With a controller active, focus moves onto the close
        // button. OnPhotoTwo to OnPhotoSix repeat this with their own image.
        if(AreAdsAvailable())
        {
            RRPlugins.GetInstance().MediationController.CloseBannerAd();
        }

        // Focus is saved before it moves below, so OnPhotoClose can hand it back through
        // OnPopupDone.
        m_lastNav = currentNav;
        currentFullscreenPhoto = photoOneFullscreen;
        currentFullscreenPhoto.Hide(false);
        closeFullscreenPhoto.Hide(false);
        if (RRInput.AnyActiveController())
        {
            PushNavBy(closeFullscreenPhoto.gameObject);
        }
    }

    private void OnPhotoTwo()
    {
        if (AreAdsAvailable())
        {
            RRPlugins.GetInstance().MediationController.CloseBannerAd();
        }

        m_lastNav = currentNav;
        currentFullscreenPhoto = photoTwoFullscreen;
        currentFullscreenPhoto.Hide(false);
        closeFullscreenPhoto.Hide(false);
        if (RRInput.AnyActiveController())
        {
            PushNavBy(closeFullscreenPhoto.gameObject);
        }
    }

    private void OnPhotoThree()
    {
        if (AreAdsAvailable())
        {
            RRPlugins.GetInstance().MediationController.CloseBannerAd();
        }

        m_lastNav = currentNav;
        currentFullscreenPhoto = photoThreeFullscreen;
        currentFullscreenPhoto.Hide(false);
        closeFullscreenPhoto.Hide(false);
        if (RRInput.AnyActiveController())
        {
            PushNavBy(closeFullscreenPhoto.gameObject);
        }
    }

    private void OnPhotoFour()
    {
        if (AreAdsAvailable())
        {
            RRPlugins.GetInstance().MediationController.CloseBannerAd();
        }

        m_lastNav = currentNav;
        currentFullscreenPhoto = photoFourFullscreen;
        currentFullscreenPhoto.Hide(false);
        closeFullscreenPhoto.Hide(false);
        if (RRInput.AnyActiveController())
        {
            PushNavBy(closeFullscreenPhoto.gameObject);
        }
    }

    private void OnPhotoFive()
    {
        if (AreAdsAvailable())
        {
            RRPlugins.GetInstance().MediationController.CloseBannerAd();
        }

        m_lastNav = currentNav;
        currentFullscreenPhoto = photoFiveFullscreen;
        currentFullscreenPhoto.Hide(false);
        closeFullscreenPhoto.Hide(false);
        if (RRInput.AnyActiveController())
        {
            PushNavBy(closeFullscreenPhoto.gameObject);
        }
    }

    private void OnPhotoSix()
    {
        if (AreAdsAvailable())
        {
            RRPlugins.GetInstance().MediationController.CloseBannerAd();
        }

        m_lastNav = currentNav;
        currentFullscreenPhoto = photoSixFullscreen;
        currentFullscreenPhoto.Hide(false);
        closeFullscreenPhoto.Hide(false);
        if (RRInput.AnyActiveController())
        {
            PushNavBy(closeFullscreenPhoto.gameObject);
        }
    }

    /// <summary>
    /// Restores the banner, hides the image and the close button, and hands focus back through
    /// OnPopupDone. That returns to m_lastNav only when no popup is active and a controller is in
    /// use.
    /// </summary>
    private void OnPhotoClose()
    {
        TryShowBannerAd(false);

        currentFullscreenPhoto.Hide(true);
        closeFullscreenPhoto.Hide(true);
        OnPopupDone();
    }

    /**************************
       * Config CallBacks Methods
       * **************************/

    private void SetToggleAction(GameObject go, string callBack)
    {
        UIStateToggleBtn toggleSet;
        // Points a toggle's callback at a handler on this object by name.
        toggleSet = go.GetComponent<UIStateToggleBtn>();
        toggleSet.scriptWithMethodToInvoke = this;
        toggleSet.methodToInvoke = callBack;
    }

    /// <summary>
    /// Wires the LEFT and RIGHT child buttons and the swipe gestures on the TAB child to the same
    /// two handlers. A right swipe acts like the right arrow and a left swipe like the left arrow.
    /// </summary>
    private void SetArrowCallBack(GameObject go, string leftCallBack, string rightCallBack)
    {
        UIButton sT;
        UIButtonGestureDetection uiGes;
        GameObject leftGO = Utils.FindChildByName(go, "LEFT");
        GameObject rightGO = Utils.FindChildByName(go, "RIGHT");
        GameObject sGo = Utils.FindChildByName(go, "TAB");

        sT = leftGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = leftCallBack;

        sT = rightGO.GetComponent<UIButton>();
        sT.scriptWithMethodToInvoke = this;
        sT.methodToInvoke = rightCallBack;

        uiGes = sGo.GetComponent<UIButtonGestureDetection>();
        uiGes.scriptTocall = this;
        uiGes.nextSwipMethod = rightCallBack;
        uiGes.prevSwipMethod = leftCallBack;
    }

    /**************************/

    private void ShowiOSWebView(string url)
    {
    }

    //Partner Callback
    private void OnDarkstar()
    {
        // Partner link flow: play the click sound, remember the link, log a link-clicked analytics
        // event tagged with the sponsor, then ask for confirmation. Only the popup's confirm
        // action reaches OnOpenURL, which opens whatever m_selectedURL holds at that moment.
        PlaySoundById(UISound.CLICK_SOUND);
        m_selectedURL = "http://links.example/sp3/gp/partners_ds";

        // A new dictionary is made on every click, so the single Add never meets a duplicate key.
        Dictionary<string, string> metaData = new Dictionary<string, string>();
        metaData.Add("Sponsor", "Darkstar");
        RRPlugins.GetInstance().Analytics.LogEventWithParameters("ExtrasMenu_LinkClicked", metaData);

        PopUpController.GetInstance().ShowSmallConfirmPopup(
            Language.Get("popup_open_url_text"),
            Language.Get("popup_confirm_title"),
            this,
            "OnOpenURL",
            null);
    }

    private void OnFKD()
    {
        // Each partner handler differs only in the stored link and the Sponsor value logged.
        PlaySoundById(UISound.CLICK_SOUND);
        m_selectedURL = "http://links.example/sp3/gp/partners_fkd";

        Dictionary<string, string> metaData = new Dictionary<string, string>();
        metaData.Add("Sponsor", "FKD");
        RRPlugins.GetInstance().Analytics.LogEventWithParameters("ExtrasMenu_LinkClicked", metaData);

        PopUpController.GetInstance().ShowSmallConfirmPopup(
            Language.Get("popup_open_url_text"),
            Language.Get("popup_confirm_title"),
            this,
            "OnOpenURL",
            null);
    }

    private void OnJammypack()
    {
        PlaySoundById(UISound.CLICK_SOUND);
        m_selectedURL = "http://links.example/sp3/gp/partners_jp";

        Dictionary<string, string> metaData = new Dictionary<string, string>();
        metaData.Add("Sponsor", "Jammypack");
        RRPlugins.GetInstance().Analytics.LogEventWithParameters("ExtrasMenu_LinkClicked", metaData);

        PopUpController.GetInstance().ShowSmallConfirmPopup(
            Language.Get("popup_open_url_text"),
            Language.Get("popup_confirm_title"),
            this,
            "OnOpenURL",
            null);
    }

    private void OnNectar()
    {
        PlaySoundById(UISound.CLICK_SOUND);
        m_selectedURL = "http://links.example/sp3/gp/partners_nec";

        Dictionary<string, string> metaData = new Dictionary<string, string>();
        metaData.Add("Sponsor", "Nectar");
        RRPlugins.GetInstance().Analytics.LogEventWithParameters("ExtrasMenu_LinkClicked", metaData);

        PopUpController.GetInstance().ShowSmallConfirmPopup(
            Language.Get("popup_open_url_text"),
            Language.Get("popup_confirm_title"),
            this,
            "OnOpenURL",
            null);
    }

    private void OnOCRamps()
    {
        PlaySoundById(UISound.CLICK_SOUND);
        m_selectedURL = "http://links.example/sp3/gp/partners_ocr";

        Dictionary<string, string> metaData = new Dictionary<string, string>();
        metaData.Add("Sponsor", "OCRamps");
        RRPlugins.GetInstance().Analytics.LogEventWithParameters("ExtrasMenu_LinkClicked", metaData);

        PopUpController.GetInstance().ShowSmallConfirmPopup(
            Language.Get("popup_open_url_text"),
            Language.Get("popup_confirm_title"),
            this,
            "OnOpenURL",
            null);
    }

    private void OnOmnit()
    {
        PlaySoundById(UISound.CLICK_SOUND);
        m_selectedURL = "http://links.example/sp3/gp/partners_on";

        Dictionary<string, string> metaData = new Dictionary<string, string>();
        metaData.Add("Sponsor", "Onnit");
        RRPlugins.GetInstance().Analytics.LogEventWithParameters("ExtrasMenu_LinkClicked", metaData);

        PopUpController.GetInstance().ShowSmallConfirmPopup(
            Language.Get("popup_open_url_text"),
            Language.Get("popup_confirm_title"),
            this,
            "OnOpenURL",
            null);
    }

    private void OnOsiris()
    {
        PlaySoundById(UISound.CLICK_SOUND);
        m_selectedURL = "http://links.example/sp3/gp/partners_os";

        Dictionary<string, string> metaData = new Dictionary<string, string>();
        metaData.Add("Sponsor", "Osiris");
        RRPlugins.GetInstance().Analytics.LogEventWithParameters("ExtrasMenu_LinkClicked", metaData);

        PopUpController.GetInstance().ShowSmallConfirmPopup(
            Language.Get("popup_open_url_text"),
            Language.Get("popup_confirm_title"),
            this,
            "OnOpenURL",
            null);
    }

    //SoundTrack CallBack
    private void OnCDM()
    {
        // Soundtrack handlers follow the same flow but tag the analytics event with an Artist key
        // instead of Sponsor. This separates the two groups under one event name.
        PlaySoundById(UISound.CLICK_SOUND);
        m_selectedURL = "http://links.example/sp3/gp/soundtrack_chaos";

        Dictionary<string, string> metaData = new Dictionary<string, string>();
        metaData.Add("Artist", "CDM");
        RRPlugins.GetInstance().Analytics.LogEventWithParameters("ExtrasMenu_LinkClicked", metaData);

        PopUpController.GetInstance().ShowSmallConfirmPopup(
            Language.Get("popup_open_url_text"),
            Language.Get("popup_confirm_title"),
            this,
            "OnOpenURL",
            null);
    }

    private void OnCloser()
    {
        PlaySoundById(UISound.CLICK_SOUND);
        m_selectedURL = "http://links.example/sp3/gp/soundtrack_closer";

        Dictionary<string, string> metaData = new Dictionary<string, string>();
        metaData.Add("Artist", "Closer");
        RRPlugins.GetInstance().Analytics.LogEventWithParameters("ExtrasMenu_LinkClicked", metaData);

        PopUpController.GetInstance().ShowSmallConfirmPopup(
            Language.Get("popup_open_url_text"),
            Language.Get("popup_confirm_title"),
            this,
            "OnOpenURL",
            null);
    }

    private void OnMelodic()
    {
        PlaySoundById(UISound.CLICK_SOUND);
        m_selectedURL = "http://links.example/sp3/gp/soundtrack_mif";

        Dictionary<string, string> metaData = new Dictionary<string, string>();
        metaData.Add("Artist", "Melodic");
        RRPlugins.GetInstance().Analytics.LogEventWithParameters("ExtrasMenu_LinkClicked", metaData);

        PopUpController.GetInstance().ShowSmallConfirmPopup(
            Language.Get("popup_open_url_text"),
            Language.Get("popup_confirm_title"),
            this,
            "OnOpenURL",
            null);
    }

    private void OnOutspoken()
    {
        PlaySoundById(UISound.CLICK_SOUND);
        m_selectedURL = "http://links.example/sp3/gp/soundtrack_wo";

        Dictionary<string, string> metaData = new Dictionary<string, string>();
        metaData.Add("Artist", "Outspoken");
        RRPlugins.GetInstance().Analytics.LogEventWithParameters("ExtrasMenu_LinkClicked", metaData);

        PopUpController.GetInstance().ShowSmallConfirmPopup(
            Language.Get("popup_open_url_text"),
            Language.Get("popup_confirm_title"),
            this,
            "OnOpenURL",
            null);
    }

    private void OnPear()
    {
        PlaySoundById(UISound.CLICK_SOUND);
        m_selectedURL = "http://links.example/sp3/gp/soundtrack_pear";

        Dictionary<string, string> metaData = new Dictionary<string, string>();
        metaData.Add("Artist", "Pear");
        RRPlugins.GetInstance().Analytics.LogEventWithParameters("ExtrasMenu_LinkClicked", metaData);

        PopUpController.GetInstance().ShowSmallConfirmPopup(
            Language.Get("popup_open_url_text"),
            Language.Get("popup_confirm_title"),
            this,
            "OnOpenURL",
            null);
    }

    private void OnSinkAlaska()
    {
        PlaySoundById(UISound.CLICK_SOUND);
        m_selectedURL = "http://links.example/sp3/gp/soundtrack_sa";

        Dictionary<string, string> metaData = new Dictionary<string, string>();
        metaData.Add("Artist", "SinkAlaska");
        RRPlugins.GetInstance().Analytics.LogEventWithParameters("ExtrasMenu_LinkClicked", metaData);

        PopUpController.GetInstance().ShowSmallConfirmPopup(
            Language.Get("popup_open_url_text"),
            Language.Get("popup_confirm_title"),
            this,
            "OnOpenURL",
            null);
    }

    private void OnTempleton()
    {
        PlaySoundById(UISound.CLICK_SOUND);
        m_selectedURL = "http://links.example/sp3/gp/soundtrack_temp";

        Dictionary<string, string> metaData = new Dictionary<string, string>();
        metaData.Add("Artist", "Templeton");
        RRPlugins.GetInstance().Analytics.LogEventWithParameters("ExtrasMenu_LinkClicked", metaData);

        PopUpController.GetInstance().ShowSmallConfirmPopup(
            Language.Get("popup_open_url_text"),
            Language.Get("popup_confirm_title"),
            this,
            "OnOpenURL",
            null);
    }

    private void OnVOA()
    {
        PlaySoundById(UISound.CLICK_SOUND);
        m_selectedURL = "http://links.example/sp3/gp/soundtrack_voa";

        Dictionary<string, string> metaData = new Dictionary<string, string>();
        metaData.Add("Artist", "VOA");
        RRPlugins.GetInstance().Analytics.LogEventWithParameters("ExtrasMenu_LinkClicked", metaData);

        PopUpController.GetInstance().ShowSmallConfirmPopup(
            Language.Get("popup_open_url_text"),
            Language.Get("popup_confirm_title"),
            this,
            "OnOpenURL",
            null);
    }

    /// <summary>
    /// Opens the link stored by the last logo clicked. Only the logo handlers assign m_selectedURL,
    /// so it reflects the most recent choice.
    /// </summary>
    private void OnOpenURL()
    {
        Application.OpenURL(m_selectedURL);
    }

    /// <summary>
    /// Leaves for the shop scene through the base coroutine loader.
    /// </summary>
    private void OnBuyPts()
    {
        PlaySoundById(UISound.CLICK_SOUND);
        StartCoroutine(LoadLevelByName(CONST.SKATE_SHOP));
    }

    private void OnRollBackCencel()
    {
    }

    //Call Backs
    public void OnContinue()
    {
        // Reached from the back button, from controller back, and from select on the back entry
        // through its callback name.
        PlaySoundById(UISound.CONTINUE_SOUND);

        StartCoroutine(LoadLevelByName(CONST.MAIN_MENU));

        // Attempt to show banner ad from extras instead of main menu in case there is no internet
        // and no banner ad has been shown yet.
        if (RRMediationController.IsVaild())
        {
            RRMediationController.INSTANCE.ShowBannerAd();
        }
    }

    public void OnSoundOption()
    {
        // Tab handlers record the pressed tab and route through SyncExtrasBTN, which decides
        // whether anything changes.
        m_selectedTab = soundBTN.gameObject;
        SyncExtrasBTN(ExtrasMenuState.SoundTab);
    }

    public void OnPartnerOption()
    {
        m_selectedTab = partnersSettingsBTN.gameObject;
        SyncExtrasBTN(ExtrasMenuState.PartnerSettings);
    }

    public void OnCreditOption()
    {
        m_selectedTab = creditSettingsBTN.gameObject;
        SyncExtrasBTN(ExtrasMenuState.CreditPage);
    }

    public void OnPhotoOption()
    {
        m_selectedTab = photoSettingsBTN.gameObject;
        SyncExtrasBTN(ExtrasMenuState.Photos);
    }

    /// <summary>
    /// Turns the three other tabs OFF and the chosen one ON. The chosen tab is left alone if it is
    /// already ON or HOVER, so a tab under the pointer or controller keeps its highlight.
    /// NotDefined matches no case and changes nothing.
    /// </summary>
    private void SyncStateTabs(ExtrasMenuState aState)
    {
        switch (aState)
        {
            case ExtrasMenuState.CreditPage:
                partnersSettingsBTN.SetToggleState("OFF");
                photoSettingsBTN.SetToggleState("OFF");
                soundBTN.SetToggleState("OFF");

                if (creditSettingsBTN.StateName != "ON" && creditSettingsBTN.StateName != "HOVER")
                {
                    creditSettingsBTN.SetToggleState("ON");
                }
                break;
            case ExtrasMenuState.PartnerSettings:
                creditSettingsBTN.SetToggleState("OFF");
                photoSettingsBTN.SetToggleState("OFF");
                soundBTN.SetToggleState("OFF");

                if (partnersSettingsBTN.StateName != "ON" && partnersSettingsBTN.StateName != "HOVER")
                {
                    partnersSettingsBTN.SetToggleState("ON");
                }
                break;
            case ExtrasMenuState.Photos:
                creditSettingsBTN.SetToggleState("OFF");
                partnersSettingsBTN.SetToggleState("OFF");
                soundBTN.SetToggleState("OFF");
                if (photoSettingsBTN.StateName != "ON" && photoSettingsBTN.StateName != "HOVER")
                {
                    photoSettingsBTN.SetToggleState("ON");
                }
                break;
            case ExtrasMenuState.SoundTab:
                creditSettingsBTN.SetToggleState("OFF");
                partnersSettingsBTN.SetToggleState("OFF");
                photoSettingsBTN.SetToggleState("OFF");

                if (soundBTN.StateName != "ON" && soundBTN.StateName != "HOVER")
                {
                    soundBTN.SetToggleState("ON");
                }
                break;
        }
    }

    /// <summary>
    /// Every branch resyncs the tabs, but only a real change plays the selection sound and swaps
    /// the section. For example, with currentState Photos, pressing the photo tab again only
    /// refreshes the toggles and the bottom-bar links. Pressing the sound tab instead plays the
    /// sound and calls ShowGameExtras.
    /// </summary>
    private void SyncExtrasBTN(ExtrasMenuState state)
    {
        if (state == ExtrasMenuState.SoundTab)
        {
            SyncStateTabs(state);

            if (currentState != state)
            {
                PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
                ShowGameExtras();
            }
        }
        else if (state == ExtrasMenuState.PartnerSettings)
        {
            SyncStateTabs(state);

            if (currentState != state)
            {
                PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
                ShowPartnerSettings();
            }
        }
        else if (state == ExtrasMenuState.Photos)
        {
            SyncStateTabs(state);

            if (currentState != state)
            {
                PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
                ShowPhotoSettings();
            }
        }
        else if (state == ExtrasMenuState.CreditPage)
        {
            SyncStateTabs(state);

            if (currentState != state)
            {
                PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
                ShowCreditSettings();
            }
        }

        // The bottom bar is rebuilt on every call, and currentState is written last because the
        // branches above compare against the old value.
        UpdateButtonNavigationWithTabs(state);
        currentState = state;
    }

    /// <summary>
    /// Each Show method sets the title from the language table and activates exactly one of the
    /// four sections.
    /// </summary>
    private void ShowGameExtras()
    {
        titleText.Text = Language.Get("soundtrack_main_gamemusic_title");

        creditsGO.SetActive(false);
        partnerGO.SetActive(false);
        photosGO.SetActive(false);

        soundGO.SetActive(true);

        // Of the four Show methods, only this one clears isFirstViewing.
        isFirstViewing = false;
    }

    private void ShowPartnerSettings()
    {
        titleText.Text = Language.Get("extras_partners_title");

        creditsGO.SetActive(false);
        partnerGO.SetActive(true);
        photosGO.SetActive(false);
        soundGO.SetActive(false);
    }

    private void ShowCreditSettings()
    {
        titleText.Text = Language.Get("extras_credits_title");

        creditsGO.SetActive(true);
        partnerGO.SetActive(false);
        photosGO.SetActive(false);
        soundGO.SetActive(false);
    }

    private void ShowPhotoSettings()
    {
        titleText.Text = Language.Get("extras_pictures_title");

        creditsGO.SetActive(false);
        partnerGO.SetActive(false);
        photosGO.SetActive(true);
        soundGO.SetActive(false);
    }

    // End of callback methods region

    protected override void OnEnableImpl()
    {
        // Every binding here has a matching unbind in OnDisableImpl. Keep the two lists in step so
        // no handler stays attached to the shared input and popup events after this screen is
        // disabled.
        RRInput.Instance.BindNavigateEvent(OnChangeNavigation);
        RRInput.Instance.BindOkEvent(OnItemSelect);
        RRInput.Instance.BindUpdateEvent(OnXperiaUpdate);
        RRInput.Instance.BindCancelEvent(OnControllerBack);
        RRInput.Instance.BindDeviceBackEvent(OnControllerBack);
        PopUpController.onPopupOpen += OnPopupOpen;
        PopUpController.onPopupDone += OnPopupDone;

        // Mediation events are hooked only when its singleton exists at enable time.
        if (RRMediationController.INSTANCE != null)
        {
            RRMediationController.INSTANCE.rewardReceivedEvent += HandleUserReward;
            RRMediationController.INSTANCE.getBannerTypeForScene += INSTANCE_getBannerTypeForScene;
        }
    }

    protected override void OnDisableImpl()
    {
        RRInput.Instance.UnbindNavigateEvent(OnChangeNavigation);
        RRInput.Instance.UnbindOkEvent(OnItemSelect);
        RRInput.Instance.UnbindUpdateEvent(OnXperiaUpdate);
        RRInput.Instance.UnbindCancelEvent(OnControllerBack);
        RRInput.Instance.UnbindDeviceBackEvent(OnControllerBack);
        PopUpController.onPopupOpen -= OnPopupOpen;
        PopUpController.onPopupDone -= OnPopupDone;

        if (RRMediationController.INSTANCE != null)
        {
            RRMediationController.INSTANCE.rewardReceivedEvent -= HandleUserReward;
            RRMediationController.INSTANCE.getBannerTypeForScene -= INSTANCE_getBannerTypeForScene;
        }
    }
    /**
     * Used to tell the mediation what kind of banner ad request to make based on scene layout.
     */
    private eSceneAdSize INSTANCE_getBannerTypeForScene()
    {
        // Checks run in order, so the resolution strings win over the device checks: a "1024"
        // layout gets a smart banner even on TV. Outside the three listed resolutions, TV gets a
        // medium ad, large devices get a smart banner and everything else gets a medium one.
        if (CONST.GetResolutionText() == "960")
        {
            return eSceneAdSize.ADSIZE_MEDIUM;
        }
        else if (CONST.GetResolutionText() == "1024")
        {
            return eSceneAdSize.ADSIZE_SMARTBANNER;
        }
        else if (CONST.GetResolutionText() == "1136")
        {
            return eSceneAdSize.ADSIZE_SMARTBANNER;
        }
        else if (isTV)
        {
            return eSceneAdSize.ADSIZE_MEDIUM;
        }
        else if (RREtcetera.isLargeDevice())
        {
            return eSceneAdSize.ADSIZE_SMARTBANNER;
        }
        else
        {
            return eSceneAdSize.ADSIZE_MEDIUM;
        }
    }

    /// <summary>
    /// Ignores events already marked dirty. If a full-screen photo is showing, back closes it.
    /// Otherwise, including before any photo has been opened, back leaves for the main menu.
    /// </summary>
    private void OnControllerBack(ref eInputEvent evt)
    {
        if (evt.isDirty)
            return;

        if (currentFullscreenPhoto != null)
        {
            if (currentFullscreenPhoto.IsHidden())
            {
                OnContinue();
            }
            else
            {
                OnPhotoClose();
            }
        }
        else
        {
            OnContinue();
        }
    }

    /// <summary>
    /// Saves focus and removes the highlight while a popup takes input. OnPopupDone restores it.
    /// </summary>
    private void OnPopupOpen()
    {
        m_lastNav = currentNav;
        ItemDeselect();
    }

    /// <summary>
    /// Restores focus only when the popup controller exists, no popup remains open and a controller
    /// is active. Focus goes back to the saved entry's owner if there is one, otherwise to the next
    /// available entry. Touch input gets no automatic highlight.
    /// </summary>
    private void OnPopupDone()
    {
        if (PopUpController.GetInstance() != null &&
            !PopUpController.GetInstance().IsPopupActive() &&
            RRInput.AnyActiveController())
        {
            if (m_lastNav != null)
            {
                SetNavBy(m_lastNav.owner);
            }
            else
            {
                FindNextNav();
            }
        }
    }

    /// <summary>
    /// Select triggers the focused entry's callback by name through SendMessage. The tab that is
    /// already active is excluded, so re-selecting the current tab does nothing.
    /// </summary>
    private void OnItemSelect(ref eInputEvent evt)
    {
        if (evt.isDirty)
            return;

        if (CanUseCurrentNav)
        {
            if (CanBeActiveNav())
            {
                if (!IsCurrentExtraStateTab(currentNav.owner))
                {
                    SendMessage(currentNav.CallBack);
                }
            }
        }
    }

    /// <summary>
    /// Pointer feedback for the credits tab, used only when no controller is active. Events without
    /// a collider hit are ignored. A mouse over this tab shows HOVER; a mouse elsewhere, or any
    /// non-mouse pointer, restores ON if credits is the current section and OFF otherwise. The
    /// partner, photo and sound delegates below apply the same rule to their own tab.
    /// </summary>
    private void CreditButtonDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.hitInfo.collider == null)
        {
            return;
        }

        // With a controller active, tab highlighting is left to SetUIControlState, which
        // OnChangeNavigation calls.
        if (!RRInput.AnyActiveController())
        {
            if (ptr.type == POINTER_INFO.POINTER_TYPE.MOUSE)
            {
                if (!ptr.hitInfo.collider.gameObject.Equals(creditSettingsBTN.gameObject))
                {
                    creditSettingsBTN.SetToggleState(currentState == ExtrasMenuState.CreditPage ? "ON" : "OFF");
                }
                else
                {
                    creditSettingsBTN.SetToggleState("HOVER");
                }
            }
            else
            {
                creditSettingsBTN.SetToggleState(currentState == ExtrasMenuState.CreditPage ? "ON" : "OFF");
            }
        }
    }

    private void PartnerButtonDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.hitInfo.collider == null)
        {
            return;
        }

        if (!RRInput.AnyActiveController())
        {
            if (ptr.type == POINTER_INFO.POINTER_TYPE.MOUSE)
            {
                if (!ptr.hitInfo.collider.gameObject.Equals(partnersSettingsBTN.gameObject))
                {
                    partnersSettingsBTN.SetToggleState(currentState == ExtrasMenuState.PartnerSettings ? "ON" : "OFF");
                }
                else
                {
                    partnersSettingsBTN.SetToggleState("HOVER");
                }
            }
            else
            {
                partnersSettingsBTN.SetToggleState(currentState == ExtrasMenuState.PartnerSettings ? "ON" : "OFF");
            }
        }
    }

    private void PhotoButtonDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.hitInfo.collider == null)
        {
            return;
        }

        if (!RRInput.AnyActiveController())
        {
            if (ptr.type == POINTER_INFO.POINTER_TYPE.MOUSE)
            {
                if (!ptr.hitInfo.collider.gameObject.Equals(photoSettingsBTN.gameObject))
                {
                    photoSettingsBTN.SetToggleState(currentState == ExtrasMenuState.Photos ? "ON" : "OFF");
                }
                else
                {
                    photoSettingsBTN.SetToggleState("HOVER");
                }
            }
            else
            {
                photoSettingsBTN.SetToggleState(currentState == ExtrasMenuState.Photos ? "ON" : "OFF");
            }
        }
    }

    private void SoundtrackButtonDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.hitInfo.collider == null)
        {
            return;
        }

        if (!RRInput.AnyActiveController())
        {
            if (ptr.type == POINTER_INFO.POINTER_TYPE.MOUSE)
            {
                if (!ptr.hitInfo.collider.gameObject.Equals(soundBTN.gameObject))
                {
                    soundBTN.SetToggleState(currentState == ExtrasMenuState.SoundTab ? "ON" : "OFF");
                }
                else
                {
                    soundBTN.SetToggleState("HOVER");
                }
            }
            else
            {
                soundBTN.SetToggleState(currentState == ExtrasMenuState.SoundTab ? "ON" : "OFF");
            }
        }
    }

    /// <summary>
    /// True only for the tab button matching currentState. NotDefined matches nothing.
    /// </summary>
    private bool IsCurrentExtraStateTab(GameObject tabGO)
    {
        switch (currentState)
        {
            case ExtrasMenuState.CreditPage:
                return tabGO == creditSettingsBTN.gameObject;
            case ExtrasMenuState.PartnerSettings:
                return tabGO == partnersSettingsBTN.gameObject;
            case ExtrasMenuState.Photos:
                return tabGO == photoSettingsBTN.gameObject;
            case ExtrasMenuState.SoundTab:
                return tabGO == soundBTN.gameObject;
            default:
                return false;
        }
    }

    /// <summary>
    /// A tab toggle shows HOVER when focused. When focus leaves, it shows ON or OFF depending on
    /// whether it is the current tab, so moving off the active tab keeps it lit. Other controls
    /// fall back to the base behaviour.
    /// </summary>
    protected override void SetUIControlState(GameObject target, bool active)
    {
        UIStateToggleBtn toggler = target.GetComponent<UIStateToggleBtn>();
        if (toggler)
        {
            string state = active ? "HOVER" : IsCurrentExtraStateTab(target) ? "ON" : "OFF";
            toggler.SetToggleState(state);
        }
        else
        {
            base.SetUIControlState(target, active);
        }
    }

    /// <summary>
    /// Moves controller focus along the registered graph. It looks up the neighbour of the focused
    /// owner in the given direction, clears the old highlight, switches currentNav and highlights
    /// the new entry. A direction with no neighbour leaves focus where it is and prints a message.
    /// </summary>
    private void OnChangeNavigation(RRInput.eInputNavigation direction, ref eInputEvent evt)
    {
        if (CanUseCurrentNav)
        {
            if (CanBeActiveNav())
            {
                if (navButtonList.Count > 0)
                {
                    UIButtonNavigation targetNav = GetNavigationObject(currentNav.owner, direction);
                    if (targetNav != null)
                    {
                        SetUIControlState(currentNav.owner, false);
                        currentNav = targetNav;
                        SetUIControlState(currentNav.owner, true);
                    }
                    else
                    {
                        print("OnChangeNavigation -> " + direction + " no Nav!");
                    }
                }
            }
        }
    }

    /// <summary>
    /// The raw reward is first scaled by the profile's GetEXPAmount, then added to both current and
    /// total experience before anything is displayed. The gain label and the popup both show the
    /// scaled figure.
    /// </summary>
    protected void HandleUserReward(int reward)
    {
        // Scale the reward amount based on any multipliers that have been set.
        reward = currentProfile.GetEXPAmount(reward);

        Debug.Log("Received reward of " + reward);
        // ProfileEXP already holds the new total from here on. That is why Update subtracts the
        // pending gain so its roll-up starts from the old value.
        currentProfile.ProfileEXP += reward;
        currentProfile.ProfileTotalEXP += reward;

        // Show the exp gained on the ui.
        UpdateCashGain(reward);

        PopUpController.GetInstance().ShowSmallInfoPopup(
            string.Format(Language.Get("popup_experience_points_text"),
            (reward).ToString("N0", Language.GetCultureForCurrentLanguage())),
            Language.Get("popup_sucessful_title"),
            this,
            null,
            false);
    }

    /// <summary>
    /// Zero or negative amounts are ignored. Gains accumulate, and each new one restarts a 3-second
    /// timer before HideCashGain starts the roll-up. For example, rewards of 100 and then 50 one
    /// second apart show +100, then +150, and a single roll-up of 150 begins 3 seconds after the
    /// second.
    /// </summary>
    private void UpdateCashGain(long amount)
    {
        if (amount > 0)
        {
            // The long amount is cast to int before it is added to the pending gain.
            m_cashGainAmount.Data += (int)amount;
            expSubTextExt.Hide(false);
            expSubTextExt.Text = "+" +
                string.Format(Language.Get("profile_exp_text"), m_cashGainAmount.Data.ToString("N0", Language.GetCultureForCurrentLanguage()));
            // Cancelling first keeps only one pending timer, so the roll-up waits for 3 quiet
            // seconds after the latest gain.
            CancelInvoke("HideCashGain");
            Invoke("HideCashGain", 3f);
        }
    }

    /// <summary>
    /// Starts the roll-up: Update sees isCalculatingEXP and drains amountToRoll from the full
    /// pending gain.
    /// </summary>
    private void HideCashGain()
    {
        isCalculatingEXP = true;
        amountToRoll = m_cashGainAmount.Data;
    }

    /// <summary>
    /// Roll-up state shared between HideCashGain and Update. currentEXP is the part of the gain
    /// already added back to the displayed total.
    /// </summary>
    float incrementEXP;
    float currentEXP;
    float amountToRoll;
    bool isCalculatingEXP;
    /// <summary>
    /// While rolling, each frame moves a ninetieth of the pending gain from amountToRoll into
    /// currentEXP. The readout shows ProfileEXP minus the gain plus currentEXP, so it climbs from
    /// the old total to the new one over about 90 frames. For a gain of 450 the step is 5, so the
    /// first frame shows old+5, and about 90 frames later amountToRoll reaches 0.
    /// </summary>
    public override void Update()
    {
        if (isCalculatingEXP)
        {
            // The step is recomputed every frame from the pending gain. A reward arriving mid-roll
            // enlarges that gain, and with it the step and the displayed starting point.
            incrementEXP = m_cashGainAmount.Data / 90f;
            amountToRoll -= incrementEXP;
            currentEXP += incrementEXP;
            expSubTextExt.Text = "+" + string.Format(Language.Get("profile_exp_text"), m_cashGainAmount.Data.ToString("N0", Language.GetCultureForCurrentLanguage()));
            expText.Text = string.Format(Language.Get("profile_exp_text"), (currentProfile.ProfileEXP - m_cashGainAmount.Data + currentEXP).ToString("N0", Language.GetCultureForCurrentLanguage()));
            PlaySoundById(UISound.EXP_TRICKLE);

            // Everything is reset, including the pending gain, so the next reward counts from
            // zero. ConfigProfile then redraws the final total and hides the gain label.
            if (amountToRoll <= 0)
            {
                amountToRoll = 0;
                currentEXP = 0;
                incrementEXP = 0;
                m_cashGainAmount.Data = 0;
                isCalculatingEXP = false;
                expSubTextExt.SendMessage("Hide", true);

                ConfigProfile();
            }
        }
    }
    #endregion
}
