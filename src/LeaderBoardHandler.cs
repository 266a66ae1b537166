/*
 * Runs the leaderboard screen. Start finds the prefab's child panels and builds two parallel lists
 * of page names and upload IDs, with career first, the available levels next and best combo last.
 * It picks the opening page from the previous scene, wires the buttons and their navigation graph,
 * and draws the profile's default mode. The prev/next buttons, horizontal swipes and controller
 * input cycle a shared index and redraw the page. Local pages are filled from stored scores.
 * Online pages send a server request, and its callback fills up to fifteen rows only if its job id
 * still matches. Reward events add EXP at once, and Update then counts the displayed total up over
 * frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using RRMediation;
using RRPlugin;

public class LeaderBoardHandler : UIController
{
    /// <summary>
    /// These names fill the first and last slots of the name list, and each is also stored as its
    /// own upload ID, so both lists stay the same length.
    /// </summary>
    private const string LEADERBOARD_NAME_BEST_COMBO = "BESTCOMBO";
    private const string LEADERBOARD_NAME_CAREER = "CAREER";

    /// <summary>
    /// NotDefine is the starting value and is set again by OnBack, so the first SyncLB call always
    /// differs from it and draws a page.
    /// </summary>
    private enum LBState
    {
        Online, Local, NotDefine
    }

    #region leaderboard data
    /// <summary>
    /// Static, so it can be set before this screen loads. ConfigButtons reads it to hide the
    /// continue button when it is false.
    /// </summary>
    public new static bool LeaderboardHasContinueBtn = false;

    private GameObject profileGO;
    private GameObject buttonsGO;
    private GameObject lbinfoGO;
    private GameObject scoresGO;
    private GameObject riderTitleGO;
    private GameObject highScoreTitleGO;
    private GameObject highScoreShiftTitleGO;
    /// <summary>
    /// Filled by ConfigLBInfo and ConfigScores, and used by LeaderboardSlideIn as the y targets the
    /// panels spring back to.
    /// </summary>
    private Vector3 lbinfoGOdefaultPos;	//PLAYTEST
    private Vector3 scoresGOdefaultPos;	//PLAYTEST
    /// <summary>
    /// Index into both parallel lists. It is -1 when Start's level-name lookup finds no match, and
    /// GetTitle then logs its invalid-index error.
    /// </summary>
    private int currentIndex;

    //some muliscreen elements
    private UIButton buyPtsBTN;
    private SpriteText expSubTextExt;
    private SpriteText expText;
    private UIStateToggleBtn localBTN;
    private UIStateToggleBtn onlineBTN;
    private SpriteText lbTypeText;
    private SpriteText worldRankText;

    // game resource element
    int MAX_STAGE = 10;
    private SpriteText lbTitleText;
    private SpriteText rankText;
    /// <summary>
    /// Number of row objects, named "1" through "15" under TOP_LIST. Lists longer than this are cut
    /// to fifteen rows.
    /// </summary>
    private const int MAX_RECORD = 15;
    private GameObject listGO;
    private GameObject[] listEntries = new GameObject[MAX_RECORD];

    // touch status element
    private Rect swipeArea = new Rect(32, 44, 413, 233);
    private Vector2 touchEndPoint;

    // design element
    private LBState currentState = LBState.NotDefine;
    private float simulationTime = 0.35f;
    private Vector3 titlePos = Vector3.zero;

    private bool m_didOffset = false;
    /// <summary>
    /// Set from the server's "rank" field and copied into rankText by every PopulateLB call.
    /// rankText is hidden while the local mode is shown.
    /// </summary>
    private string userRank = "0";
    /// <summary>
    /// Parallel to m_arLeaderboardUploadIDList: the same index names a page in this list and gives
    /// its upload ID in the other.
    /// </summary>
    private List<string> m_arLeaderboardNameList = new List<string>();
    private List<string> m_arLeaderboardUploadIDList = new List<string>();

    /// <summary>
    /// Id of the newest request. Callback drops any response whose job id differs, so a slow reply
    /// for a page already left cannot overwrite the current one.
    /// </summary>
    private int m_lastJobId = 0;
    /// <summary>
    /// Its callback is removed before a new request is sent, on OnBack and on disable, so a late
    /// reply never reaches this handler afterwards.
    /// </summary>
    private ServerJob m_lastJob = null;

    private static bool hadError = false;
    bool wasBtnClicked;
    /// <summary>
    /// Focus saved when a popup opens, so OnPopupDone can return controller focus to the same
    /// button.
    /// </summary>
    private UIButtonNavigation m_lastNav;
    #endregion

    #region exp calculation

    /// <summary>
    /// Handles all counts for experience based money sprite text toggling display
    /// </summary>
    private float amountToRoll; // amount of EXP to display as count up

    /// <summary>
    /// Handles all counts for increment calculation of experience money
    /// </summary>
    private float incrementEXP;

    /// <summary>
    /// Handles all counts for currentEXP money display incrementation
    /// </summary>
    private float currentEXP;

    /// <summary>
    /// Handles all count for increment activation check
    /// </summary>
    private bool isCalculatingEXP;

    /// <summary>
    /// Handles money gained count that player has gotten using sprite text display
    /// display the summary and calculate the total money remaning
    /// </summary>
    private SecuredInt m_cashGainAmount = new SecuredInt();
    #endregion

    #region Leaderboard/Level Name Index
    /// <summary>
    /// Handles career leaderboard index in the m_arLeaderboardNameList
    /// </summary>
    private int CareerIndex
    {
        // Recomputed on every read. RefreshLeaderboardList puts career at index 0.
        get { return m_arLeaderboardNameList.IndexOf(LEADERBOARD_NAME_CAREER); }
    }

    /// <summary>
    /// Handles best combo leaderboard index in the m_arLeaderboardNameList
    /// </summary>
    private int BestComboIndex
    {
        // RefreshLeaderboardList adds best combo last, so this is Count - 1.
        get { return m_arLeaderboardNameList.IndexOf(LEADERBOARD_NAME_BEST_COMBO); }
    }
    #endregion

    #region Default Unity Function 
    /// <summary>
    /// Unity game logic function - Awake
    /// </summary>
    public override void Awake()
    {
        CONST.GAME_STATE = GameState.UI;
        // Set before base.Awake, so the prefab name is in place when the base class runs its own
        // Awake.
        prefabName = "LEADER_BOARD_";
        base.Awake(); // do not override Awake to load in prefab
    }

    /// <summary>
    /// Unity game logic function - Start
    /// </summary>
    public override void Start()
    {
        // Runs first because the child lookups below search prefabGO.
        base.Start();

        //RROverscan Code
        if (RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan() == true)
        {
            AdaptElementsForTV();
        }

        // get game element
        profileGO = Utils.FindChildByName(prefabGO, "PROFILE_INFO");
        buttonsGO = Utils.FindChildByName(prefabGO, "BUTTONS");
        lbinfoGO = Utils.FindChildByName(prefabGO, "LB_INFO");
        scoresGO = Utils.FindChildByName(prefabGO, "SCORES");

        // These three column headers are shown or hidden per page by SyncWithIndex.
        GameObject panelScore = Utils.FindChildByName(scoresGO, "PANEL_SCORE");
        riderTitleGO = Utils.FindChildByName(panelScore, "TEXT_CHAR_NAME");
        highScoreTitleGO = Utils.FindChildByName(panelScore, "TEXT_HIGH_SCORES");
        highScoreShiftTitleGO = Utils.FindChildByName(panelScore, "TEXT_HIGH_SCORES_SHIFT");

        // The list must exist before the index lookups below run.
        RefreshLeaderboardList();

        string prevScene = PlayerPrefs.GetString(CONST.KEY_PREV_SCENE, CONST.MAIN_MENU);

        if (prevScene == CONST.MAIN_MENU)
        {
            // Coming from the main menu opens the career page, which is index 0.
            currentIndex = this.CareerIndex;
        }
        else
        {
            // Otherwise it opens the page of the level that was last played. The index is -1 if
            // that level was filtered out of the list.
            currentIndex = m_arLeaderboardNameList.IndexOf(this.CurrentLevelDefinition.Name);
        }

        // check device setting
        ConfigProfile();
        // ConfigLBInfo and ConfigScores must run before SyncLB, because they set lbTitleText,
        // rankText and listGO, which the drawing code uses.
        ConfigButtons();
        ConfigLBInfo();
        ConfigScores();

        // Scales the rect from reference units. For example, with a width ratio of 2, x goes from
        // 32 to 64 and the width from 413 to 826.
        swipeArea.x *= CONST.WIDTH_RATIO;
        swipeArea.y *= CONST.HEIGHT_RATIO;
        swipeArea.width *= CONST.WIDTH_RATIO;
        swipeArea.height *= CONST.HEIGHT_RATIO;

        // set default
        ToggleValue defaultLB = SkateboardPlayerProfileManager.Instance.GetCurrentProfile().DefaultLeaderboard;
        // currentState is still NotDefine here, so SyncLB draws the chosen mode whichever one it
        // is.
        if (defaultLB == ToggleValue.ON)
        {
            SyncLB(LBState.Online);
            SyncStateTabs(LBState.Online);
        }
        else
        {
            SyncLB(LBState.Local);
            SyncStateTabs(LBState.Local);
        }

        // Runs after ConfigLBInfo and ConfigScores have saved the resting positions that the
        // slide-in returns to.
        LeaderboardSlideIn();		//PLAYTEST

        // CheckVersion is queued, and NextPopup starts working through the popup queue.
        m_popupQueue.Enqueue(CheckVersion);
        NextPopup();
    }

    /// <summary>
    /// Adapts this Leaderboard Form so that all it's main navigation buttons
    /// become inside the overscan area so that all buttons are in view at a tv.
    /// </summary>
    private void AdaptElementsForTV()
    {
        // Looks up the UI camera by its scene name. A camera with that name must exist on TV
        // devices.
        Camera UICamera = GameObject.Find("UI_Camera").GetComponent<Camera>();

        string[] backGroundObjectsNames = { "BUTTONS/TOGGLE_ONLINE",
                                            "BUTTONS/TOGGLE_LOCAL",
                                            "BUTTONS/BTN_GAME_CIRCLE",
                                            "BUTTONS/BTN_GOOGLE_PLAY",
                                            "BUTTONS/BTN_GAME_CENTER" };
        // Moves the online/local toggles and the network buttons inside the overscan area on both
        // axes. BTN_GOOGLE_PLAY is also passed in the second array.
        RROverscanHelper.MoveRendererGroupInsideOverscan(UICamera, backGroundObjectsNames, new string[] { "BUTTONS/BTN_GOOGLE_PLAY" }, eOverscanAxis.XY);

        //Note: Some Screens have non standard Title Bar, but all of them do have the same middle text!
        //With standartised Title Bar - a standart handling of the render instructions for this scenes is possible.
        this.AdaptTitleForTV("UI_Camera");

        //some screens have a non standard back and continue button. But every screen have the same bottom bar.
        //So one can generalize for all screens.
        this.AdaptBottomBarForTV("UI_Camera");
    }

    /// <summary>
    /// Clears the base class's pending objective and achievement EXP, then restores controller
    /// focus as if a popup had closed. If the mediation layer supports rewards, it asks for any
    /// pending reward, which arrives through HandleUserReward.
    /// </summary>
    protected override void OnQueueComplete()
    {
        objectiveEXP = 0;
        achievementEXP = 0;
        this.OnPopupDone();
        if (RRMediationController.INSTANCE != null && RRMediationController.INSTANCE.HasRewardSupport())
        {
            RRMediationController.INSTANCE.RequestPendingReward();
        }
    }
    #endregion

    #region internal function

    /// <summary>
    /// Refresh the leaderboard list with valid leaderboard ID's and leaderboard upload ID's
    /// </summary>
    private void RefreshLeaderboardList()
    {
        // Clearing first keeps repeated calls from adding duplicate pages.
        m_arLeaderboardNameList.Clear();
        m_arLeaderboardUploadIDList.Clear();

        // Career goes in slot 0 of both lists. CareerIndex and IsLevelIndex rely on this order.
        m_arLeaderboardNameList.Add(LEADERBOARD_NAME_CAREER);
        m_arLeaderboardUploadIDList.Add(LEADERBOARD_NAME_CAREER);

        // Levels are added in database order. Each adds a name and an upload ID together, so the
        // indices stay aligned.
        for (int i = 0; i < SkateboardGameDatabase.Instance.LevelDefinitions.Count; i++)
        {
            SkateboardLevelDefinition levelDef = SkateboardGameDatabase.Instance.LevelDefinitions[i];

            // The full app shows every level. Other builds show only levels whose availability
            // flags include the LITE bit.
            if (CONST.APP_TYPE == AppType.full || (levelDef.VersionAvailability & eAvailabilityType.LITE) != 0)
            {
                m_arLeaderboardNameList.Add(SkateboardGameDatabase.Instance.LevelDefinitions[i].Name);
                m_arLeaderboardUploadIDList.Add(SkateboardGameDatabase.Instance.LevelDefinitions[i].LeaderboardUploadID);
            }
        }

        // Best combo goes last. For example, a full build with three levels gives [CAREER, L1, L2,
        // L3, BESTCOMBO], so CareerIndex is 0, BestComboIndex is 4, and IsLevelIndex is true for 1
        // through 3.
        m_arLeaderboardNameList.Add(LEADERBOARD_NAME_BEST_COMBO);
        m_arLeaderboardUploadIDList.Add(LEADERBOARD_NAME_BEST_COMBO);
    }

    /// <summary>
    /// Slide in animation entry function
    /// </summary>
    private void LeaderboardSlideIn()
    {
        // Only the local y changes; x and z are kept as they are.
        lbinfoGO.transform.localPosition = new Vector3(lbinfoGO.transform.localPosition.x,
                                    20f,
                                    lbinfoGO.transform.localPosition.z);

        // Both panels are first placed at y = 20 and then sprung back to their saved local y.
        iTween.MoveTo(lbinfoGO, iTween.Hash("y", lbinfoGOdefaultPos.y,
                                            "islocal", true,
                                            "time", simulationTime,
                                            "easeType", "spring"));


        scoresGO.transform.localPosition = new Vector3(scoresGO.transform.localPosition.x,
                            20f,
                            scoresGO.transform.localPosition.z);

        // Uses the same spring tween and duration as the info panel, so the two panels land
        // together.
        iTween.MoveTo(scoresGO, iTween.Hash("y", scoresGOdefaultPos.y,
                                            "islocal", true,
                                            "time", simulationTime,
                                            "easeType", "spring"));
    }

    /// <summary>
    /// Configures the profile panel of current profile.
    /// </summary>
    protected override void ConfigProfile()
    {
        // Also called when the EXP count-up ends, to rewrite the wallet text with the final
        // ProfileEXP value.
        GameObject go = null;
        SpriteText txt = null;

        go = Utils.FindChildByName(profileGO, "NAME");
        txt = go.GetComponent<SpriteText>();
        txt.Text = string.Format(Language.Get("profile_name_text"), currentProfile.ProfileName);

        // wallet
        go = Utils.FindChildByName(profileGO, "PTS");
        this.expText = go.GetComponent<SpriteText>();
        // "N0" adds group separators and no decimals in the current language's culture; for
        // example, 12345 becomes "12,345" under an English culture.
        this.expText.Text = string.Format(Language.Get("profile_exp_text"), currentProfile.ProfileEXP.ToString("N0", Language.GetCultureForCurrentLanguage()));

        //money modtifier calculation sprite
        go = Utils.FindChildByName(profileGO, "EXP");
        this.expSubTextExt = go.GetComponent<SpriteText>();
        // The gain text stays hidden until UpdateCashGain shows it.
        expSubTextExt.SendMessage("Hide", true);

        // When ads are available, the top black bar and the title text are turned off.
        if (AreAdsAvailable())
        {
            go = Utils.FindChildByName(prefabGO, "BLACK_TOP");
            go.SetActive(false);

            go = Utils.FindChildByName(prefabGO, "TITLE_TEXT");
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Configures the buttons of all leaderboard form
    /// </summary>
    private void ConfigButtons()
    {
        // load last scene info
        string prevScene = PlayerPrefs.GetString(CONST.KEY_PREV_SCENE, CONST.MAIN_MENU);

        GameObject btn = null;
        UIButton uiBtn = null;

        // back button
        btn = Utils.FindChildByName(buttonsGO, "BTN_BACK");
        uiBtn = btn.GetComponent<UIButton>();
        // Each button calls its handler by method-name string on this object, so renaming OnBack,
        // OnContinue or the other handlers would silently break their buttons.
        uiBtn.scriptWithMethodToInvoke = this;
        uiBtn.methodToInvoke = "OnBack";
        uiBtn.touchScaleFactor = CONST.BACK_CONTINUE_BUTTON_SCALE;
        GameObject backBTN = btn;

        // continue selection button
        btn = Utils.FindChildByName(buttonsGO, "BTN_CONTINUE");
        uiBtn = btn.GetComponent<UIButton>();
        uiBtn.scriptWithMethodToInvoke = this;
        uiBtn.methodToInvoke = "OnContinue";
        // Hidden unless the static LeaderboardHasContinueBtn flag was set before this screen
        // opened.
        if(!LeaderboardHasContinueBtn)
            uiBtn.SendMessage("Hide",true);
        uiBtn.touchScaleFactor = CONST.BACK_CONTINUE_BUTTON_SCALE;
        GameObject continueBTN = btn;

        //prev button
        btn = Utils.FindChildByName(buttonsGO, "BTN_LEFT_ARROW");
        uiBtn = btn.GetComponent<UIButton>();
        uiBtn.scriptWithMethodToInvoke = this;
        uiBtn.methodToInvoke = "OnPrevStage";
        // The arrow buttons scale their touch area 2.5 times wide and 2 times tall.
        uiBtn.touchScaleFactor = new Vector3(2.5f, 2f, 1);
        GameObject prevBTN = btn;

        //next button
        btn = Utils.FindChildByName(buttonsGO, "BTN_RIGHT_ARROW");
        uiBtn = btn.GetComponent<UIButton>();
        uiBtn.scriptWithMethodToInvoke = this;
        uiBtn.methodToInvoke = "OnNextStage";
        uiBtn.touchScaleFactor = new Vector3(2.5f, 2f, 1);
        GameObject nextBTN = btn;

        //game center/google play
        GameObject ggBTN = null;

        {
            // The game circle button is deactivated in every case.
            btn = Utils.FindChildByName(buttonsGO, "BTN_GAME_CIRCLE");
            btn.SetActive(false);
        }

        btn = Utils.FindChildByName(buttonsGO, "BTN_GOOGLE_PLAY");
        uiBtn = btn.GetComponent<UIButton>();
        uiBtn.scriptWithMethodToInvoke = this;
        uiBtn.methodToInvoke = "OnGameCenter";
        ggBTN = btn;

        // When the game network is disabled, the Google Play button is turned off, and the toggles
        // below are shifted to take its place.
        if (!PluginDatabase.Instance.GameNetworkEnabled)
        {
            if (ggBTN != null)
            {
                ggBTN.SetActive(false);
            }
        }

        //online leaderboard button
        btn = Utils.FindChildByName(buttonsGO, "TOGGLE_ONLINE");

        onlineBTN = btn.GetComponent<UIStateToggleBtn>();
        onlineBTN.scriptWithMethodToInvoke = this;
        onlineBTN.methodToInvoke = "OnOnline";
        // This delegate switches the tab between hover and its current state for mouse input.
        onlineBTN.AddInputDelegate(OnlineButtonDelegate);

        if (ggBTN != null)
        {
            if (ggBTN.activeSelf == false)
            {
                // 2.6 is added to the world x, and the sum is then multiplied by the prefab's x
                // scale. For example, x = 1 with a scale of 1 gives 3.6.
                btn.transform.position = new Vector3(
                    (btn.transform.position.x + 2.6f) * prefabGO.transform.localScale.x,
                    btn.transform.position.y,
                    btn.transform.position.z
                    );
            }
        }
        else
        {
            btn.transform.position = new Vector3(
                (btn.transform.position.x + 2.6f) * prefabGO.transform.localScale.x,
                btn.transform.position.y,
                btn.transform.position.z
                );
        }

        // These references are kept for the navigation graph below.
        GameObject toggleOnlineBTN = btn;

        //local leaderboard button
        btn = Utils.FindChildByName(buttonsGO, "TOGGLE_LOCAL");

        localBTN = btn.GetComponent<UIStateToggleBtn>();
        localBTN.scriptWithMethodToInvoke = this;
        localBTN.methodToInvoke = "OnLocal";
        localBTN.AddInputDelegate(LocalButtonDelegate);

        if (ggBTN != null)
        {
            if (ggBTN.activeSelf == false)
            {
                btn.transform.position = new Vector3(
                    (btn.transform.position.x + 2.6f) * prefabGO.transform.localScale.x,
                    btn.transform.position.y,
                    btn.transform.position.z
                    );
            }
        }
        else
        {
            btn.transform.position = new Vector3(
                (btn.transform.position.x + 2.6f) * prefabGO.transform.localScale.x,
                btn.transform.position.y,
                btn.transform.position.z
                );
        }

        GameObject toggleLocalBTN = btn;

        // buy points button
        btn = Utils.FindChildByName(buttonsGO, "BTN_BUY_PTS");
        buyPtsBTN = btn.GetComponent<UIButton>();
        buyPtsBTN.scriptWithMethodToInvoke = this;
        buyPtsBTN.methodToInvoke = "OnBuyPts";
        buyPtsBTN.touchScaleFactor = new Vector3(2f, 2f, 1);
        GameObject buyPtsBTNTemp = btn;

        // Each call registers a focusable button, four arrays of neighbours, and the handler name
        // that OnItemSelect sends when the button is selected. The Google Play button sits next to
        // the online toggle as an alternative neighbour and may be inactive.
        AddNavButton(backBTN, null, new GameObject[] { buyPtsBTNTemp }, new GameObject[] { prevBTN }, null, "OnBack", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
        AddNavButton(continueBTN, new GameObject[] { buyPtsBTNTemp }, null, new GameObject[] { nextBTN }, null, "OnContinue", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
        AddNavButton(prevBTN, new GameObject[] { backBTN }, new GameObject[] { nextBTN }, new GameObject[] { ggBTN, toggleOnlineBTN }, new GameObject[] { backBTN }, "OnPrevStage", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
        AddNavButton(nextBTN, new GameObject[] { prevBTN }, null, new GameObject[] { ggBTN, toggleOnlineBTN }, new GameObject[] { buyPtsBTNTemp }, "OnNextStage", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
        AddNavButton(ggBTN, new GameObject[] { toggleOnlineBTN, toggleLocalBTN }, null, null, new GameObject[] { nextBTN }, "OnGameCenter", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
        AddNavButton(toggleOnlineBTN, new GameObject[] { toggleLocalBTN }, new GameObject[] { ggBTN }, null, new GameObject[] { nextBTN }, "OnOnline", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
        AddNavButton(toggleLocalBTN, null, new GameObject[] { toggleOnlineBTN, ggBTN }, null, new GameObject[] { nextBTN }, "OnLocal", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
        AddNavButton(buyPtsBTNTemp, new GameObject[] { backBTN }, new GameObject[] { continueBTN }, new GameObject[] { nextBTN }, null, "OnBuyPts", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
    }

    /// <summary>
    /// Configures the leaderboard info.
    /// </summary>
    private void ConfigLBInfo()
    {
        GameObject go = null;

        // level title
        go = Utils.FindChildByName(lbinfoGO, "TEXT_LEVEL_TITLE");
        // Left empty until SyncWithIndex writes the page title.
        lbTitleText = go.GetComponent<SpriteText>();
        lbTitleText.Text = string.Empty;
        titlePos = go.transform.position;

        // user rank
        go = Utils.FindChildByName(lbinfoGO, "TEXT_RANK");
        rankText = go.GetComponent<SpriteText>();
        rankText.Text = "0";

        // type title
        go = Utils.FindChildByName(lbinfoGO, "TYPE_TITLE_TEXT");
        lbTypeText = go.GetComponent<SpriteText>();

        go = Utils.FindChildByName(lbinfoGO, "RANK_TITLE_TEXT");
        worldRankText = go.GetComponent<SpriteText>();
        // The world-rank label stays hidden until SyncLB switches to the online mode.
        worldRankText.Hide(true);

        // Saved here, before LeaderboardSlideIn moves the panel, so the slide-in has a resting
        // position to return to.
        lbinfoGOdefaultPos = lbinfoGO.transform.localPosition;		//PLAYTEST
    }

    /// <summary>
    /// Configures the leaderboard scores.
    /// </summary>
    private void ConfigScores()
    {
        // list view
        listGO = Utils.FindChildByName(scoresGO, "TOP_LIST");

        // create leaderboard using input score data
        for (int i = 0; i < MAX_RECORD; ++i)
        {
            // Row i is the child named i + 1, so listEntries[0] is the object named "1".
            listEntries[i] = Utils.FindChildByName(listGO, (i + 1).ToString());
        }

        // turn it off at the beginning
        listGO.SetActive(false);

        scoresGOdefaultPos = scoresGO.transform.localPosition;		//PLAYTEST
    }

    /// <summary>
    /// Resets entries' positions using the playingRecords list
    /// </summary>
    /// <param name="list">recordsToPopulate</param>
    private void PopulateLB(ArrayList list)
    {
        // Every row is hidden first, so rows left over from a longer earlier list disappear.
        listGO.SetActive(true);
        // turn all off
        for (int i = 0; i < MAX_RECORD; ++i)
        {
            listEntries[i].SetActive(false);
        }

        GameObject lbEntry = null;
        int listLength = list.Count;
        // Clamps the list to the row count: 20 records fill 15 rows, and 3 records fill rows 1 to
        // 3 with the rest left hidden.
        listLength = listLength > MAX_RECORD ? MAX_RECORD : listLength;
        print("Length 0-> " + listLength);

        for (int i = 0; i < listLength; ++i)
        {
            // Every item must be a RecordTemplate, or this cast throws.
            RecordTemplate record = (RecordTemplate)list[i];
            lbEntry = listEntries[i];
            lbEntry.SetActive(true);

            // Career rows show only the score column. All other pages use the shifted score column
            // and add the rider name. The columns hidden on the last page are found though inactive.
            Utils.TrySetChildActive(lbEntry, "PTS_TEXT", currentIndex == this.CareerIndex, true);
            Utils.TrySetChildActive(lbEntry, "3_HIGH_SCORE", currentIndex == this.CareerIndex, true);
            Utils.TrySetChildActive(lbEntry, "PTS_TEXT_SHIFT", currentIndex != this.CareerIndex, true);
            Utils.TrySetChildActive(lbEntry, "5_CHAR_NAME", currentIndex != this.CareerIndex, true);
            Utils.TrySetChildActive(lbEntry, "3_HIGH_SCORE_SHIFT", currentIndex != this.CareerIndex, true);

            // The place shown is the row position plus one, not a rank sent by the server.
            Utils.TrySetChildText(lbEntry.transform, "1_PLACE", (i + 1).ToString());
            Utils.TrySetChildText(lbEntry.transform, "2_NAME", record.name);
            Utils.TrySetChildText(lbEntry.transform, "3_HIGH_SCORE", record.score.ToString("N0", Language.GetCultureForCurrentLanguage()));
            Utils.TrySetChildText(lbEntry.transform, "3_HIGH_SCORE_SHIFT", record.score.ToString("N0", Language.GetCultureForCurrentLanguage()));
            Utils.TrySetChildText(lbEntry.transform, "4_DATE", record.date);

            // The rider name is written only on pages other than career, which matches the column
            // visibility set above.
            if (currentIndex != this.CareerIndex)
            {
                Utils.TrySetChildText(lbEntry.transform, "5_CHAR_NAME", record.char_name);
            }
        }

        rankText.Text = userRank.ToString();
    }
    #endregion
    #region button response
    /// <summary>
    /// Sends the scene back to the previous scene.
    /// </summary>
    private void OnBack()
    {
        // The pending request's callback is dropped so no response arrives after the scene
        // changes, and the state is reset to NotDefine.
        if (m_lastJob != null)
        {
            m_lastJob.RemoveCallBack();
        }
        currentState = LBState.NotDefine;

        RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0);

        PlaySoundById(UISound.BACK_SOUND);

        // since leader board can be called from congrats screen as well
        string prevScene = PlayerPrefs.GetString(CONST.KEY_LEADERBOARD_LOADER, CONST.MAIN_MENU);
        if (prevScene == CONST.CONGRATS)
        {
            prevScene = CongratsHandler.PREV_SCENE;
        }
        StartCoroutine(LoadLevelByName(prevScene));
    }

    /// <summary>
    /// Sends the scene back to the previous scene.
    /// </summary>
    private void OnContinue()
    {
        // Resets the skating score record before leaving this screen.
        SkatingScore.ResetRecord();

        RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0);

        PlaySoundById(UISound.CONTINUE_SOUND);

        string prevScene = PlayerPrefs.GetString(CONST.KEY_PREV_SCENE, CONST.MAIN_MENU);
        // When coming from the congrats screen, this branch loads the scene that opened the
        // congrats screen.
        if (prevScene == CONST.CONGRATS)
        {
            prevScene = CongratsHandler.PREV_SCENE;
            StartCoroutine(LoadLevelByName(prevScene));
        }
        else
        {
            // Any other previous scene leads to level selection.
            StartCoroutine(LoadLevelByName(CONST.LEVEL_SELECTION));
        }
    }

    /// <summary>
    /// Goes to the previous leaderboard level.
    /// </summary>
    private void OnPrevStage()
    {
        PlaySoundById(UISound.CLICK_SOUND);
        // Wraps backwards. Adding Count keeps the value non-negative before the modulo, because C#
        // % keeps the sign of its left operand. With five pages, 0 becomes (0 - 1 + 5) % 5 = 4,
        // the best combo page.
        currentIndex = (currentIndex - 1 + m_arLeaderboardNameList.Count) % m_arLeaderboardNameList.Count;

        // Redraws in the current mode. Both Local and NotDefine take the local path.
        if (currentState == LBState.Online)
        {
            ShowOnlineLB();
        }
        else
        {
            ShowLocalLB();
        }
    }

    /// <summary>
    /// Goes to the next leaderboard level.
    /// </summary>
    private void OnNextStage()
    {
        PlaySoundById(UISound.CLICK_SOUND);
        // Wraps forwards. With five pages, 4 becomes 0, the career page.
        currentIndex = (currentIndex + 1) % m_arLeaderboardNameList.Count;

        if (currentState == LBState.Online)
        {
            ShowOnlineLB();
        }
        else
        {
            ShowLocalLB();
        }
    }

    /// <summary>
    /// Goes to the buy points scene.
    /// </summary>
    private void OnBuyPts()
    {
        PlaySoundById(UISound.CLICK_SOUND);
        StartCoroutine(LoadLevelByName(CONST.SKATE_SHOP));
    }
    #endregion

    #region update
    /// <summary>
    /// Fires every frame.
    /// </summary>
    public override void Update()
    {
        // Each frame adds one ninetieth of the gain, so the count-up takes about 90 frames. For
        // example, a gain of 900 adds 10 per frame. The displayed total starts from ProfileEXP
        // minus the gain, because HandleUserReward has already added the reward to ProfileEXP.
        if (isCalculatingEXP)
        {
            incrementEXP = m_cashGainAmount.Data / 90f;
            amountToRoll -= incrementEXP;
            currentEXP += incrementEXP;
            expSubTextExt.Text = "+" + string.Format(Language.Get("profile_exp_text"), m_cashGainAmount.Data.ToString("N0", Language.GetCultureForCurrentLanguage()));
            expText.Text = string.Format(Language.Get("profile_exp_text"), (currentProfile.ProfileEXP - m_cashGainAmount.Data + currentEXP).ToString("N0", Language.GetCultureForCurrentLanguage()));
            PlaySoundById(UISound.EXP_TRICKLE);
            // When the roll runs out, every counter is cleared and ConfigProfile rewrites the
            // exact final total, replacing any float rounding left from the frame steps.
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

        // Only the first touch is checked, and only on the frame it ends. Touch.deltaPosition is
        // the movement since the previous frame.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];
            if (touch.phase == TouchPhase.Ended)
            {
                if (swipeArea.Contains(touch.position))
                {
                    // A swipe counts only inside the scaled area, past the long-swipe threshold,
                    // and while no popup is open.
                    if (Mathf.Abs(touch.deltaPosition.x) > CONST.LONG_SWIPE_DX &&
                        PopUpController.GetInstance().IsPopupActive() == false)
                    {
                        // A rightward swipe goes to the previous page and a leftward swipe goes to
                        // the next page. SendMessage calls these handlers by name on this object.
                        if (touch.deltaPosition.x > 0)
                        {
                            SendMessage("OnPrevStage");
                        }
                        else
                        {
                            SendMessage("OnNextStage");
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region helper
    /// <summary>
    /// Level pages lie strictly between the career page and the best combo page.
    /// </summary>
    private bool IsLevelIndex(int index)
    {
        return index > CareerIndex && index < BestComboIndex;
    }

    /// <summary>
    /// Finds the level by the name stored at currentIndex. It is only meaningful when
    /// IsLevelIndex(currentIndex) is true.
    /// </summary>
    private SkateboardLevelDefinition CurrentLeaderboardLevelDefinition
    {
        get
        {
            return SkateboardGameDatabase.Instance.GetLevelDefinition(m_arLeaderboardNameList[currentIndex]);
        }
    }

    /// <summary>
    /// Gets the title of the current page.
    /// </summary>
    /// <returns> The title. </returns>
    private string GetTitle()
    {
        // Level pages use their localized level title, and the two fixed pages use their own text
        // keys. Any other index logs an error and returns an empty title.
        if (IsLevelIndex(currentIndex))
        {
            return Language.Get(this.CurrentLeaderboardLevelDefinition.LevelTitleLocalizationKey);
        }
        else if (currentIndex == BestComboIndex)
        {
            return Language.Get(EN_LANG.BEST_COMBO_TEXT);
        }
        else if (currentIndex == CareerIndex)
        {
            return Language.Get(EN_LANG.TOTAL_CAREER_TEXT);
        }

        Debug.LogError("INVALID LEADERBOARD INDEX" + currentIndex);
        return string.Empty;
    }

    /// <summary>
    /// Returns the Game Center ID for current leaderboard
    /// </summary>
    private string GetGCIDs()
    {
        // Level pages use the level definition's leaderboard ID, and the two fixed pages read
        // theirs from the keys definitions.
        if (IsLevelIndex(currentIndex))
        {
            return this.CurrentLeaderboardLevelDefinition.LeaderboardID;
        }
        else if (currentIndex == BestComboIndex)
        {
            return SkateboardGameplayDatabase.Instance.KeysDefinitions.GetBestComboLeaderboardID();
        }
        else if (currentIndex == CareerIndex)
        {
            return SkateboardGameplayDatabase.Instance.KeysDefinitions.GetCareerLeaderboardID();
        }

        Debug.LogError("INVALID LEADERBOARD INDEX" + currentIndex);
        return string.Empty;
    }
    #endregion

    #region Online Leaderboard
    /// <summary>
    /// Attempts to sync with online leaderboard.
    /// </summary>
    private void OnOnline()
    {
        PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
        SyncLB(LBState.Online);
    }

    /// <summary>
    /// Attempts to sync with local leaderboard.
    /// </summary>
    private void OnLocal()
    {
        PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
        SyncLB(LBState.Local);
    }

    /// <summary>
    /// Syncs the tabs state when using device controllers
    /// </summary>
    /// <param name="aState">A state.</param>
    private void SyncStateTabs(LBState aState)
    {
        // Turns the other tab off, and sets this tab ON unless it is already ON or HOVER, so a tab
        // that has controller focus keeps its hover look.
        switch (aState)
        {
            case LBState.Local:
                onlineBTN.SetToggleState("OFF");
                if (localBTN.StateName != "ON" && localBTN.StateName != "HOVER")
                {
                    localBTN.SetToggleState("ON");
                }
                break;
            case LBState.Online:
                localBTN.SetToggleState("OFF");
                if (onlineBTN.StateName != "ON" && onlineBTN.StateName != "HOVER")
                {
                    onlineBTN.SetToggleState("ON");
                }
                break;
        }
    }

    /// <summary>
    /// Configures the leaderboard using state input data.
    /// </summary>
    /// <param name="state">state</param>
    private void SyncLB(LBState state)
    {
        // Redraws only when the mode changes, so pressing the tab that is already active only
        // refreshes the labels.
        if (state == LBState.Online)
        {
            rankText.Hide(false);
            worldRankText.Hide(false);
            lbTypeText.Text = Language.Get("leaderboards_type_online");
            SyncStateTabs(state);
            if (currentState != state)
            {
                ShowOnlineLB();
            }
        }
        else
        {
            rankText.Hide(true);
            worldRankText.Hide(true);
            lbTypeText.Text = Language.Get("leaderboards_type_local");
            SyncStateTabs(state);
            if (currentState != state)
            {
                ShowLocalLB();
            }
        }

        // Assigned right after the request starts. The response arrives asynchronously and finds
        // currentState already set to Online when it checks.
        currentState = state;
    }

    /// <summary>
    /// Show the online leaderboard
    /// </summary>
    private void ShowOnlineLB()
    {
        // SyncWithIndex hides the list, and it reappears only when a matching server response
        // reaches PopulateLB.
        SyncWithIndex();
        PullServerData();
    }

    /// <summary>
    /// Show the local leaderboard
    /// </summary>
    private void ShowLocalLB()
    {
        SyncWithIndex();

        // Stays empty for an invalid index, so PopulateLB then shows no rows.
        ArrayList recordsToPopulate = new ArrayList();

        if (IsLevelIndex(currentIndex))
        {
            // Local level scores are looked up by the upload ID, not by the level name.
            recordsToPopulate = SkateboardLocalLeaderboard.GetLocalScore(m_arLeaderboardUploadIDList[currentIndex]);
        }
        else if (currentIndex == BestComboIndex)
        {
            recordsToPopulate = SkateboardLocalLeaderboard.GetLocalCombo();
        }
        else if (currentIndex == CareerIndex)
        {
            recordsToPopulate = SkateboardLocalLeaderboard.GetLocalCareer();
        }
        else
        {
            Debug.LogError("INVALID LEADERBOARD INDEX");
        }

        PopulateLB(recordsToPopulate);
    }

    /// <summary>
    /// Updates the title and the column headers for the page. Career shows the plain score header;
    /// every other page shows the rider header and the shifted score header.
    /// </summary>
    private void SyncWithIndex()
    {
        lbTitleText.Text = GetTitle();
        listGO.SetActive(false);

        riderTitleGO.SetActive(currentIndex != this.CareerIndex);
        highScoreShiftTitleGO.SetActive(currentIndex != this.CareerIndex);
        highScoreTitleGO.SetActive(currentIndex == this.CareerIndex);
    }
    #endregion

    #region server request

    /// <summary>
    /// Pulls the server data.
    /// </summary>
    private void PullServerData()
    {
        // The rank text is reset so the previous page's rank does not show while the request is
        // pending.
        rankText.Text = "0";

        string url = string.Empty;

        // Career and best combo use their own URL builders. Level pages pass their upload ID as
        // the track id.
        if (currentIndex == this.CareerIndex)
        {
            url = SCORE.FormattedGetDataForCareer(currentProfile.ProfileName);
        }
        else if (currentIndex == BestComboIndex)
        {
            url = SCORE.FormattedGetDataForCombo(currentProfile.ProfileName);
        }
        else
        {
            string trackId = m_arLeaderboardUploadIDList[currentIndex];
            Debug.Log("Current track Index: " + currentIndex + " trackId: " + trackId);
            url = SCORE.FormattedGetDataForTrack(currentProfile.ProfileName, trackId);
        }

        // When offline, no request is sent and only a warning popup appears. The list stays hidden
        // because SyncWithIndex hid it.
        if (RRApplication.internetReachability == NetworkReachability.NotReachable)
        {
            PopUpController.GetInstance().ShowSmallInfoPopup(
                Language.Get("popup_offline_error_text"),
                Language.Get("popup_warning_title"));
        }
        else
        {
            if (m_lastJob != null)
            {
                m_lastJob.RemoveCallBack();
            }
            // The job is stored and its id recorded; Callback compares response ids against it to
            // drop stale replies.
            m_lastJob = ServerManager.INSTANCE.UpdateLeaderBoard(url, new ServerCallback(Callback), KEYS.SCORE_URL_LIVE, "YOUR_API_KEY", "YOUR_HMAC_KEY");
            this.m_lastJobId = m_lastJob.JobId;

            // Unlocks input after three seconds whether or not a response has arrived. Callback
            // also unlocks it when a response comes in.
            Invoke("UnlockUI", 3f);
        }
    }

    private void UnlockUI()
    {
        UIManager.instance.UnlockInput();
        RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0);
    }

    /// <summary>
    /// Handles the server response
    /// capture "user rank" and "high score(s)"
    /// </summary>
    private void Callback(sServerResponse serverResp)
    {
        // Input is unlocked first, even for an error response or a stale one.
        UnlockUI();
        Debug.Log(serverResp.m_responseTime);
        WWW www = serverResp.m_requestedWWW;

        // A null request or an empty body is treated as an error below.
        if (www != null &&
            !string.IsNullOrEmpty(www.text))
        {
            hadError = false;
            string result = www.text;
            Debug.Log(result);
            // The response is used only if it belongs to the newest request and the screen is
            // still in the online mode.
            if (m_lastJobId == serverResp.m_jobId && this.currentState == LBState.Online)
            {
                // The expected body holds a "rank" string and a "payload" array of objects with
                // name, score, date and an optional char_name.
                Hashtable response = MiniJsonExtensions.hashtableFromJson(result);
                try
                {
                    if (response != null)
                    {
                        userRank = (string)response["rank"];

                        IList list = (IList)response["payload"];

                        RecordTemplate record;
                        ArrayList records = new ArrayList();

                        // Any exception inside this try is logged and PopulateLB is skipped, so
                        // the list stays hidden. This includes a missing payload or a bad score.
                        foreach (System.Collections.IDictionary rcd in list)
                        {
                            record = new RecordTemplate();
                            record.name = rcd["name"] as string;
                            // The score must arrive as a string. "12500" parses to 12500; a score
                            // that is not a string becomes null through "as string", and
                            // long.Parse(null) throws.
                            record.score = long.Parse(rcd["score"] as string);
                            record.date = rcd["date"].ToString();

                            // A missing rider name becomes an empty string.
                            if (rcd["char_name"] != null)
                            {
                                record.char_name = rcd["char_name"].ToString();
                            }
                            else
                            {
                                record.char_name = string.Empty;
                            }

                            records.Add(record);
                        }

                        PopulateLB(records);
                        Debug.Log("userRank->" + userRank);
                    }
                    else { Debug.Log("Bad data and Hashtable is null!"); }
                }
                catch (Exception e) { Debug.Log(e.Message); }
            }
            else
            {
                Debug.LogWarning("Job id is different! ignoring the response. LastJod Id: " + this.m_lastJobId + " Repsonsed Job Id: " + serverResp.m_jobId);
            }

        }
        else
        {
            // Marks the failure in the static flag and logs the error, or "no response" when there
            // is no request object.
            hadError = true;
            Debug.Log("ERROR:\n------------------\n" + (www != null ? www.error : "no response"));
        }
    }

    /// <summary>
    /// Cancels the request.
    /// </summary>
    private void CancelRequest()
    {
        // Unlocks input, hides the activity view, and cancels the network controller's current
        // request.
        UIManager.instance.UnlockInput();
        RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0);
        NetController.GetInstance().CancelRequest();
    }
    #endregion

    #region Game Center
    /// <summary>
    /// Attempts to show the game center leaderboard.
    /// </summary>
    private void OnGameCenter()
    {
        // When authenticated, it opens the platform leaderboard for the current page. Otherwise
        // iOS shows an alert, and other platforms start a login.
        if (RRPlugins.GetInstance().GameNetwork.IsAuthenticated() == true)
        {
            if (IsLevelIndex(currentIndex))
            {
                RRPlugins.GetInstance().GameNetwork.ShowLeaderboard(this.CurrentLeaderboardLevelDefinition.LeaderboardID);
            }
            else if (currentIndex == CareerIndex)
            {
                RRPlugins.GetInstance().GameNetwork.ShowLeaderboard(SkateboardGameplayDatabase.Instance.KeysDefinitions.GetCareerLeaderboardID());
            }
            else if (currentIndex == BestComboIndex)
            {
                RRPlugins.GetInstance().GameNetwork.ShowLeaderboard(SkateboardGameplayDatabase.Instance.KeysDefinitions.GetBestComboLeaderboardID());
            }
        }
        else if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
        {
            RRPlugins.GetInstance().Alert.showAlertWithTitleMessageAndButton(Language.Get("text_enable_gc"), Language.Get("text_enable_gc_body"), Language.Get("popup_btn_ok"));
        }
        else
        {
            RRPlugins.GetInstance().GameNetwork.Login();
        }
    }

    /// <summary>
    /// Handles the OnEnable Unity event
    /// </summary>
    protected override void OnEnableImpl()
    {
        // Each binding and subscription made here has a matching removal in OnDisableImpl.
        RRInput.Instance.BindNavigateEvent(OnChangeNavigation);
        RRInput.Instance.BindOkEvent(OnItemSelect);
        RRInput.Instance.BindCancelEvent(OnControllerBack);
        RRInput.Instance.BindDeviceBackEvent(OnControllerBack);
        PopUpController.onPopupOpen += this.OnPopupOpen;
        PopUpController.onPopupDone += this.OnPopupDone;

        if (RRMediationController.INSTANCE != null)
        {
            RRMediationController.INSTANCE.rewardReceivedEvent += HandleUserReward;
        }
    }

    /// <summary>
    /// Handles the OnDisable Unity event
    /// </summary>
    protected override void OnDisableImpl()
    {
        RRInput.Instance.UnbindNavigateEvent(OnChangeNavigation);
        RRInput.Instance.UnbindOkEvent(OnItemSelect);
        RRInput.Instance.UnbindCancelEvent(OnControllerBack);
        RRInput.Instance.UnbindDeviceBackEvent(OnControllerBack);
        RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0);
        PopUpController.onPopupOpen -= this.OnPopupOpen;
        PopUpController.onPopupDone -= this.OnPopupDone;

        if (RRMediationController.INSTANCE != null)
        {
            RRMediationController.INSTANCE.rewardReceivedEvent -= HandleUserReward;
        }

        // Disabling the screen also drops the pending server job, so its callback cannot reach
        // this object.
        if (m_lastJob != null)
        {
            m_lastJob.RemoveCallBack();
            m_lastJob = null;
        }
    }

    /// <summary>
    /// Handles the nested PopUpController open event
    /// </summary>
    private void OnPopupOpen()
    {
        // Saves the focused button and removes its highlight while the popup is open.
        m_lastNav = this.currentNav;
        this.ItemDeselect();
    }

    /// <summary>
    /// Handles the nested PopUpController close event
    /// </summary>
    private void OnPopupDone()
    {
        // Focus is restored only when no popup remains open and a controller is in use. It returns
        // to the saved button, or to the next available one if none was saved.
        if (PopUpController.GetInstance() != null &&
            PopUpController.GetInstance().IsPopupActive() == false &&
            RRInput.AnyActiveController())
        {
            if (m_lastNav != null)
            {
                this.SetNavBy(m_lastNav.owner);
            }
            else
            {
                this.FindNextNav();
            }
        }
    }

    /// <summary>
    /// Callback to process the MouseOver state for the Online Button
    /// </summary>
    /// <param name="ptr">the pointer informations</param>
    private void OnlineButtonDelegate(ref POINTER_INFO ptr)
    {
        // These delegates act only when no controller is active. A mouse over the tab shows HOVER;
        // any other pointer state shows ON or OFF to match the current mode.
        if (ptr.hitInfo.collider == null) return;

        if (RRInput.AnyActiveController() == false)
        {
            if (ptr.type == POINTER_INFO.POINTER_TYPE.MOUSE)
            {
                if (ptr.hitInfo.collider.gameObject.Equals(onlineBTN.gameObject) == false)
                {
                    onlineBTN.SetToggleState(currentState == LBState.Online ? "ON" : "OFF");
                }
                else
                {
                    onlineBTN.SetToggleState("HOVER");
                }
            }
            else
            {
                onlineBTN.SetToggleState(currentState == LBState.Online ? "ON" : "OFF");
            }
        }
    }

    /// <summary>
    /// Callback to process the MouseOver state for the Local Button
    /// </summary>
    /// <param name="ptr">the pointer informations</param>
    private void LocalButtonDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.hitInfo.collider == null) return;

        if (RRInput.AnyActiveController() == false)
        {
            if (ptr.type == POINTER_INFO.POINTER_TYPE.MOUSE)
            {
                if (ptr.hitInfo.collider.gameObject.Equals(localBTN.gameObject) == false)
                {
                    localBTN.SetToggleState(currentState == LBState.Local ? "ON" : "OFF");
                }
                else
                {
                    localBTN.SetToggleState("HOVER");
                }
            }
            else
            {
                localBTN.SetToggleState(currentState == LBState.Local ? "ON" : "OFF");
            }
        }
    }

    private void ResetNativePopup()
    {
    }

    private void playerFailedToAuthenticate(string error)
    {
        // Clears the click flag and cancels any pending ResetNativePopup call when authentication
        // fails.
        if (wasBtnClicked)
        {
            wasBtnClicked = false;
            CancelInvoke("ResetNativePopup");
        }
    }

    private void OnControllerBack(ref eInputEvent evt)
    {
        // Goes back only when the event has not already been handled elsewhere.
        if (evt.isDirty == false)
        {
            this.OnBack();
        }
    }

    private void OnItemSelect(ref eInputEvent evt)
    {
        // Selecting the tab of the mode already shown does nothing.
        if (evt.isDirty == false && CanUseCurrentNav && CanBeActiveNav() && !IsCurrentLeaderboardStateTab(currentNav.owner))
        {
            SendMessage(currentNav.CallBack);
        }
    }

    private bool IsCurrentLeaderboardStateTab(GameObject tabGO)
    {
        switch (currentState)
        {
            case LBState.Local:
                return tabGO == localBTN.gameObject;
            case LBState.Online:
                return tabGO == onlineBTN.gameObject;
            default:
                return false;
        }
    }

    protected override void SetUIControlState(GameObject target, bool active)
    {
        UIStateToggleBtn tabButton = target.GetComponent<UIStateToggleBtn>();
        if (tabButton)
        {
            // A focused tab shows HOVER. An unfocused tab shows ON when it matches the current
            // mode, and OFF otherwise.
            string state = active ? "HOVER" : (IsCurrentLeaderboardStateTab(target) ? "ON" : "OFF");
            tabButton.SetToggleState(state);
        }
        else
        {
            base.SetUIControlState(target, active);
        }
    }

    private void OnChangeNavigation(RRInput.eInputNavigation direction, ref eInputEvent evt)
    {
        if (CanUseCurrentNav && CanBeActiveNav() && navButtonList.Count > 0)
        {
            // Moves the highlight from the current button to its neighbour in the given direction,
            // if that direction has one.
            UIButtonNavigation next = GetNavigationObject(currentNav.owner, direction);
            if (next != null)
            {
                this.SetUIControlState(currentNav.owner, false);
                currentNav = next;
                this.SetUIControlState(currentNav.owner, true);
            }
            else
            {
                print("OnChangeNavigation -> " + direction + " no Nav!");
            }
        }
    }

    //reward listener
    protected void HandleUserReward(int reward)
    {
        // The reward is converted by the profile's GetEXPAmount, then added to both EXP totals at
        // once. The count-up animation only catches the display up afterwards.
        reward = currentProfile.GetEXPAmount(reward);

        Debug.Log("Received reward of " + reward);
        currentProfile.ProfileEXP += reward;
        currentProfile.ProfileTotalEXP += reward;
        UpdateCashGain(reward);
        PopUpController.GetInstance().ShowSmallInfoPopup(string.Format(Language.Get("popup_experience_points_text"), reward.ToString("N0", Language.GetCultureForCurrentLanguage())), Language.Get("popup_sucessful_title"), this);
    }

    /// <summary>
    /// Update the cash gained amount for internal purposes and show in the screen.
    /// </summary>
    /// <param name="amount">Cash amount</param>
    private void UpdateCashGain(long amount)
    {
        if (amount > 0)
        {
            // Gains add up, so rewards that arrive within the delay are shown and rolled together.
            m_cashGainAmount.Data += (int)amount;
            expSubTextExt.Hide(false);
            expSubTextExt.Text = "+" + string.Format(Language.Get("profile_exp_text"), m_cashGainAmount.Data.ToString("N0", Language.GetCultureForCurrentLanguage()));
            // Restarts the three-second timer: rewards arriving one second apart start the
            // count-up three seconds after the second reward.
            CancelInvoke("HideCashGain");
            Invoke("HideCashGain", 3f);
        }
    }

    /// <summary>
    /// Hides the cash gain resources when we are not using them.
    /// </summary>
    private void HideCashGain()
    {
        // Starts the per-frame count-up in Update, using the full accumulated gain as the amount
        // to roll.
        isCalculatingEXP = true;
        amountToRoll = m_cashGainAmount.Data;
    }
    #endregion
}
