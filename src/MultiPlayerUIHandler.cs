/*
 * Runs the multiplayer menu screen, where the player picks host or join and then starts an online
 * connection. As host, the player also picks a course, a time limit and public or private
 * availability; as guest, the player picks public or private and, for private, a host name. Start
 * finds child objects by fixed names, wires the buttons and controller navigation, restores the
 * choices kept in static LAST_* fields, connects in the background and queues startup popups. The
 * Sync* methods turn each choice into labels, panel visibility and the shared globals
 * CONST.SESSION_MODE and CONST.MM_GAME_TIME. OnContinue checks the choices and picks a level
 * index, then after a 0.2 s delay StartDelayedConnect shows a 20-second countdown popup that gives
 * way to a retry prompt; the manager's level-loading event cancels both timers. EXP gains from
 * popups and ad rewards are credited at once and counted up on screen in Update.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class MultiPlayerUIHandler : UIController
{
  /// <summary>
  /// Assigned in the inspector; shows the course preview. Host mode passes the selected track index
  /// and join mode passes -1.
  /// </summary>
  [SerializeField]
  private MultiplayerLevelController m_multiplayerLevelController;
  
  /**
   * Static
   */
  static int LAST_TRACK_INDEX = 0;
  /// <summary>
  /// Class statics, so they keep their values when this screen is left and reopened. OnBack and
  /// OnContinue write them, and Start copies them back into the working fields.
  /// </summary>
  static eConnectionMode LAST_CONNECTION_TYPE_HOST = eConnectionMode.Public;
  static eConnectionMode LAST_CONNECTION_TYPE_CLIENT = eConnectionMode.Public;

  /**
   * Private
   */
  GameObject m_lockIcon;
  GameObject m_connectGO;
  GameObject m_buttonsGO;
  GameObject m_settingsPanelGO;
  GameObject m_hostGO;
  GameObject m_joinGO;
  GameObject m_joinPrvate;
  GameObject m_profileGO;
  GameObject m_listGO;
  GameObject m_onlineJoin;
  GameObject m_availGO;
  /// <summary>
  /// Flipped by the two connect-tab handlers; SetConnectionType is then called with m_currentState,
  /// not with this value.
  /// </summary>
  eConnectionMode m_connectionType;
  int m_totalTrack = 0;
  int m_trackIndex = 0;
  /// <summary>
  /// Valid range is 0 to MAX_TIME_COUNT - 1. SyncTime maps the index to game seconds.
  /// </summary>
  int m_timeIndex = 1; // 3 min
  SpriteText m_typeText;
  SpriteText m_coureName;
  SpriteText m_playerCountInfo;
  SpriteText m_availType;
  SpriteText m_timeText;
  SpriteText m_minText;
  SpriteText m_nameText;
  SpriteText m_availText;
  /// <summary>
  /// Holds host or join once Start has applied LAST_SESSION_TYPE; OnInfo, OnContinue and the tab
  /// code branch on it.
  /// </summary>
  eMMState m_currentState = eMMState.none;
  UIStateToggleBtn m_hostBtn;
  UIStateToggleBtn m_joinBtn;
  UIStateToggleBtn m_joinBtnTemp;
  
  /**
   * Static Public
   */
  public static eConnectionMode HOST_CONNECTION_MODE = eConnectionMode.Public;
  public static eConnectionMode GUEST_CONNECTION_MODE = eConnectionMode.Public;
  static eMMState LAST_SESSION_TYPE = eMMState.join;
  static int LAST_TIME_INDEX = 1; // 3 min
  /// <summary>
  /// Uppercased name of the host to join in private mode. SyncJoinMode empties it when it fails
  /// validation.
  /// </summary>
  public static string HOST_NAME = string.Empty;
  /// <summary>
  /// Set by SyncTrack from the profile's unlocks. OnContinue refuses to go on only while it is true
  /// and the session mode is Server.
  /// </summary>
  bool    m_isLocked;
  
  /// <summary>
  /// Seconds shown in the connecting popup. StartDelayedConnect sets it to 20 and each
  /// OnPopupTextUpdate tick lowers it by one.
  /// </summary>
  int m_countDown = 0;
  Vector3 m_connectGOdefaultPos = Vector3.zero;
  Vector3 m_settingsPanelGOdefaultPos = Vector3.zero;
  /// <summary>
  /// Panels start 20 local units to either side and tween back to their stored positions over
  /// simulationTime seconds.
  /// </summary>
  float xOffSet = 20f;
  float simulationTime = 0.35f;
  
  /// <summary>
  /// Number of time-limit choices; it must match the five cases in SyncTime and GetTimeLimitTxt.
  /// </summary>
  int MAX_TIME_COUNT = 5;

  /// <summary>
  /// Sets prefabName and loadingDelay before base.Awake runs, then sets both connection modes to
  /// Public and cleans up any earlier online session before Start connects again.
  /// </summary>
  public override void Awake()
  {
    CONST.GAME_STATE = GameState.UI;
    prefabName = "MM_";
    loadingDelay = 0.3f; //Delay in seconds for playing screen transition effect.
    base.Awake();
    HOST_CONNECTION_MODE = eConnectionMode.Public;
    GUEST_CONNECTION_MODE = eConnectionMode.Public;
    OnlineConnectionManager.Cleanup();
  }
  
  public override void Start()
  {
    base.Start();
    if (RRPlugin.RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan())
    {
      AdaptElementsForTV();
    }
    // Transform.FindChild returns null for a missing name, so a renamed child in the prefab makes
    // these lines throw at .gameObject.
    m_connectGO = prefabGO.transform.FindChild("UIConnectionPanel").gameObject;
    m_buttonsGO = prefabGO.transform.FindChild("BUTTONS").gameObject;
    m_profileGO = prefabGO.transform.FindChild("PROFILE_INFO").gameObject;
    m_settingsPanelGO = prefabGO.transform.FindChild("UIGameSettingsPanel").gameObject;
    m_hostGO = m_settingsPanelGO.transform.FindChild("HOSTMODE").gameObject;
    m_joinGO = m_settingsPanelGO.transform.FindChild("JOINMODE").gameObject;
    m_availGO = m_hostGO.transform.Find("AVAILABILITY").gameObject;
    // ConfigButtons caches the toggle buttons and ConfigMisc caches the text fields, and
    // SetConnectionType and SyncTime below write to both. These three calls must come first.
    ConfigProfile();
    ConfigButtons();
    ConfigMisc();
    UISoundController.GetInstance().PlayUIMusic( false );
    // Used as the modulus for the course arrows, so the database needs at least one level
    // definition.
    m_totalTrack = SkateboardGameDatabase.Instance.LevelDefinitions.Count;
    m_trackIndex = LAST_TRACK_INDEX;
    m_timeIndex = LAST_TIME_INDEX;
    GUEST_CONNECTION_MODE = LAST_CONNECTION_TYPE_CLIENT;
    HOST_CONNECTION_MODE = LAST_CONNECTION_TYPE_HOST;
    m_currentState = LAST_SESSION_TYPE;
    // Through SyncSessionType this sets CONST.SESSION_MODE and shows the host or join panel;
    // SyncTime then sets CONST.MM_GAME_TIME for the restored time index.
    SetConnectionType( m_currentState );
    SyncTime();

    // This first connect runs with SHOW_ACTIVITY false; OnContinue sets it to true before the
    // connect the user asks for.
    OnlineConnectionManager.SHOW_ACTIVITY = false;
    OnlineConnectionManager.INSTANCE.Connect();
    // Starts a poll that calls itself again every 2 s to refresh the online player count.
    UpdatePlayerInfo();

    // The resting positions must be read before MultiplayerSlideIn moves the panels off to the
    // side, since the tweens return to them.
    m_connectGOdefaultPos = m_connectGO.transform.localPosition;
    m_settingsPanelGOdefaultPos = m_settingsPanelGO.transform.localPosition;

    String prevScene = PlayerPrefs.GetString( CONST.KEY_PREV_SCENE, CONST.MAIN_MENU );
    // Coming back from the character or session-result scene, the slide-in waits loadingDelay (0.3
    // s); from any other scene it runs at once.
    if( prevScene == CONST.CHARA_MOD || prevScene == CONST.SESSION_RESULT )
    {
      Invoke( "MultiplayerSlideIn", loadingDelay );
    }
    else
    {
      MultiplayerSlideIn();
    }

    SyncHostMode();
    SyncStateTabs( m_currentState );

    // The popups run one after another. The two tip checks below either show a popup whose close
    // callback is NextPopup, or call NextPopup themselves while items remain, so the chain keeps
    // moving.
    this.m_popupQueue.Enqueue(new System.Action(this.CheckVersion));
    this.m_popupQueue.Enqueue(new System.Action(this.CheckAchievements));
    this.m_popupQueue.Enqueue(new System.Action(this.CheckHostMultiplayerTipsPopup));
    this.m_popupQueue.Enqueue(new System.Action(this.CheckJoinMultiplayerPopup));
    this.m_popupQueue.Enqueue(new System.Action(this.CheckCloudConflict));
    this.NextPopup();
  }

  void AdaptElementsForTV()
  {
    AdaptTitleForTV("UI_Camera");
    AdaptBottomBarForTV("UI_Camera");
  }

  /// <summary>
  /// Shown once per profile: the flag is set before the popup opens. SyncSessionType also calls
  /// this when the queue is empty, so switching to host later can show the tip then.
  /// </summary>
  void CheckHostMultiplayerTipsPopup()
  {
    if ( m_currentState == eMMState.host && !currentProfile.HasShownHostMultiplayerTips )
    {
      currentProfile.HasShownHostMultiplayerTips = true;
      PopUpController.GetInstance().ShowLargeInfoPopup( Language.Get( "popup_mm_tips_info_text" ), Language.Get( "popup_tips_title" ), this, "NextPopup", -1 );
    }
    else if ( m_popupQueue.Count > 0 )
    {
      NextPopup();
    }
  }

  /// <summary>
  /// Join counterpart of the host tip check. SyncJoinMode calls it when the popup queue is empty.
  /// </summary>
  void CheckJoinMultiplayerPopup()
  {
    if ( m_currentState == eMMState.join && !currentProfile.HasShownJoinMultiplayerTips )
    {
      currentProfile.HasShownJoinMultiplayerTips = true;
      PopUpController.GetInstance().ShowLargeInfoPopup( Language.Get( "popup_mm_join_earntwiceexp_text" ), Language.Get( "popup_tips_title" ), this, "NextPopup", -1 );
    }
    else if ( m_popupQueue.Count > 0 )
    {
      NextPopup();
    }
  }

  /// <summary>
  /// Turns the EXP gathered from objectives and achievements into profile EXP through GetEXPAmount
  /// and adds it to both the current and the lifetime totals. UpdateCashGain then starts the
  /// on-screen count. Both sources are zeroed so they cannot be credited twice. If mediation
  /// supports rewards, a pending reward is requested; it arrives through HandleUserReward.
  /// </summary>
  protected override void OnQueueComplete()
  {
    int gainAmount = currentProfile.GetEXPAmount(this.objectiveEXP + this.achievementEXP);
    currentProfile.ProfileEXP += gainAmount;
    currentProfile.ProfileTotalEXP += gainAmount;
    UpdateCashGain(gainAmount);
    this.objectiveEXP = 0;
    this.achievementEXP = 0;
    OnPopupDone();

    if (RRMediation.RRMediationController.INSTANCE != null && RRMediation.RRMediationController.INSTANCE.HasRewardSupport())
    {
      RRMediation.RRMediationController.INSTANCE.RequestPendingReward();
    }
  }

  /// <summary>
  /// Gains of zero or less are ignored. Gains add up in m_cashGainAmount, and the 3 s timer
  /// restarts on each one, so 50 and then 30 within 3 s show "+80" and one count-up starts 3 s
  /// after the last gain.
  /// </summary>
  private void UpdateCashGain(long amount)
  {
    if (amount > 0)
    {
      m_cashGainAmount.Data += (int)amount;
      expSubTextExt.Hide(false);
      expSubTextExt.Text = "+" + string.Format(Language.Get("profile_exp_text"), m_cashGainAmount.Data.ToString("N0", Language.GetCultureForCurrentLanguage()));
      this.CancelInvoke("HideCashGain");
      this.Invoke("HideCashGain", 3f);
    }
  }

  /// <summary>
  /// Does not hide anything. It starts the count-up in Update, with the whole pending gain as the
  /// amount still to roll.
  /// </summary>
  private void HideCashGain()
  {
    this.isCalculatingEXP = true;
    this.amountToRoll = (float)m_cashGainAmount.Data;
  }

  /// <summary>
  /// Pending EXP gain not yet counted up on screen, read and written through Data.
  /// </summary>
  private SecuredInt m_cashGainAmount = new SecuredInt();
  
  private float amountToRoll;
  private float incrementEXP;
  private float currentEXP;
  private bool isCalculatingEXP;
  private SpriteText expSubTextExt;
  private SpriteText expText;
  
  /// <summary>
  /// While isCalculatingEXP is set, each frame moves 1/90 of the pending gain from amountToRoll to
  /// currentEXP, so the count takes about 90 frames. For a gain of 900, each frame adds 10.
  /// </summary>
  public override void Update()
  {
    if (this.isCalculatingEXP)
    {
      // Set the increment amount here for the duration of the EXP roll-up.
      this.incrementEXP = this.m_cashGainAmount.Data / 90f;
      this.amountToRoll -= this.incrementEXP;
      this.currentEXP += this.incrementEXP;
      this.expSubTextExt.Text = "+" + string.Format(Language.Get("profile_exp_text"), m_cashGainAmount.Data.ToString("N0", Language.GetCultureForCurrentLanguage()));
      // ProfileEXP already includes the gain, because it was added before UpdateCashGain.
      // Subtracting the gain and adding currentEXP makes the label count from the old total up to
      // the new one.
      this.expText.Text = string.Format(Language.Get("profile_exp_text"), (currentProfile.ProfileEXP - m_cashGainAmount.Data + this.currentEXP).ToString("N0", Language.GetCultureForCurrentLanguage()));
      PlaySoundById(UISound.EXP_TRICKLE);
      // Float steps may overshoot, so the fields are reset, the "+" label is hidden and
      // ConfigProfile redraws the exact stored total.
      if ((double)this.amountToRoll <= 0.0)
      {
        this.amountToRoll = 0f;
        this.currentEXP = 0f;
        this.incrementEXP = 0f;
        m_cashGainAmount.Data = 0;
        this.isCalculatingEXP = false;
        this.expSubTextExt.SendMessage("Hide", true);
        this.ConfigProfile();
      }
    }
  }

  /// <summary>
  /// The connect panel enters from -xOffSet and the settings panel from +xOffSet, each moving
  /// linearly back to its stored x over simulationTime. In host state the course preview slides in
  /// as well.
  /// </summary>
  void MultiplayerSlideIn()
  {
    m_connectGO.transform.localPosition = new Vector3( -xOffSet, m_connectGO.transform.localPosition.y, m_connectGO.transform.localPosition.z );
    iTween.MoveTo( m_connectGO, iTween.Hash( "x", m_connectGOdefaultPos.x, "islocal", true, "time", simulationTime, "easeType", "linear") );
    
    m_settingsPanelGO.transform.localPosition = new Vector3( xOffSet, m_settingsPanelGO.transform.localPosition.y, m_settingsPanelGO.transform.localPosition.z );
    iTween.MoveTo( m_settingsPanelGO, iTween.Hash( "x", m_settingsPanelGOdefaultPos.x, "islocal", true, "time", simulationTime, "easeType", "linear") );
    
    if ( m_currentState == eMMState.host )
    {
      m_multiplayerLevelController.DisplayLevel( m_trackIndex, true, xOffSet, simulationTime );
    }
  }
  
  /// <summary>
  /// Runs at start, after a count-up and after a name change; each time it finds the labels again.
  /// It caches expText and expSubTextExt, which Update and UpdateCashGain use, so it must have run
  /// before any EXP gain is shown.
  /// </summary>
  protected override void ConfigProfile()
  {
    // Configure Profile info
    GameObject temp = null;
    SpriteText textInstance = null;
    
    temp = Utils.FindChildByName(m_profileGO, "NAME", false);
    textInstance = temp.GetComponent<SpriteText>();
    textInstance.Text = string.Format(Language.Get("profile_name_text"), currentProfile.ProfileName);
    
    temp = Utils.FindChildByName(m_profileGO, "PTS", false);
    this.expText = temp.GetComponent<SpriteText>();
    this.expText.Text = string.Format(Language.Get("profile_exp_text"), currentProfile.ProfileEXP.ToString("N0", Language.GetCultureForCurrentLanguage()));
    
    temp = Utils.FindChildByName(m_profileGO, "EXP", false);
    this.expSubTextExt = temp.GetComponent<SpriteText>();
    this.expSubTextExt.SendMessage("Hide", true);
  }
  
  /// <summary>
  /// Gives each button this script and the name of the handler to call by message, and keeps the
  /// GameObjects so AddNavButton can build the controller navigation graph. The *_TAB buttons call
  /// only the Next handlers and are not added to that graph.
  /// </summary>
  void ConfigButtons()
  {
    GameObject tempGO = null;
    UIButton tempButton = null;
    
    tempGO = Utils.FindChildByName( m_buttonsGO, "BTN_BACK", false );
    tempButton = tempGO.GetComponent<UIButton>();
    tempButton.scriptWithMethodToInvoke = this;
    tempButton.methodToInvoke = "OnBack";
    tempButton.touchScaleFactor = CONST.BACK_CONTINUE_BUTTON_SCALE;
    GameObject tempButtonBack = tempGO;
    
    tempGO = Utils.FindChildByName( m_buttonsGO, "BTN_CONTINUE", false );
    tempButton = tempGO.GetComponent<UIButton>();
    tempButton.scriptWithMethodToInvoke = this;
    tempButton.methodToInvoke = "OnContinue";
    tempButton.touchScaleFactor = CONST.BACK_CONTINUE_BUTTON_SCALE;
    GameObject tempButtonContinue = tempGO;
    
    tempGO = Utils.FindChildByName( m_buttonsGO, "BTN_BUY_PTS", false );
    tempButton = tempGO.GetComponent<UIButton>();
    tempButton.scriptWithMethodToInvoke = this;
    tempButton.methodToInvoke = "OnBuyPts";
    GameObject tempBuyPtsGO = tempGO;
    
    tempGO = Utils.FindChildByName( m_settingsPanelGO, "BTN_INFO", false );
    tempButton = tempGO.GetComponent<UIButton>();
    tempButton.scriptWithMethodToInvoke = this;
    tempButton.methodToInvoke = "OnInfo";
    tempButton.touchScaleFactor = new Vector3(2,2,0);
    GameObject tempInfoBtn = tempGO;
    
    // Level select
    tempGO = Utils.FindChildByName( m_hostGO, "BTN_LEFT_ARROW", false );
    tempButton = tempGO.GetComponent<UIButton>();
    tempButton.scriptWithMethodToInvoke = this;
    tempButton.methodToInvoke = "OnCourseLeft";
    tempButton.touchScaleFactor = new Vector3(2,2,1);
    GameObject tempCourseLBtn = tempGO;
    
    tempGO = Utils.FindChildByName( m_hostGO, "BTN_RIGHT_ARROW", false );
    tempButton = tempGO.GetComponent<UIButton>();
    tempButton.scriptWithMethodToInvoke = this;
    tempButton.methodToInvoke = "OnCourseRight";
    tempButton.touchScaleFactor = new Vector3(2,2,1);
    GameObject tempCourseRBtn = tempGO;
    
    tempGO = Utils.FindChildByName( m_hostGO, "BTN_TIME_ARROW_LEFT", false );
    tempButton = tempGO.GetComponent<UIButton>();
    tempButton.scriptWithMethodToInvoke = this;
    tempButton.methodToInvoke = "OnPrevTime";
    // Despite its name, tempTimeRBtn holds the left arrow, wired to OnPrevTime; tempTimeLBtn below
    // holds the right arrow.
    GameObject tempTimeRBtn = tempGO;
    
    tempGO = Utils.FindChildByName( m_hostGO, "BTN_TIME_ARROW_RIGHT", false );
    tempButton = tempGO.GetComponent<UIButton>();
    tempButton.scriptWithMethodToInvoke = this;
    tempButton.methodToInvoke = "OnNextTime";
    GameObject tempTimeLBtn = tempGO;
    
    tempGO = Utils.FindChildByName( m_hostGO, "BTN_TIME_ARROW_TAB", false );
    tempButton = tempGO.GetComponent<UIButton>();
    tempButton.scriptWithMethodToInvoke = this;
    tempButton.methodToInvoke = "OnNextTime";
    
    
    tempGO = Utils.FindChildByName( m_hostGO, "BTN_AVAIL_LEFT", false );
    tempButton = tempGO.GetComponent<UIButton>();
    tempButton.scriptWithMethodToInvoke = this;
    tempButton.methodToInvoke = "OnPrevHostConnectMode";
    GameObject tempHostModeLBtn = tempGO;
    
    tempGO = Utils.FindChildByName( m_hostGO, "BTN_AVAIL_RIGHT", false );
    tempButton = tempGO.GetComponent<UIButton>();
    tempButton.scriptWithMethodToInvoke = this;
    tempButton.methodToInvoke = "OnNextHostConnectMode";
    GameObject tempHostModeRBtn = tempGO;
    
    tempGO = Utils.FindChildByName( m_hostGO, "BTN_AVAIL_TAB", false );
    tempButton = tempGO.GetComponent<UIButton>();
    tempButton.scriptWithMethodToInvoke = this;
    tempButton.methodToInvoke = "OnNextHostConnectMode";
    
    tempGO = Utils.FindChildByName( m_connectGO, "TOGGLE_HOST", false );
    m_hostBtn = tempGO.GetComponent<UIStateToggleBtn>();
    m_hostBtn.scriptWithMethodToInvoke = this;
    m_hostBtn.methodToInvoke = "OnHost";
    // The delegates set the tab's visual state from the mouse pointer, apart from the click
    // handler.
    m_hostBtn.AddInputDelegate(new EZInputDelegate(this.HostButtonDelegate));
    GameObject tempHostBtn = tempGO;
    
    tempGO = Utils.FindChildByName( m_connectGO, "TOGGLE_JOIN", false );
    m_joinBtn = tempGO.GetComponent<UIStateToggleBtn>();
    m_joinBtn.scriptWithMethodToInvoke = this;
    m_joinBtn.methodToInvoke = "OnJoin";
    // Alias of m_joinBtn; SyncSessionType sends hover and normal messages through it.
    m_joinBtnTemp = m_joinBtn;
    m_joinBtn.AddInputDelegate(new EZInputDelegate(this.JoinButtonDelegate));
    GameObject tempClientBtn = tempGO;
    
    tempGO = Utils.FindChildByName( m_connectGO, "BTN_CONNECT_TAB_L", false );
    tempButton = tempGO.GetComponent<UIButton>();
    tempButton.scriptWithMethodToInvoke = this;
    tempButton.methodToInvoke = "OnToggleConnectPrev";
    // All three connect-tab buttons are turned off here, so their handlers are reachable only if
    // something turns them on again.
    tempGO.SetActive( false );
    
    tempGO = Utils.FindChildByName( m_connectGO, "BTN_CONNECT_TAB_R", false );
    tempButton = tempGO.GetComponent<UIButton>();
    tempButton.scriptWithMethodToInvoke = this;
    tempButton.methodToInvoke = "OnToggleConnectNext";
    tempGO.SetActive( false );
    
    tempGO = Utils.FindChildByName( m_connectGO, "BTN_CONNECT_TAB", false );
    tempButton = tempGO.GetComponent<UIButton>();
    tempButton.scriptWithMethodToInvoke = this;
    tempButton.methodToInvoke = "OnToggleConnectNext";
    tempGO.SetActive( false );
    
    tempGO = Utils.FindChildByName( prefabGO, "UIConnectTypeTitle", false );
    
    tempGO = Utils.FindChildByName( m_joinGO, "BTN_MODE_LEFT", false );
    tempButton = tempGO.GetComponent<UIButton>();
    tempButton.scriptWithMethodToInvoke = this;
    tempButton.methodToInvoke = "OnPrevConnectMode";
    GameObject tempConnectModeLBtn = tempGO;
    
    tempGO = Utils.FindChildByName( m_joinGO, "BTN_MODE_RIGHT", false );
    tempButton = tempGO.GetComponent<UIButton>();
    tempButton.scriptWithMethodToInvoke = this;
    tempButton.methodToInvoke = "OnNextConnectMode";
    GameObject tempConnectModeRBtn = tempGO;
    
    tempGO = Utils.FindChildByName( m_joinGO, "BTN_MODE_TAB", false );
    tempButton = tempGO.GetComponent<UIButton>();
    tempButton.scriptWithMethodToInvoke = this;
    tempButton.methodToInvoke = "OnNextConnectMode";
    
    tempGO = m_joinGO.transform.FindChild("PRIVATE_MODE/BTN_NAME").gameObject;
    tempButton = tempGO.GetComponent<UIButton>();
    tempButton.scriptWithMethodToInvoke = this;
    tempButton.methodToInvoke = "OnHostName";
    GameObject tempHostModeNameBtn = tempGO;
    
    // Some lists mix buttons under HOSTMODE and JOINMODE, only one of which SyncSessionType leaves
    // active. For example, this list holds the join name button and the host availability arrow.
    AddNavButton(tempButtonContinue, new GameObject[] { tempBuyPtsGO, tempButtonBack }, null, new GameObject[] { tempHostModeNameBtn, tempHostModeRBtn, tempConnectModeRBtn, tempTimeLBtn, tempClientBtn }, null, "OnContinue", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
    AddNavButton(tempButtonBack, null, new GameObject[] { tempBuyPtsGO, tempButtonContinue }, new GameObject[] { tempClientBtn }, null, "OnBack", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
    AddNavButton(tempBuyPtsGO, new GameObject[] { tempButtonBack }, new GameObject[] { tempButtonContinue }, new GameObject[] { tempHostModeNameBtn, tempHostModeRBtn, tempConnectModeRBtn, tempTimeLBtn, tempClientBtn }, null, "OnBuyPts", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
    // Connection modes
    AddNavButton(tempHostBtn, new GameObject[] { tempButtonBack }, new GameObject[] { tempConnectModeLBtn, tempCourseLBtn } , null, new GameObject[] { tempClientBtn }, "OnHost", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
    AddNavButton(tempClientBtn, new GameObject[] { tempButtonBack }, new GameObject[] { tempHostModeNameBtn, tempConnectModeLBtn, tempHostModeLBtn, tempBuyPtsGO, tempButtonContinue }, new GameObject[] { tempHostBtn }, new GameObject[] { tempButtonBack }, "OnJoin", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
    // Host mode
    AddNavButton(tempCourseLBtn, new GameObject[] { tempHostBtn }, new GameObject[] { tempCourseRBtn }, new GameObject[] { tempInfoBtn }, new GameObject[] { tempTimeRBtn }, "OnCourseLeft", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
    AddNavButton(tempCourseRBtn, new GameObject[] { tempCourseLBtn }, null, new GameObject[] { tempInfoBtn }, new GameObject[] { tempTimeLBtn }, "OnCourseRight", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
    
    AddNavButton(tempTimeRBtn, new GameObject[] { tempHostBtn }, new GameObject[] { tempTimeLBtn }, new GameObject[] { tempCourseLBtn }, new GameObject[] { tempHostModeLBtn, tempBuyPtsGO, tempButtonContinue }, "OnPrevTime", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
    AddNavButton(tempTimeLBtn, new GameObject[] { tempTimeRBtn }, null, new GameObject[] { tempCourseRBtn }, new GameObject[] { tempHostModeRBtn, tempBuyPtsGO, tempButtonContinue }, "OnNextTime", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
    
    AddNavButton(tempInfoBtn, null, null, null, new GameObject[] { tempCourseRBtn, tempConnectModeRBtn, tempBuyPtsGO, tempButtonContinue }, "OnInfo", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
    AddNavButton(tempHostModeLBtn, new GameObject[] { tempClientBtn }, new GameObject[] { tempHostModeRBtn }, new GameObject[] { tempTimeRBtn, tempInfoBtn }, new GameObject[] { tempBuyPtsGO, tempButtonContinue }, "OnPrevHostConnectMode", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
    AddNavButton(tempHostModeRBtn, new GameObject[] { tempHostModeLBtn }, null, new GameObject[] { tempTimeLBtn, tempInfoBtn }, new GameObject[] { tempBuyPtsGO, tempButtonContinue }, "OnNextHostConnectMode", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
    
    // Join mode
    AddNavButton(tempConnectModeLBtn, new GameObject[] { tempHostBtn }, new GameObject[] { tempConnectModeRBtn }, new GameObject[] { tempInfoBtn }, new GameObject[] { tempHostModeNameBtn, tempBuyPtsGO, tempButtonContinue }, "OnPrevConnectMode", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
    AddNavButton(tempConnectModeRBtn, new GameObject[] { tempConnectModeLBtn }, null, new GameObject[] { tempInfoBtn }, new GameObject[] { tempHostModeNameBtn, tempBuyPtsGO, tempButtonContinue }, "OnNextConnectMode", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
    AddNavButton(tempHostModeNameBtn, new GameObject[] { tempClientBtn }, null, new GameObject[] { tempConnectModeLBtn }, new GameObject[] { tempBuyPtsGO, tempButtonContinue }, "OnHostName", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
  }
  
  /// <summary>
  /// Caches the labels and sub-panels that the Sync* methods and UpdatePlayerInfo write to. The
  /// player count stays blank until UpdatePlayerInfo fills it.
  /// </summary>
  void ConfigMisc()
  {
    m_typeText = m_connectGO.transform.FindChild( "UIConnectType" ).GetComponent<SpriteText>();
    m_coureName = m_hostGO.transform.Find("LOCATION_NAME_TEXT").GetComponent<SpriteText>();
    m_playerCountInfo = m_joinGO.transform.FindChild( "UIUserCount" ).GetComponent<SpriteText>();
    m_lockIcon = m_hostGO.transform.FindChild( "LOCKPAD" ).gameObject;
    m_timeText = m_hostGO.transform.Find("TIME_LIMIT_TEXT").GetComponent<SpriteText>();
    m_availText = m_hostGO.transform.Find("AVAILABILITY/AVAIL_TEXT").GetComponent<SpriteText>();
    m_nameText = m_joinGO.transform.Find("PRIVATE_MODE/UINameText").GetComponent<SpriteText>();
    m_joinPrvate = m_joinGO.transform.FindChild("PRIVATE_MODE").gameObject;
    m_onlineJoin = m_joinGO.transform.FindChild("ONLINE_JOIN").gameObject;
    m_availType = m_onlineJoin.transform.Find("UIModeType").GetComponent<SpriteText>();
    m_playerCountInfo.Text = string.Empty;
  }
  
  /// <summary>
  /// Host mode gets the host help text; otherwise the guest mode chooses between the private and
  /// public join help.
  /// </summary>
  void OnInfo()
  {
    if ( m_currentState == eMMState.host )
    {
      PopUpController.GetInstance().ShowLargeInfoPopup( Language.Get( "mm_popup_info_hostmode_content" ), Language.Get( "mm_popup_info_hostmode_title" ), null, null, -1 );
    }
    else if ( GUEST_CONNECTION_MODE == eConnectionMode.Private )
    {
      PopUpController.GetInstance().ShowLargeInfoPopup( Language.Get( "mm_popup_info_join_private_content" ), Language.Get( "mm_popup_info_join_private_title" ), null, null, -1 );
    }
    else
    {
      PopUpController.GetInstance().ShowLargeInfoPopup( Language.Get( "mm_popup_info_join_public_content" ), Language.Get( "mm_popup_info_join_public_title" ), null, null, -1 );
    }
  }

  /// <summary>
  /// Leaves for the shop scene through the base class loader.
  /// </summary>
  void OnBuyPts()
  {
    PlaySoundById(UISound.CLICK_SOUND);
    StartCoroutine( LoadLevelByName( CONST.SKATE_SHOP ) );
  }
  
  /// <summary>
  /// Disconnects if a manager instance exists and cleans up, then saves the track, time, both
  /// connection modes and the session type into the LAST_* statics, so Start brings them back on
  /// the next visit.
  /// </summary>
  void OnBack()
  {
    PlaySoundById(UISound.BACK_SOUND);
    if ( OnlineConnectionManager.INSTANCE != null )
    {
      OnlineConnectionManager.INSTANCE.Disconnect();
    }
    
    OnlineConnectionManager.Cleanup();
    
    LAST_TRACK_INDEX = m_trackIndex;
    LAST_TIME_INDEX = m_timeIndex;
    LAST_CONNECTION_TYPE_CLIENT = GUEST_CONNECTION_MODE;
    LAST_CONNECTION_TYPE_HOST = HOST_CONNECTION_MODE;
    LAST_SESSION_TYPE = this.m_currentState;
    StartCoroutine( LoadLevelByName( CONST.BOARD_MOD ) );
  }
  
  /// <summary>
  /// SyncTime runs first so CONST.MM_GAME_TIME matches the shown index. The lock check applies only
  /// when SyncSessionType has set Server, which happens in host mode.
  /// </summary>
  void OnContinue()
  {
    SyncTime();
    if ( m_isLocked && CONST.SESSION_MODE == eNetworkMode.Server )
    {
      PlaySoundById(UISound.LOCKED_SOUND);
      PopUpController.GetInstance().ShowLargeInfoPopup( Language.Get( EN_LANG.LOCKED_INFO ), Language.Get( EN_LANG.LOCK_TEXT ), this, null, -1 );
      return;
    }
    
    // Private join needs a host name that passes IsValidName; HOST_NAME is empty until
    // OnConfirmSaveFriend accepts one.
    if ( m_currentState == eMMState.join && GUEST_CONNECTION_MODE == eConnectionMode.Private && !IsValidName( HOST_NAME ) )
    {
      PopUpController.GetInstance().ShowLargeInfoPopup( Language.Get( "popup_mm_private_missingname_text" ), Language.Get( "popup_important_title" ), this, null , -1 );
      return;
    }
    
    PlaySoundById( UISound.CONTINUE_SOUND );
    
    if ( m_currentState == eMMState.host )
    {
      OnlineConnectionManager.multiplayerOpponent.LevelIndex = m_trackIndex;
    }
    else
    {
      // Join mode ignores the course arrows and picks a random eligible level: in the full app
      // every level, otherwise only those flagged LITE. With two flagged levels, Random.Range(0,
      // 2) returns 0 or 1. If no level is eligible, indexing the list throws.
      List<int> tempLevelList = new List<int>();
      for ( int i = 0; i < SkateboardGameDatabase.Instance.LevelDefinitions.Count; i++ )
      {
        SkateboardLevelDefinition l = SkateboardGameDatabase.Instance.LevelDefinitions[ i ];
        if (
          CONST.APP_TYPE == AppType.full ||
          ( l.VersionAvailability & eAvailabilityType.LITE ) != 0
        )
        {
          tempLevelList.Add( i );
        }
      }
      
      int random = UnityEngine.Random.Range( 0, tempLevelList.Count );
      OnlineConnectionManager.multiplayerOpponent.LevelIndex = tempLevelList[ random ];
      // The guest's time is fixed at 180 s, whatever time index is selected.
      CONST.MM_GAME_TIME = 180;
    }
    
    currentProfile.CurrentMultiplayerLevelIndex = OnlineConnectionManager.multiplayerOpponent.LevelIndex;
    LAST_TRACK_INDEX = m_trackIndex;
    LAST_TIME_INDEX = m_timeIndex;
    
    OnlineConnectionManager.BASE_MODE = CONST.SESSION_MODE;
    LAST_CONNECTION_TYPE_CLIENT = GUEST_CONNECTION_MODE;
    LAST_CONNECTION_TYPE_HOST = HOST_CONNECTION_MODE;
    
    OnlineConnectionManager.SHOW_ACTIVITY = true;

    // The connect is delayed 0.2 s and the mode statics are saved first, so leaving later still
    // restores these choices.
    Invoke("StartDelayedConnect", 0.2f);
  }

  /// <summary>
  /// With no network it shows an error and stops. Otherwise it connects, starts a countdown that
  /// updates every second, and schedules TryAgainPopup at 20 s. OnLoadingMultiplayerLevel cancels
  /// both timers once a match begins loading.
  /// </summary>
  private void StartDelayedConnect()
  {
    if ( RRPlugin.RRApplication.internetReachability == NetworkReachability.NotReachable )
    {
      PopUpController.GetInstance().ShowInfoPopup( Language.Get( "popup_connection_error_text" ), Language.Get( "mm_connection" ), null, string.Empty, false );
      return;
    }

    LAST_SESSION_TYPE = m_currentState;

    OnlineConnectionManager.INSTANCE.Connect();

    m_countDown = 20;
    Invoke( "OnPopupTextUpdate", 0);
    PopUpController.GetInstance().ShowInfoPopup( Language.Get( "popup_connecting_wait_text" ) + "\n\n" + m_countDown.ToString("00"), Language.Get("text_please_wait"), null, null, true );
    Invoke( "TryAgainPopup", 20 );
  }
  
  /// <summary>
  /// Shows the current value and then decrements it. The popup opens at 20, each tick shows one
  /// less, and after 00 is shown the value becomes -1 and the pending tick is cancelled.
  /// </summary>
  void OnPopupTextUpdate()
  {
    string newText = Language.Get( "popup_connecting_wait_text" ) + "\n\n" + m_countDown.ToString("00");
    PopUpController.GetInstance().UpdateInfoText( newText );
    Invoke( "OnPopupTextUpdate", (1f * Time.timeScale ));
    m_countDown--;
    if( m_countDown < 0 )
    {
      CancelInvoke("OnPopupTextUpdate");
    }
  }

  /// <summary>
  /// Prev and Next do the same thing, since there are only two modes to toggle between.
  /// </summary>
  void OnToggleConnectPrev()
  {
    PlaySoundById( UISound.CHANGE_SELECTION_SOUND );
    m_connectionType = m_connectionType == eConnectionMode.Private ? eConnectionMode.Public : eConnectionMode.Private;
    SetConnectionType( m_currentState );
  }

  void OnToggleConnectNext()
  {
    PlaySoundById( UISound.CHANGE_SELECTION_SOUND );
    m_connectionType = m_connectionType == eConnectionMode.Private ? eConnectionMode.Public : eConnectionMode.Private;
    SetConnectionType( m_currentState );
  }

  /// <summary>
  /// With only Public and Private, prev and next both flip the guest mode; SyncJoinMode then
  /// updates the labels and the name row.
  /// </summary>
  void OnPrevConnectMode()
  {
    PlaySoundById( UISound.CHANGE_SELECTION_SOUND );
    GUEST_CONNECTION_MODE = GUEST_CONNECTION_MODE == eConnectionMode.Private ? eConnectionMode.Public : eConnectionMode.Private;
    SyncJoinMode();
  }

  void OnNextConnectMode()
  {
    PlaySoundById( UISound.CHANGE_SELECTION_SOUND );
    GUEST_CONNECTION_MODE = GUEST_CONNECTION_MODE == eConnectionMode.Private ? eConnectionMode.Public : eConnectionMode.Private;
    SyncJoinMode();
  }

  /// <summary>
  /// The input is cleaned with ValidateName and uppercased. An invalid or empty result shows a
  /// warning and sets hosting back to Public; a valid one becomes the profile name and
  /// ConfigProfile redraws it.
  /// </summary>
  void OnPrivateHostNameUserPromptOK( string textInput )
  {
    textInput = Utils.ValidateName( textInput ).ToUpper() ;
    
    if ( !Utils.IsValidPlayerName( textInput ) || textInput.Length == 0 )
    {
      PopUpController.GetInstance().ShowLargeInfoPopup( Language.Get( "popup_not_valid_text") , Language.Get( EN_LANG.WARNING_TEXT ), this , null, -1 );
      OnPrivateHostNameUserPromptCANCEL();
    }
    else
    {
      currentProfile.ProfileName = textInput;
      ConfigProfile();
    }
  }
  
  void OnPrivateHostNameUserPromptCANCEL()
  {
    HOST_CONNECTION_MODE = eConnectionMode.Public;
    SyncHostMode();
  }

  /// <summary>
  /// Private hosting needs a profile name that passes IsValidName. Without one, a name prompt
  /// opens, and cancelling it sets the mode back to Public.
  /// </summary>
  void OnPrevHostConnectMode()
  {
    PlaySoundById( UISound.CHANGE_SELECTION_SOUND );
    HOST_CONNECTION_MODE = HOST_CONNECTION_MODE == eConnectionMode.Private ? eConnectionMode.Public : eConnectionMode.Private;
    SyncHostMode();
    
    if ( !IsValidName( currentProfile.ProfileName ) && HOST_CONNECTION_MODE == eConnectionMode.Private )
    {
      PopUpController.GetInstance().TakeUserName( string.Empty, this, "OnPrivateHostNameUserPromptOK", "OnPrivateHostNameUserPromptCANCEL", false, false, false, true );
    }
  }

  void OnNextHostConnectMode()
  {
    PlaySoundById( UISound.CHANGE_SELECTION_SOUND );
    HOST_CONNECTION_MODE = HOST_CONNECTION_MODE == eConnectionMode.Private ? eConnectionMode.Public : eConnectionMode.Private;
    SyncHostMode();
    
    if ( !IsValidName( currentProfile.ProfileName ) && HOST_CONNECTION_MODE == eConnectionMode.Private )
    {
      PopUpController.GetInstance().TakeUserName( string.Empty, this, "OnPrivateHostNameUserPromptOK", "OnPrivateHostNameUserPromptCANCEL", false, false, false, true );
    }
  }

  /// <summary>
  /// Switches to host state and shows the preview of the selected track; SyncTime refreshes the
  /// time label in the host panel.
  /// </summary>
  void OnHost()
  {
    PlaySoundById( UISound.CHANGE_SELECTION_SOUND );
    SyncSessionType( eMMState.host );
    m_multiplayerLevelController.DisplayLevel( m_trackIndex, false, xOffSet, simulationTime );
    SyncTime();
  }

  /// <summary>
  /// Passes -1 to the level controller because join mode has no chosen course.
  /// </summary>
  void OnJoin()
  {
    PlaySoundById( UISound.CHANGE_SELECTION_SOUND );
    SyncSessionType( eMMState.join );
    m_multiplayerLevelController.DisplayLevel( -1, false, xOffSet, simulationTime );
    SyncTime();
  }
  
  void OnCourseLeft()
  {
    PlaySoundById( UISound.CHANGE_SELECTION_SOUND );
    // Adding m_totalTrack keeps the result non-negative, because C# % keeps the sign of the left
    // operand: with 5 tracks, (0 - 1 + 5) % 5 = 4.
    m_trackIndex = ( m_trackIndex - 1 + m_totalTrack ) % m_totalTrack;
    
    SyncTrack();
    m_multiplayerLevelController.DisplayLevel( m_trackIndex, false, xOffSet, simulationTime );
    // Runs after each preview change so assets the old preview used can be released.
    Resources.UnloadUnusedAssets ();
  }

  void OnCourseRight()
  {
    PlaySoundById( UISound.CHANGE_SELECTION_SOUND );
    m_trackIndex = ( m_trackIndex + 1 ) % m_totalTrack;
    
    SyncTrack();
    m_multiplayerLevelController.DisplayLevel( m_trackIndex, false, xOffSet, simulationTime );
    Resources.UnloadUnusedAssets ();
  }

  void OnNextTime()
  {
    PlaySoundById( UISound.CHANGE_SELECTION_SOUND );
    // Wraps from 4 back to 0; OnPrevTime wraps from 0 to 4 by adding MAX_TIME_COUNT before the
    // modulo.
    m_timeIndex = ( m_timeIndex + 1 ) % MAX_TIME_COUNT;
    SyncTime();
  }
  
  void OnPrevTime()
  {
    PlaySoundById( UISound.CHANGE_SELECTION_SOUND );
    m_timeIndex = ( m_timeIndex - 1 + MAX_TIME_COUNT ) % MAX_TIME_COUNT;
    SyncTime();
  }

  /// <summary>
  /// Prompts for the host name to join; OnConfirmSaveFriend receives the entered text.
  /// </summary>
  void OnHostName()
  {
    PlaySoundById( UISound.CLICK_SOUND );
    PopUpController.GetInstance().TakeUserName( string.Empty, this, "OnConfirmSaveFriend", null, false, false, true, true );
  }
  
  /// <summary>
  /// The name is cleaned and uppercased. A valid name goes into HOST_NAME and the label; an invalid
  /// one shows a warning whose callback, OnHostName, opens the prompt again.
  /// </summary>
  void OnConfirmSaveFriend( string name )
  {
    name = Utils.ValidateName( name ).ToUpper() ;
    if ( IsValidName( name ) )
    {
      m_nameText.Text = name.ToUpper();
      HOST_NAME = name.ToUpper();
    }
    else
    {
      PopUpController.GetInstance().ShowLargeInfoPopup( Language.Get( "popup_not_valid_text") , Language.Get( EN_LANG.WARNING_TEXT ), this , "OnHostName", -1 );
    }
  }
  
  /// <summary>
  /// False if IsValidHostName rejects the name, if it is empty, or if Utils.IsValidPlayerName
  /// rejects its trimmed, uppercased form.
  /// </summary>
  bool IsValidName( string name )
  {
    if ( !IsValidHostName( name ) || name.Equals( string.Empty ) || !Utils.IsValidPlayerName( name.Trim().ToUpper() ) )
    {
      return false;
    }
    return true;
  }
  
  /// <summary>
  /// Rejects names with any non-ASCII character and names equal to one of the listed placeholder
  /// labels or the localized friend-name title. The matches are exact and case-sensitive, and most
  /// callers pass uppercased text.
  /// </summary>
  bool IsValidHostName( string name )
  {
    if ( !Utils.ContainsOnlyASCIICharacter( name ) )
    {
      return false;
    }

    string[] commonNames = new string[] { "HOST NAME", "NOM HEBERGEUR", "HOST-NAME", "NOME OSPITE", "FRIEND NAME", "NOM D'AMI", "FREUND-NAME", "NOMBRE DEL AMIGO", "NOME AMICO", "NOME DO AMIGO" };
    foreach( String n in commonNames )
    {
      if ( name.Equals( n ) )
      {
        return false;
      }
    }
    
    if ( name.Equals( Language.Get("mm_text_friend_name_title") ) )
    {
      return false;
    }
    return true;
  }

  /// <summary>
  /// Maps index 0 to 4 to 60, 180, 300, 420 and 600 seconds; any other index also gives 600. For
  /// index 2 the label is "5", a space and the plural minutes text.
  /// </summary>
  void SyncTime()
  {
    if ( m_timeIndex == 0 )
    {
      CONST.MM_GAME_TIME = 60;
    }
    else if ( m_timeIndex == 1 )
    {
      CONST.MM_GAME_TIME = 180;
    }
    else if ( m_timeIndex == 2 )
    {
      CONST.MM_GAME_TIME = 300;
    }
    else if ( m_timeIndex == 3 )
    {
      CONST.MM_GAME_TIME = 420;
    }
    else
    {
      CONST.MM_GAME_TIME = 600;
    }
    
    m_timeText.Text = GetTimeLimitTxt( m_timeIndex ) + " " + TimeLimitSuffix( m_timeIndex );
  }
  
  /// <summary>
  /// Returns the minute count for the same index, for example 300 s at index 2 becomes "5".
  /// </summary>
  private string GetTimeLimitTxt( int charaIndex )
  {
    if ( charaIndex == 0 )
    {
      return "1";
    }
    else if ( charaIndex == 1 )
    {
      return "3";
    }
    else if ( charaIndex == 2 )
    {
      return "5";
    }
    else if ( charaIndex == 3 )
    {
      return "7";
    }
    return "10";
  }
  
  /// <summary>
  /// Only index 0, which is one minute, takes the singular unit text.
  /// </summary>
  private string TimeLimitSuffix( int charaIndex )
  {
    if ( charaIndex == 0 )
    {
      return Language.Get("mm_min_text");
    }
    else
    {
      return Language.Get("mm_mins_text");
    }
  }
  
  /// <summary>
  /// Despite its name, the parameter is an eMMState. Both branches turn the join tab on and call
  /// SyncSessionType and differ only in the type label; any other value only sets m_currentState.
  /// </summary>
  void SetConnectionType( eMMState eConnectionMode )
  {
    m_currentState = eConnectionMode;
    switch( eConnectionMode )
    {
    case eMMState.join:
      // Client mode
      m_typeText.Text = Language.Get("mm_online_text_label");
      m_joinBtnTemp = m_joinBtn;
      m_joinBtnTemp.gameObject.SetActive( true );
      
      SyncSessionType( eMMState.join );
      break;
      
    case eMMState.host:
      // Host mode
      m_typeText.Text = Language.Get("mm_local_text_label");
      m_joinBtnTemp = m_joinBtn;
      m_joinBtnTemp.gameObject.SetActive( true );
      SyncSessionType( eMMState.host );
      break;
    }
  }
  
  /// <summary>
  /// The tab that is not selected is forced OFF. The selected tab is set ON unless it is already ON
  /// or HOVER, so a tab under the pointer or controller focus keeps its hover look.
  /// </summary>
  void SyncStateTabs( eMMState aState )
  {
    switch( aState )
    {
      case eMMState.host:
        m_joinBtn.SetToggleState ("OFF");
        if ( m_hostBtn.StateName != "ON" && m_hostBtn.StateName != "HOVER" )
        {
          m_hostBtn.SetToggleState ("ON");
        }
        break;
      case eMMState.join:
        m_hostBtn.SetToggleState ("OFF");
        if ( m_joinBtn.StateName != "ON" && m_joinBtn.StateName != "HOVER" )
        {
          m_joinBtn.SetToggleState ("ON");
        }
        break;
      default:
        break;
    }
  }
  
  /// <summary>
  /// The single place that switches panels and sets CONST.SESSION_MODE: Server for host and Client
  /// for join. The tip popups are checked only when m_popupQueue is empty, so they do not open
  /// while queued popups are still pending.
  /// </summary>
  void SyncSessionType( eMMState type )
  {
    switch( type )
    {
    case eMMState.host:
      // Host
      SyncStateTabs( eMMState.host );
      
      m_hostBtn.gameObject.SendMessage( "SetHover", SendMessageOptions.DontRequireReceiver );
      m_joinBtnTemp.gameObject.SendMessage( "SetNormal", SendMessageOptions.DontRequireReceiver );
      CONST.SESSION_MODE = eNetworkMode.Server;
      m_joinGO.SetActive( false );
      m_hostGO.SetActive( true );
      m_currentState = eMMState.host;
      // Refreshes the course name and m_isLocked for the selected track, because OnContinue reads
      // the lock.
      SyncTrack();
      
      m_availGO.SetActive( true );
      
      if ( m_popupQueue.Count == 0 )
      {
        CheckHostMultiplayerTipsPopup();
      }
      
      break;
      
    case eMMState.join:
      // Join
      SyncStateTabs( eMMState.join );
      m_joinBtnTemp.gameObject.SendMessage( "SetHover", SendMessageOptions.DontRequireReceiver );
      m_hostBtn.gameObject.SendMessage( "SetNormal", SendMessageOptions.DontRequireReceiver );
      
      CONST.SESSION_MODE = eNetworkMode.Client;
      m_currentState = eMMState.join;
      
      m_joinGO.SetActive( true );
      m_hostGO.SetActive( false );
      SyncJoinMode();
      
      m_onlineJoin.SetActive( true );
      break;
    }
  }
  
  /// <summary>
  /// The lock icon is shown for a locked track and hidden otherwise; the name comes from the
  /// level's localization key.
  /// </summary>
  void SyncTrack()
  {
    m_coureName.Text = Language.Get(SkateboardGameDatabase.Instance.LevelDefinitions[ m_trackIndex ].LevelTitleLocalizationKey);
    m_isLocked = !currentProfile.IsLevelUnlocked( m_trackIndex );
    if ( m_isLocked )
    {
      m_lockIcon.SendMessage( "Hide", false, SendMessageOptions.DontRequireReceiver );
    }
    else
    {
      m_lockIcon.SendMessage( "Hide", true, SendMessageOptions.DontRequireReceiver );
    }
  }

  /// <summary>
  /// In private mode the player count is hidden and the name row shown. A stored HOST_NAME is kept
  /// only if it is non-empty and valid; otherwise the placeholder text is shown and HOST_NAME is
  /// emptied, so OnContinue will ask for a name.
  /// </summary>
  void SyncJoinMode()
  {
    if ( m_popupQueue.Count == 0 )
    {
      CheckJoinMultiplayerPopup();
    }

    if ( GUEST_CONNECTION_MODE == eConnectionMode.Private )
    {
      m_playerCountInfo.Hide( true );
      m_joinPrvate.SetActive( true );
      m_availType.Text = Language.Get("mm_private");
      m_joinPrvate.BroadcastMessage( "SetNormal", SendMessageOptions.DontRequireReceiver );
      
      
      if ( Utils.IsValidPlayerName( HOST_NAME.ToUpper() ) && HOST_NAME != string.Empty )
      {
        m_nameText.Text = HOST_NAME.ToUpper();
      }
      else
      {
        m_nameText.Text = Language.Get("mm_text_host_name");
        HOST_NAME = string.Empty;
      }
    }
    else
    {
      m_availType.Text = Language.Get("mm_public");
      m_joinPrvate.SetActive( false );
    }
  }
  
  /// <summary>
  /// Only the availability label changes; HOST_CONNECTION_MODE itself is what OnContinue saves.
  /// </summary>
  void SyncHostMode()
  {
    if ( HOST_CONNECTION_MODE == eConnectionMode.Private )
    {
      m_availText.Text = Language.Get("mm_host_private");
    }
    else
    {
      m_availText.Text = Language.Get("mm_host_public");
    }
  }
  
  /// <summary>
  /// The count shows only in public join mode with a live connection. It is clamped to 0 to 1000
  /// and uses singular text for exactly 1. The closing Invoke runs on every branch, so polling
  /// continues while the mode changes.
  /// </summary>
  void UpdatePlayerInfo()
  {
    if ( m_currentState == eMMState.join && GUEST_CONNECTION_MODE == eConnectionMode.Public )
    {
      if ( OnlineConnectionManager.INSTANCE.Connection != null && OnlineConnectionManager.INSTANCE.Connection.IsConnected )
      {
        if ( OnlineConnectionManager.INSTANCE.Connection != null )
        {
          int playerCount = OnlineConnectionManager.INSTANCE.UserCount();
          m_playerCountInfo.Hide( false );
          playerCount = Mathf.Clamp( playerCount, 0, 1000 );
          if ( playerCount == 1 )
          {
            m_playerCountInfo.Text = string.Format( Language.Get("mm_player_online_single"), playerCount );
          }
          else
          {
            m_playerCountInfo.Text = string.Format( Language.Get("mm_player_online"), playerCount );
          }
        }
      }
      else
      {
        m_playerCountInfo.Hide( true );
      }
    }
    else
    {
      m_playerCountInfo.Hide( true );
    }
    Invoke( "UpdatePlayerInfo", 2f );
  }
  
  /// <summary>
  /// Replaces the connecting popup with a yes/no prompt and stops the countdown. Yes runs
  /// InitiateDelayedConnection and No runs ForceClose, and both disconnect first.
  /// </summary>
  void TryAgainPopup()
  {
    Dictionary<string,string> actionType = new Dictionary<string,string>();
    actionType.Add( "ConnectionMode", m_currentState.ToString() );

    if ( m_currentState == eMMState.host )
    {
      actionType.Add( "ConnectionType", HOST_CONNECTION_MODE.ToString() );
    }
    else if ( m_currentState == eMMState.join )
    {
      actionType.Add( "ConnectionType", GUEST_CONNECTION_MODE.ToString() );
    }

    PopUpController.GetInstance().HidePopup();
    CancelInvoke("OnPopupTextUpdate");
    PopUpController.GetInstance().ShowLargeYesNoPopup( Language.Get( "popup_unable_to_connect_text" ), Language.Get( "mm_connection" ), this, "InitiateDelayedConnection", "ForceClose", false, 0 );
  }
  
  void ForceClose()
  {
    OnlineConnectionManager.INSTANCE.Disconnect();
  }
  
  /// <summary>
  /// Disconnects, then repeats the connect path after the same 0.2 s delay OnContinue uses.
  /// </summary>
  void InitiateDelayedConnection()
  {
    OnlineConnectionManager.INSTANCE.Disconnect();
    Invoke( "StartDelayedConnect", 0.2f );
  }
  
  #region RRInput
  
  /// <summary>
  /// Each binding here has a matching unbind in OnDisableImpl. The reward handler is attached only
  /// if the mediation instance exists at that moment.
  /// </summary>
  override protected void OnEnableImpl()
  {
    RRInput.Instance.BindNavigateEvent( OnChangeNavigation );
    RRInput.Instance.BindOkEvent( OnItemSelect );
    RRInput.Instance.BindUpdateEvent( OnXperiaUpdate );
    RRInput.Instance.BindCancelEvent( OnControllerBack );
    RRInput.Instance.BindDeviceBackEvent( OnControllerBack );

    OnlineConnectionManager.EventLoadingMultiplayerLevel += OnLoadingMultiplayerLevel;
    OnlineConnectionManager.EventNetworkDisconnected += OnDisconnected;
    
    PopUpController.onPopupOpen += OnPopupOpen;
    PopUpController.onPopupDone += OnPopupDone;
    if (RRMediation.RRMediationController.INSTANCE != null)
    {
      RRMediation.RRMediationController.INSTANCE.rewardReceivedEvent += HandleUserReward; 
    }
  }
  
  override protected void OnDisableImpl()
  {
    RRInput.Instance.UnbindNavigateEvent( OnChangeNavigation );
    RRInput.Instance.UnbindOkEvent( OnItemSelect );
    RRInput.Instance.UnbindUpdateEvent( OnXperiaUpdate );
    RRInput.Instance.UnbindCancelEvent( OnControllerBack );
    RRInput.Instance.UnbindDeviceBackEvent( OnControllerBack );

    OnlineConnectionManager.EventLoadingMultiplayerLevel -= OnLoadingMultiplayerLevel;
    OnlineConnectionManager.EventNetworkDisconnected -= OnDisconnected;
    PopUpController.onPopupOpen -= OnPopupOpen;
    PopUpController.onPopupDone -= OnPopupDone;
    if (RRMediation.RRMediationController.INSTANCE != null)
    {
      RRMediation.RRMediationController.INSTANCE.rewardReceivedEvent -= HandleUserReward; 
    }
  }

  private UIButtonNavigation m_lastNav;

  /// <summary>
  /// Stores the focused navigation item before a popup takes input, so OnPopupDone can restore it.
  /// </summary>
  void OnPopupOpen()
  {
    m_lastNav = currentNav;
    ItemDeselect();
  }
  
  /// <summary>
  /// Focus is restored only when no popup is still open and a controller is active; without a
  /// stored item, FindNextNav chooses one.
  /// </summary>
  void OnPopupDone()
  {
    if ( PopUpController.GetInstance() != null && !PopUpController.GetInstance().IsPopupActive() && RRInput.AnyActiveController() )
    {
      if (m_lastNav!= null)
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
  /// A match is loading, so the countdown and retry timers are cancelled, the popup is hidden and
  /// UI input is locked.
  /// </summary>
  void OnLoadingMultiplayerLevel()
  {
    CancelInvoke("OnPopupTextUpdate");
    CancelInvoke("TryAgainPopup");
    PopUpController.GetInstance().HidePopup();
    UIManager.instance.LockInput();
  }

  void OnDisconnected()
  {
    Debug.Log("OnDisconnected");
    OnlineConnectionManager.Cleanup();
  }

  /// <summary>
  /// Controller cancel and device back act like the Back button, unless evt.isDirty is set or this
  /// screen cannot take navigation.
  /// </summary>
  void OnControllerBack( ref eInputEvent evt )
  {
    if ( !evt.isDirty && CanBeActiveNav() )
    {
      OnBack();
    }
  }

  /// <summary>
  /// Calls the focused item's callback by name, except when focus is on the tab that is already
  /// selected.
  /// </summary>
  void OnItemSelect( ref eInputEvent evt )
  {
    if ( !evt.isDirty && CanUseCurrentNav && CanBeActiveNav() && !IsCurrentMultiplayerStateTab( currentNav.owner ) )
    {
      SendMessage( currentNav.CallBack );
    }
  }
  
  /// <summary>
  /// Applies only when no controller is active, and pointers that hit no collider are ignored. A
  /// mouse over this tab gives HOVER; a mouse elsewhere or any other pointer type gives ON or OFF
  /// by the current state.
  /// </summary>
  private void HostButtonDelegate(ref POINTER_INFO ptr)
  {
    if ( ptr.hitInfo.collider == null )
      return;
		
    if (!RRInput.AnyActiveController())
    {
      if (ptr.type == POINTER_INFO.POINTER_TYPE.MOUSE)
      {
        if (!ptr.hitInfo.collider.gameObject.Equals(m_hostBtn.gameObject))
        {
          m_hostBtn.SetToggleState( m_currentState == eMMState.host ? "ON" : "OFF" );
        }
        else
        {
          m_hostBtn.SetToggleState( "HOVER" );
        }
      }
      else
      {
        m_hostBtn.SetToggleState( m_currentState == eMMState.host ? "ON" : "OFF" );
      }
    }
  }
  
  private void JoinButtonDelegate(ref POINTER_INFO ptr)
  {
    if ( ptr.hitInfo.collider == null )
      return;
		
    if (!RRInput.AnyActiveController())
    {
      if (ptr.type == POINTER_INFO.POINTER_TYPE.MOUSE)
      {
        if (!ptr.hitInfo.collider.gameObject.Equals(m_joinBtn.gameObject))
        {
          
          m_joinBtn.SetToggleState( m_currentState == eMMState.join ? "ON" : "OFF" );
        }
        else
        {
          m_joinBtn.SetToggleState( "HOVER" );
        }
      }
      else
      {
        m_joinBtn.SetToggleState( m_currentState == eMMState.join ? "ON" : "OFF" );
      }
    }
 }
  
  /// <summary>
  /// True only for the tab that matches the current host or join state.
  /// </summary>
  private bool IsCurrentMultiplayerStateTab( GameObject tabGO )
  {
    switch( m_currentState )
    {
      case eMMState.host:
        return tabGO == m_hostBtn.gameObject;
      case eMMState.join:
        return tabGO == m_joinBtn.gameObject;
      default:
        return false;
    }
  }
  /// <summary>
  /// For toggle tabs, focus gives HOVER and losing focus gives ON for the selected tab and OFF for
  /// the other. All other controls go to the base behavior.
  /// </summary>
  protected override void SetUIControlState( GameObject target, bool active )
  {
    UIStateToggleBtn targetT = target.GetComponent<UIStateToggleBtn>();
    if ( targetT )
    {
      string stateName = active ?
        "HOVER" :
        IsCurrentMultiplayerStateTab( target ) ?
        "ON" :
        "OFF";
      targetT.SetToggleState( stateName );
    }
    else
    {
      base.SetUIControlState( target, active );
    }
  }
  
  /// <summary>
  /// When a neighbor exists in that direction, the old item is un-highlighted before the new one is
  /// highlighted; otherwise focus stays and a log line is printed.
  /// </summary>
  private void OnChangeNavigation( RRInput.eInputNavigation direction, ref eInputEvent evt )
  {
    if ( CanUseCurrentNav && CanBeActiveNav() && navButtonList.Count > 0 )
    {
      UIButtonNavigation temp = GetNavigationObject( currentNav.owner , direction );
      if ( temp != null )
      {
        SetUIControlState( currentNav.owner, false );
        currentNav = temp;
        SetUIControlState( currentNav.owner, true );
      }
      else
      {
        print( "OnChangeNavigation -> " + direction + " no Nav!" );
      }
    }
  }
  #endregion

  /// <summary>
  /// Converts the raw reward through GetEXPAmount and credits it to both EXP totals, then starts
  /// the same count-up as queued EXP and shows a popup with the localized amount.
  /// </summary>
  protected void HandleUserReward(int reward)
    {
        reward = currentProfile.GetEXPAmount(reward);
        Debug.Log("Received reward of " + reward);
        currentProfile.ProfileEXP += reward;
        currentProfile.ProfileTotalEXP += reward;
        this.UpdateCashGain(reward);
        PopUpController.GetInstance().ShowSmallInfoPopup(string.Format(Language.Get("popup_experience_points_text"), new object[] {
            reward.ToString("N0", Language.GetCultureForCurrentLanguage())
        }), Language.Get("popup_sucessful_title"), this, null, false);
    }
}
