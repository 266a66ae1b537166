/*
 * Runs the screen shown after a skate session. Start fills the profile, record, stat and
 * multiplayer-result panels from the static SkatingScore values, then queues popups chosen by game
 * mode, such as session info, daily reward, high score, objectives, unlocks and achievements. When
 * the queue finishes, OnQueueComplete either shows fixed totals or rolls the career total frame by
 * frame in Update, reports scores to leaderboards and offers a reward video. FinishCalcualtion
 * commits career points and EXP to the current profile. UpdateCashGain and HideCashGain animate
 * each EXP gain, including Twitter and ad rewards. Taps, controller navigation, sharing callbacks
 * and ad events arrive through handlers bound in OnEnableImpl and unbound in OnDisableImpl.
 */
using RRMediation;
using RRCommon;
using RRPlugin;
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Session result handler.
/// 
/// Attached to SESSION_RESULT_[IPAD|RETINA].prefab
/// </summary>
public class SessionResultHandler : UIController
{
	private int rollingSpeed      = 10000;
	
	/// <summary>
	/// Panel roots that Start looks up under prefabGO. Every Config method searches inside them, so
	/// Start must assign them before calling those methods.
	/// </summary>
	private GameObject profileGO  = null;
	private GameObject buttonsGO  = null;
	private GameObject mmResultGO = null;
	private GameObject recordGO   = null;
	private GameObject statGO     = null;
	
	/// <summary>
	/// Kept as fields so that Update can hide lbBtn in non-career modes and slide the other three
	/// buttons to close the gap.
	/// </summary>
	private UIButton boardBtn 	  = null;
	private UIButton charBtn      = null;
	private UIButton exitBtn      = null;
	private UIButton lbBtn		  = null;
    
    private bool m_userSharedFacebook   = false;
    private bool m_userSharedTwitter    = false;
	private bool m_adForceClose         = false;
	private bool m_adSkipLB				= false;
	/// <summary>
	/// Set by OnLB when the player is not signed in. playerAuthenticated clears it and opens the
	/// level leaderboard once, after login succeeds.
	/// </summary>
	private bool showNativeDialogAfterLogin = false;
	
	/// <summary>
	/// expText shows the profile EXP total. expTextExt shows the "+gain" label, which
	/// UpdateCashGain reveals and Update counts down.
	/// </summary>
	private SpriteText expText 		  		= null;
	private SpriteText expTextExt 	  		= null;
	private UIButton buyPtsBTN 		  		= null;
	/// <summary>
	/// The video-share button. ConfigButtons hides it when sharing is unavailable, and
	/// OnUploadStarted hides it once an upload begins.
	/// </summary>
	private GameObject _kamcord				= null;
	
	/// <summary>
	/// Held so that InActiveSocialBtns and ActiveSocialBtns can toggle these two buttons together.
	/// </summary>
	private UIButton m_twButton				= null;
	private UIButton m_emailButton			= null;
	
	private SpriteText bestComboText		= null;
	private SpriteText longGrabText			= null;
	private SpriteText longGrindText		= null;
	private SpriteText longManualText		= null;
	private SpriteText longGrabTextExt		= null;
	private SpriteText longGrindTextExt		= null;
	private SpriteText longManualTextExt	= null;
	private SpriteText numSlideText			= null;
	private SpriteText numSlideTextExt		= null;
	private SpriteText numTrickText			= null;
	private SpriteText trickBailedText		= null;
	private SpriteText trickLandedText		= null;
	private SpriteText careerText			= null;
	private SpriteText gainText				= null;
	private SpriteText totalText			= null;
	
	/// <summary>
	/// EXP from collected party letters. CheckPartyLetterEXP fills it before ConfigRecord displays
	/// it, and FinishCalcualtion adds it to the session EXP total.
	/// </summary>
	private int partyLetterEXP				= 0;
	
	/// <summary>
	/// Static, so it outlives this screen. After an upload has started, every later result screen
	/// in the same run hides the share button.
	/// </summary>
	public static bool hasUploadedVideo 	= false;
	
	public override void Awake()
	{	
		// Set before base.Awake. prefabName is only a prefix; the class summary names the IPAD and
		// RETINA prefab variants it ends in.
		CONST.GAME_STATE = GameState.UI;
        
        prefabName = "SESSION_RESULT_";
        
		base.Awake ();
	}
	
	// Use this for initialization
	public override void Start ()
	{
		base.Start();

        // On devices with overscan, the buttons, title and bottom bar are pulled inside the
        // visible area before the panels are configured.
        if (RRPlugin.RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan())
        {
            AdaptElementsForTV();
        }

		if(CONST.GAME_MODE == GameMode.MultiPlayer)
		{
			// The opponent name is captured before OnlineConnectionManager.Cleanup runs later in
			// Start. ConfigStat and GetSocialMMMSG reuse this copy.
			opponentName = OnlineConnectionManager.multiplayerOpponent.OpponentName;
		}
		
		// Each lookup passes false and is dereferenced later without a null check, so all five
		// children must exist in the prefab.
		profileGO  = Utils.FindChildByName(prefabGO, "PROFILE_INFO", false);
		buttonsGO  = Utils.FindChildByName(prefabGO, "BUTTONS", false);
		mmResultGO = Utils.FindChildByName(prefabGO, "MM_RESULT", false);
		recordGO   = Utils.FindChildByName(prefabGO, "RECORD", false);
		statGO     = Utils.FindChildByName(prefabGO, "STAT", false);
		
		// Must run before ConfigRecord, which prints partyLetterEXP, and before any
		// FinishCalcualtion, which adds it.
		CheckPartyLetterEXP();
		
		ConfigProfile();			
		ConfigButtons();
		ConfigMMResult();
		ConfigRecord();
		ConfigStat();

		// no background music in result scene
		UISoundController.GetInstance().PlayUIMusic(false);
		
		// Only valid career sessions get the full popup chain. The queue runs in enqueue order, so
		// rewards and unlocks are processed before the high-score, objective and achievement
		// popups.
		if(SkatingScore.VALID_SESSION && CONST.GAME_MODE == GameMode.Career)
		{
			// Call these first as they might trigger unlock things
			m_popupQueue.Enqueue(CheckHasShownSessionInfo);
			m_popupQueue.Enqueue(CheckDailyReward);
		
			// Check Score and Decide on leaderboard popup
			m_popupQueue.Enqueue(CheckNewHighScore);
			
			// Check Objectives
			m_popupQueue.Enqueue(CheckObjectives);
			
			// Check Super Greg
			m_popupQueue.Enqueue(CheckSuperGreg);
			
			// Check Track Unlock 
			m_popupQueue.Enqueue(CheckTrackUnlock);
			
			// Check Achievement Unlock (More precise check as user might get some achievement during this session)
			m_popupQueue.Enqueue(CheckAchievements);

			// Check Item Unlock
			m_popupQueue.Enqueue(CheckNewItemUnlock);
			
			// Incremented before the progression event so that the event carries the updated
			// session count.
			++currentProfile.CurrentCompletedSessions;	// Increment session completion in career mode
			GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete,
															   SkateboardGameDatabase.Instance.LevelDefinitions[currentProfile.CurrentLevelIndex].Name,
															   SkateboardGameDatabase.Instance.CharacterDefinitions[currentProfile.CurrentCharacterIndex].Name,
															   currentProfile.CurrentCompletedSessions);
		}
		else if (CONST.GAME_MODE == GameMode.MultiPlayer)
		{
			// The daily reward is checked only when neither side disconnected. Achievements are
			// checked in every mode.
			if(SkatingScore.MULTIPLAYER_DISCONNECT_TYPE == SkatingScore.eMultiplayerQuitType.None)
			{
				// Call these first as they might trigger unlock things
				m_popupQueue.Enqueue(CheckDailyReward);
			}
			
			// Check Achievement Unlock (More precise check as user might get some achievement during this session)
			m_popupQueue.Enqueue(CheckAchievements);
		}
		else	// Freeskate
		{
			// Check Achievement Unlock (More precise check as user might get some achievement during this session)
			m_popupQueue.Enqueue(CheckAchievements);
		}
		
		// Reset Cheats
		if(CHEATS.INSTANCE != null)
		{
			// restore cheats in case it is a forced finish
			CHEATS.INSTANCE.FORCE_WIN 	 = false;
			CHEATS.INSTANCE.FORCE_FINISH = false;
		}
		
		if (CONST.GAME_MODE == GameMode.MultiPlayer)
		{
			// Runs after the opponent name was copied and ConfigMMResult read the disconnect type
			// and scores.
			OnlineConnectionManager.Cleanup();
		}

        // When ads are available, the black top bar and the result title are hidden and an
        // interstitial is requested before the first popup.
        if(AreAdsAvailable())
		{
            GameObject backTop = Utils.FindChildByName(prefabGO, "BLACK_TOP", false);
            backTop.SetActive( false );
			
			GameObject resultTitle = Utils.FindChildByName(prefabGO, "TITLE_TEXT", false);
            resultTitle.SetActive( false );
			
			OnShowInterstitialAd();
		}
		
		// Starts working through m_popupQueue. InitSimulation runs only from OnQueueComplete, so
		// the score roll never starts while queued popups remain.
		NextPopup();
	}

    private void AdaptElementsForTV()
    {
        // Requires a GameObject named UI_Camera with a Camera component. The left arrow is
        // optional and is moved only on the X axis.
        Camera uiCam = GameObject.Find("UI_Camera").GetComponent<Camera>();
        GameObject leftarrorBTN = GameObject.Find("BUTTONS/BTN_LEFT_ARROW");
        if(leftarrorBTN != null)
        {
            RROverscanHelper.MoveRendererInsideOverscan(uiCam, leftarrorBTN.GetComponent<Renderer>(), eOverscanAxis.X);
        }

        // The four bottom buttons move together on both axes. BTN_LB is also passed in the second
        // list.
        RROverscanHelper.MoveRendererGroupInsideOverscan(uiCam, new string[] { "BUTTONS/BTN_EXIT", "BUTTONS/BTN_CHAR", "BUTTONS/BTN_BOARD", "BUTTONS/BTN_LB" }, new string[] { "BUTTONS/BTN_LB" }, eOverscanAxis.XY);

        AdaptTitleForTV("UI_Camera");
        AdaptBottomBarForTV("UI_Camera");
    }

	protected override void OnEnableImpl()
	{
		// Register controller delegates
		RRInput.Instance.BindNavigateEvent(OnChangeNavigation);
		// Ok, Cancel and the device back button all route through these handlers. OnDisableImpl
		// unbinds the same delegates, so the two lists must stay in step.
		RRInput.Instance.BindOkEvent(OnItemSelect);
		RRInput.Instance.BindCancelEvent(OnControllerBack);
		RRInput.Instance.BindDeviceBackEvent(OnControllerBack);
		
		// The current navigation focus is saved when a popup opens and restored when it closes.
		PopUpController.onPopupOpen += OnPopupOpen;	
		PopUpController.onPopupDone += OnPopupDone;
		
		// A successful Twitter login goes straight to posting, so a signed-out tap on the Twitter
		// button still ends in a post.
		RRTwitter.OnLoginSucceededEvent   			+= twitterLogin;
		RRTwitter.OnLoginFailedEvent     			+= twitterLoginFailed;
		
		RRTwitter.OnRequestDidFinishEvent      		+= twitterPost;
		RRTwitter.OnRequestDidFailEvent        		+= twitterPostFailed;
		
		RRMail.OnEmailSharedSucceededEvent 			+= mailComposerFinished;
		RRMail.OnEmailSharedFailedEvent     		+= mailComposerFailed;
		
		// Closing the recorder view resets the music, and starting an upload hides the share
		// button.
		RRRecorder.OnRecorderHideEvent              += OnRecorderViewClosed;
		RRRecorder.OnUploadStartedEvent             += OnUploadStarted;

        RRGameNetwork.OnLoggedInEvent += playerAuthenticated;


        // Register ad handlers
        if (AreAdsAvailable())
        {
            // Ad handlers are attached only when ads are available. OnDisableImpl detaches them
            // under the same check.
            RRMediationController.INSTANCE.rewardReceivedEvent          += HandleUserReward;
            RRMediationController.INSTANCE.videoAdRequestCancelledEvent += MediationController_videoAdRequestCancelledEvent;
            RRMediationController.INSTANCE.videoAdRequestFailedEevent   += MediationController_videoAdRequestFailedEevent;
            RRMediationController.INSTANCE.fullscreenAdClosedEvent      += INSTANCE_fullscreenAdClosedEvent;

            RRMediationController.INSTANCE.getBannerTypeForScene                    += INSTANCE_getBannerTypeForScene;

            // Banner policy: iPad career shows the banner, iPhone career locks auto-update and
            // closes the banner, and every other case shows it.
            if ((CONST.GAME_UI == UIType.UIIpad || CONST.GAME_UI == UIType.UIIpadRetina) && CONST.GAME_MODE == GameMode.Career)
            {
                RRPlugins.GetInstance().MediationController.ShowBannerAd();
            }
            else if ((CONST.GAME_UI == UIType.UIIphone || CONST.GAME_UI == UIType.UIRetina) && CONST.GAME_MODE == GameMode.Career)
            {
                RRPlugins.GetInstance().MediationController.LockAutoUpdate();
                RRPlugins.GetInstance().MediationController.CloseBannerAd();
            }
            else
            {
                RRPlugins.GetInstance().MediationController.ShowBannerAd();
            }
        }
    }
	
	private void OnUploadStarted(int aVideoID)
	{
		// The static flag keeps the share button hidden on later result screens, not only on this
		// one.
		hasUploadedVideo = true;
		if(_kamcord != null)
		{
			_kamcord.SetActive(false);
		}
	}
	
	private void INSTANCE_fullscreenAdClosedEvent ()
	{
		// Once a full-screen ad closes, input that was locked for the ad is released and the
		// banner is tried again.
		ClearVideoInputLock();
		TryShowBannerAd(false);
	}

	private void MediationController_videoAdRequestFailedEevent ()
	{
		ClearVideoInputLock();
		// A failed video request releases the input lock and resets the music, but does not retry
		// the banner.
		UISoundController.GetInstance().PlayUIMusic(false);
	}
	
	private void OnControllerBack(ref eInputEvent evt)
	{
		// Back is ignored for already-handled events, an inactive nav or blocked input. Otherwise
		// it acts like the exit button and goes to the main menu.
		if (evt.isDirty || !CanBeActiveNav() || UIManager.instance.blockInput)
        {
            return;
        }
		
		OnExit();
	}
	
	protected override void OnDisableImpl()
	{
		// Unregister controller delegates
		RRInput.Instance.UnbindNavigateEvent(OnChangeNavigation);
		RRInput.Instance.UnbindOkEvent(OnItemSelect);
		RRInput.Instance.UnbindCancelEvent(OnControllerBack);
		RRInput.Instance.UnbindDeviceBackEvent(OnControllerBack);
		
		PopUpController.onPopupOpen -= OnPopupOpen;	
		PopUpController.onPopupDone -= OnPopupDone;

		RRTwitter.OnLoginSucceededEvent   -= twitterLogin;
		RRTwitter.OnLoginFailedEvent     -= twitterLoginFailed;
		
		RRTwitter.OnRequestDidFinishEvent -= twitterPost;
		RRTwitter.OnRequestDidFailEvent   -= twitterPostFailed;
		
		RRMail.OnEmailSharedSucceededEvent -= mailComposerFinished;
		RRMail.OnEmailSharedFailedEvent    -= mailComposerFailed;
		
		RRRecorder.OnRecorderHideEvent 	   -= OnRecorderViewClosed;
		RRRecorder.OnUploadStartedEvent	   -= OnUploadStarted;

        RRGameNetwork.OnLoggedInEvent -= playerAuthenticated;

        // Remove ad handlers
        if (AreAdsAvailable())
        {
            // As the screen is disabled, any full-screen ad still open is closed and the banner is
            // shown.
            RRPlugins.GetInstance().MediationController.CloseFullScreenAd();
            RRPlugins.GetInstance().MediationController.ShowBannerAd();


            RRMediationController.INSTANCE.rewardReceivedEvent          -= HandleUserReward;
            RRMediationController.INSTANCE.videoAdRequestCancelledEvent -= MediationController_videoAdRequestCancelledEvent;
            RRMediationController.INSTANCE.videoAdRequestFailedEevent   -= MediationController_videoAdRequestFailedEevent;
            RRMediationController.INSTANCE.fullscreenAdClosedEvent      -= INSTANCE_fullscreenAdClosedEvent;

            RRMediationController.INSTANCE.getBannerTypeForScene -= INSTANCE_getBannerTypeForScene;
        }
	}

    private void playerAuthenticated()
    {
        // Reacts only when the leaderboard button set the flag. The flag is cleared first, so a
        // repeated login event opens the leaderboard once.
        if (RRPlugins.GetInstance().GameNetwork.IsAuthenticated() && showNativeDialogAfterLogin)
        {
            showNativeDialogAfterLogin = false;
            RRPlugins.GetInstance().GameNetwork.ShowLeaderboard(SkateboardGameDatabase.Instance.LevelDefinitions[currentProfile.CurrentLevelIndex].LeaderboardID);
        }
    }
	
	private eSceneAdSize INSTANCE_getBannerTypeForScene ()
	{
        // TV and iPhone-class career screens use 300x250, other large devices use 728x90, and
        // everything else falls back to 300x250.
        if (isTV)
        {
            return eSceneAdSize.ATMOB_300x250;
        }
        else if ((CONST.GAME_UI == UIType.UIIphone || CONST.GAME_UI == UIType.UIRetina) && CONST.GAME_MODE == GameMode.Career)
        {
            return eSceneAdSize.ATMOB_300x250;
        }
        else if(RREtcetera.isLargeDevice())
        {
            return eSceneAdSize.ATMOB_728x90;
        }
        else
        {
            return eSceneAdSize.ATMOB_300x250;
        }
	}
	
	protected override void OnQueueComplete()
	{
		// InitSimulation starts or skips the roll. OnPopupDone then returns controller focus to
		// the screen now that the queue is empty.
		InitSimulation();
		OnPopupDone();
	}
	
	private void MediationController_videoAdRequestCancelledEvent ()
	{		
		// Same as the failure path, plus a banner retry.
		ClearVideoInputLock();
		UISoundController.GetInstance().PlayUIMusic(false);
		TryShowBannerAd(false);
	}
	
	private void OnRecorderViewClosed()
	{
		Debug.Log ("OnRecorderViewClosed");
		// Playing no UI music keeps the result screen silent after the recorder view closes.
		UISoundController.GetInstance().PlayUIMusic(false);
	}
	
	protected override void ConfigProfile ()
	{
		GameObject txtGO = null;
		
		SpriteText txtObj = null;
		FontBumpEffect spText = null;

		txtGO = Utils.FindChildByName(profileGO, "NAME", false);
		txtObj = txtGO.GetComponent<SpriteText>();
		// Called again after the EXP roll ends and after a name change, so the name and EXP labels
		// are rewritten each time.
		txtObj.Text = string.Format( Language.Get("profile_name_text"), currentProfile.ProfileName );
		
		txtGO  = Utils.FindChildByName(profileGO, "PTS", false);
		expText = txtGO.GetComponent<SpriteText>();
		expText.Text = string.Format( Language.Get("profile_exp_text"), currentProfile.ProfileEXP.ToString("N0",Language.GetCultureForCurrentLanguage()) );
		
		txtGO = Utils.FindChildByName(profileGO, "EXP", false);
		expTextExt = txtGO.GetComponent<SpriteText>();
		// The gain label starts empty and hidden. UpdateCashGain reveals it.
		expTextExt.Text = string.Empty;
		expTextExt.SendMessage("Hide", true );
		
		// The bump effect is added only once, so repeated ConfigProfile calls do not stack
		// components on the EXP label.
		if(txtGO.GetComponent<FontBumpEffect>() == null)
		{
			spText = txtGO.AddComponent<FontBumpEffect>();
			
			spText.m_looping = true;
			spText.m_direction = FontBumpEffect.eBumpDirection.ALL;
			spText.m_bumpScale = 0.075f;
			spText.m_totalBumpTime = 0.5f;
		}
	}
	
	/// <summary>
	/// Configs the buttons
	/// </summary>
	private void ConfigButtons()
	{
		GameObject tmp = null;
		
		UIButton btn = null;
		
		// Buttons call their handlers by method name. Renaming OnContinue, OnMail, OnTwitter and
		// the others also needs these strings and the AddNavButton callback names updated.
		tmp = Utils.FindChildByName(buttonsGO, "BTN_CONTINUE", false);
		btn = tmp.GetComponent<UIButton>();
		btn.scriptWithMethodToInvoke = this;
		btn.methodToInvoke = "OnContinue";
		btn.touchScaleFactor = CONST.BACK_CONTINUE_BUTTON_SCALE;
		GameObject backBTN = tmp;
		GameObject facebookBTN = null;
		
		tmp = Utils.FindChildByName(recordGO, "BTN_MAIL", false);
		btn = tmp.GetComponent<UIButton>();
		btn.scriptWithMethodToInvoke = this;
		btn.methodToInvoke = "OnMail";
		m_emailButton = btn;
		GameObject mailBTN = tmp;
		// When mail is disabled in the plugin database, the button is hidden but still referenced
		// in the navigation graph.
		if(!PluginDatabase.Instance.MailEnabled)
		{
			mailBTN.SetActive( false );
		}

        // On the TV platforms checked here, mailBTN is also set to null, so the navigation entries
        // below receive null in its place.
        if (RREtcetera.IsAmazonFireTV() || RREtcetera.IsGoogleTV())
        {
            mailBTN = null;
            tmp.SetActive(false);
        }

		tmp = Utils.FindChildByName(recordGO, "BTN_TWITTER", false);
		btn = tmp.GetComponent<UIButton>();
		btn.scriptWithMethodToInvoke = this;
		btn.methodToInvoke = "OnTwitter";
		m_twButton = btn;
		GameObject twitterBTN = tmp;
		if(!PluginDatabase.Instance.TwitterEnabled)
		{
			twitterBTN.SetActive( false );
		}

        // Twitter is hidden on the TV platforms checked here, and twitterBTN stays in the
        // navigation graph.
        if (RREtcetera.IsGoogleTV() || RREtcetera.IsAmazonTV())
        {
            twitterBTN.SetActive(false);
        }
		
		tmp = Utils.FindChildByName(statGO, "BTN_SHARE_VIDEO", false);
		btn = tmp.GetComponent<UIButton>();
		btn.scriptWithMethodToInvoke = this;
		btn.methodToInvoke = "OnKamcord";
		
		// The share button is hidden if the profile turned video sharing off, the quality setting
		// disables recording, the recorder is unsupported, or a video was already uploaded.
		_kamcord = tmp;
		
		// Hide Kamcord Share button if necessary
		if(currentProfile.VideoSharing == ToggleValue.OFF ||
		   SkateboardQualitySettings.Instance.GetCurrentQuality().VideoRecording.GetValue() == eVideoRecordingSetting.OFF ||
		   !RRPlugins.GetInstance().Recorder.IsSupported() ||
		   hasUploadedVideo )
		{
			btn.gameObject.SetActive(false);
		}
		
		tmp = Utils.FindChildByName(buttonsGO, "BTN_BUY_PTS", false);
		buyPtsBTN = tmp.GetComponent<UIButton>();
		buyPtsBTN.scriptWithMethodToInvoke = this;
		buyPtsBTN.methodToInvoke = "OnBuyPts";
		GameObject buyPTSBTN = tmp;
		
		tmp = Utils.FindChildByName(buttonsGO, "BTN_CHAR", false);
		charBtn = tmp.GetComponent<UIButton>();
		charBtn.scriptWithMethodToInvoke = this;
		charBtn.methodToInvoke = "OnCharacter";
		GameObject charBTN = tmp;
		
		tmp = Utils.FindChildByName(buttonsGO, "BTN_BOARD", false);
		boardBtn = tmp.GetComponent<UIButton>();
		boardBtn.scriptWithMethodToInvoke = this;
		boardBtn.methodToInvoke = "OnBoard";
		GameObject boardBTN = tmp;
		
		tmp = Utils.FindChildByName(buttonsGO, "BTN_EXIT", false);
		exitBtn = tmp.GetComponent<UIButton>();
		exitBtn.scriptWithMethodToInvoke = this;
		exitBtn.methodToInvoke = "OnExit";
		GameObject exitBTN = tmp;
		
		tmp = Utils.FindChildByName(buttonsGO, "BTN_LB", false);
		lbBtn = tmp.GetComponent<UIButton>();
		lbBtn.scriptWithMethodToInvoke = this;
		lbBtn.methodToInvoke = "OnLB";
		GameObject lbBTN = tmp;
		
		// Builds the controller graph. Each entry gives a button, lists of neighbour candidates,
		// and the method name OnItemSelect sends. facebookBTN stays null throughout and is passed
		// as it is.
		AddNavButton(backBTN, new GameObject[] {buyPTSBTN}, null, new GameObject[] {mailBTN, facebookBTN, exitBTN}, null, "OnContinue", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(buyPTSBTN, null, new GameObject[] {backBTN}, new GameObject[] {mailBTN, facebookBTN, exitBTN}, null, "OnBuyPts", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(mailBTN, new GameObject[] {_kamcord}, null, new GameObject[] {facebookBTN, twitterBTN, exitBTN}, new GameObject[] {buyPTSBTN, backBTN}, "OnMail", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(facebookBTN, null, null, new GameObject[] {twitterBTN, exitBTN}, new GameObject[] {mailBTN, buyPTSBTN, backBTN}, "OnFB", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(twitterBTN, new GameObject[] {_kamcord}, null, new GameObject[] {exitBTN}, new GameObject[] {facebookBTN, mailBTN, buyPTSBTN, backBTN}, "OnTwitter", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(exitBTN, null, new GameObject[] {charBTN}, null, new GameObject[] {twitterBTN, buyPTSBTN, backBTN}, "OnExit", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(charBTN, new GameObject[] {exitBTN}, new GameObject[] {boardBTN}, null, new GameObject[] {twitterBTN, buyPTSBTN, backBTN}, "OnCharacter", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(boardBTN, new GameObject[] {charBTN}, new GameObject[] {lbBTN}, null, new GameObject[] {twitterBTN, buyPTSBTN, backBTN}, "OnBoard", NavigationAction.HighLightItem, NavigationAction.HighLightItem);		
		AddNavButton(lbBTN, new GameObject[] {boardBTN}, null, null, new GameObject[] {twitterBTN, backBTN}, "OnLB", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(_kamcord, null, new GameObject[] {mailBTN}, new GameObject[] {exitBTN}, new GameObject[] {buyPTSBTN}, "OnKamcord", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
	}
	
	private void OnKamcord()
	{
	}
	
	private void OnBuyPts()
	{
		// Clearing the valid-session flag means a later InitSimulation shows fixed totals, and
		// twitterPost grants no bonus.
		SkatingScore.VALID_SESSION = false;
		
		PlaySoundById(UISound.CLICK_SOUND);
		
		// A career profile that can show the congrats screen goes there first.
		// CongratsHandler.NEXT_SCENE tells it where to continue, here the skate shop.
		if(CONST.GAME_MODE == GameMode.Career && currentProfile.CanShownCongratsScreen)
		{
			CongratsHandler.NEXT_SCENE = CONST.SKATE_SHOP;
			StartCoroutine(LoadLevelByName(CONST.CONGRATS));
		}
		else
		{
			StartCoroutine(LoadLevelByName(CONST.SKATE_SHOP));
		}
	}

    private void ShowAd()
	{
        // Reward videos are offered only in the full version; other app types skip the offer
        // entirely.
        if (CONST.APP_TYPE == AppType.FULLVERSION)
        {
            if(RRPlugins.GetInstance().MediationController.IsImplemented() && RRPlugins.GetInstance().MediationController.IsVideoAdLoaded())
            {
                // The popup calls back by method name: OnShowVideoAd on yes, OnDontShowVideoAd on
                // no. The text embeds RewardAmount.
                PopUpController.GetInstance().ShowLargeYesNoPopup(string.Format(Language.Get("reward_popup_sessionresults_desc"), RRMediationController.INSTANCE.RewardAmount), Language.Get("reward_popup_sessionresults_title"), this, "OnShowVideoAd", "OnDontShowVideoAd");
            }
            else
            {
                OnDontShowVideoAd();
            }
        }
	}

    private void OnShowVideoAd()
    {
        // Works only with a usable mediation controller. The banner is closed before the video
        // plays, and the tap is logged as VideoAdYes.
        if (RRMediationController.IsVaild())
        {
            RRPlugins.GetInstance().MediationController.CloseBannerAd();
            RRMediationController.INSTANCE.ShowVideoAd();

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("SessionResultsPopup_Clicked", "VideoAdYes");
            RRPlugins.GetInstance().Analytics.LogEventWithParameters("RewardPopup", param);
        }
    }

    private void OnDontShowVideoAd()
    {
        if (RRMediationController.IsVaild())
        {
            // Also reached from ShowAd when no video is loaded, so that case is logged as
            // VideoAdNo too.
            RRPlugins.GetInstance().MediationController.CloseBannerAd();

            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("SessionResultsPopup_Clicked", "VideoAdNo");
            RRPlugins.GetInstance().Analytics.LogEventWithParameters("RewardPopup", param);
        }
    }

    private void OnShowInterstitialAd()
    {
        if (RRMediationController.IsVaild())
        {
            RRPlugins.GetInstance().MediationController.CloseBannerAd();

            // If the standard full-screen ad cannot show, the medium full-screen ad is tried
            // instead.
            bool didShowFullscreenAd = RRMediationController.INSTANCE.ShowFullScreenAd();

            if (!didShowFullscreenAd)
            {
                RRMediationController.INSTANCE.ShowFullScreenMediumAd();
            }
        }
    }
	
	private void OnExit()
	{
		PlaySoundById(UISound.LOCKED_SOUND);
		// Leaving mid-roll commits the career points and EXP at once through FinishCalcualtion, so
		// leaving never loses the session's rewards.
		if(m_isCalculating)
		{
			FinishCalcualtion();
			isSimulating = false;
		}
		// Clearing the session flag before the scene load means returning here will not count the
		// session again.
		SkatingScore.VALID_SESSION = false;
		
		PlaySoundById(UISound.CONTINUE_SOUND);
		
		if(CONST.GAME_MODE == GameMode.Career && currentProfile.CanShownCongratsScreen)
		{
			CongratsHandler.NEXT_SCENE = CONST.MAIN_MENU;
			StartCoroutine(LoadLevelByName(CONST.CONGRATS));
		}
		else
		{
			StartCoroutine(LoadLevelByName(CONST.MAIN_MENU));
		}
	}
	
	private void OnCharacter()
	{
		PlaySoundById(UISound.LOCKED_SOUND);
		if(m_isCalculating)
		{
			FinishCalcualtion();
			isSimulating = false;
		}
		SkatingScore.VALID_SESSION = false;
		
		PlaySoundById(UISound.CONTINUE_SOUND);
		
		if(CONST.GAME_MODE == GameMode.Career && currentProfile.CanShownCongratsScreen)
		{
			CongratsHandler.NEXT_SCENE = CONST.CHARA_MOD;
			StartCoroutine(LoadLevelByName(CONST.CONGRATS));
		}
		else
		{
            // On iPad with ads, leaving for character customisation sets the two ad flags.
            if (AreAdsAvailable() && (CONST.GAME_UI == UIType.UIIpad || CONST.GAME_UI == UIType.UIIpadRetina))
            {
                m_adForceClose = true;
				m_adSkipLB = true;
            }
			
			StartCoroutine(LoadLevelByName(CONST.CHARA_MOD));
		}
	}
	
	private void OnBoard()
	{
		PlaySoundById(UISound.LOCKED_SOUND);
		if(m_isCalculating)
		{
			FinishCalcualtion();
			isSimulating = false;
		}
		SkatingScore.VALID_SESSION = false;
		
		// Same congrats detour as the other exits, with the board screen as the next scene.
		if(CONST.GAME_MODE == GameMode.Career && currentProfile.CanShownCongratsScreen)
		{
			CongratsHandler.NEXT_SCENE = CONST.BOARD_MOD;
			StartCoroutine(LoadLevelByName(CONST.CONGRATS));
		}
		else
		{
			StartCoroutine(LoadLevelByName(CONST.BOARD_MOD));
		}
	}
	
	private void OnLB()
	{
		// Opens the level leaderboard directly if the player is signed in. Otherwise it sets the
		// flag so playerAuthenticated opens it after login.
		if(RRPlugins.GetInstance().GameNetwork.IsAuthenticated())
		{
			RRPlugins.GetInstance().GameNetwork.ShowLeaderboard(SkateboardGameDatabase.Instance.LevelDefinitions [currentProfile.CurrentLevelIndex].LeaderboardID);
		}
		else
		{
            showNativeDialogAfterLogin = true;
            // iPhone shows an alert asking the player to enable the game network. Other platforms
            // start a login in the common-user state.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                RRPlugins.GetInstance().Alert.showAlertWithTitleMessageAndButton(Language.Get(EN_LANG.TEXT_ENABLE_GC), Language.Get(EN_LANG.TEXT_ENABLE_GC_BODY), Language.Get(EN_LANG.POPUP_BTN_OK));
            }
            else
            {
                RRGameNetwork.GameNetworkLoginState = RRGameNetwork.eGameNetworkLoginState.GAMENETWORK_LOGIN_STATE_COMMON_USER;
                RRPlugins.GetInstance().GameNetwork.Login();
            }
		}
	}
	
    private void OnContinue()
	{
		// Continue also finishes a running roll first, so skipping the animation still commits
		// points and EXP.
		if(m_isCalculating)
		{
			FinishCalcualtion();
			isSimulating = false;
		}

		PlaySoundById(UISound.CONTINUE_SOUND);
		
		if(CONST.GAME_MODE == GameMode.Career)
		{
			if(currentProfile.CanShownCongratsScreen)
			{
				CongratsHandler.NEXT_SCENE = CONST.LEVEL_SELECTION;
				StartCoroutine(LoadLevelByName(CONST.CONGRATS));
			}
			else
			{
				StartCoroutine(LoadLevelByName(CONST.LEVEL_SELECTION));
			}
		}
		else if(CONST.GAME_MODE == GameMode.MultiPlayer)
		{
			StartCoroutine(LoadLevelByName(CONST.MULTI_PLAYER));
		}
		else
		{
			// Free skate clears the total score before returning to level selection. Career and
			// multiplayer keep it.
			SkatingScore.TOTAL_SCORE.Data = 0;
			StartCoroutine(LoadLevelByName(CONST.LEVEL_SELECTION));
		}
	}
    
    // for social media buttons
    private void OnMail()
    {
		PlaySoundById(UISound.CLICK_SOUND);

        // Without connectivity, a warning popup is shown and neither analytics nor the mail
        // composer runs.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // show no internet warning
            PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get(EN_LANG.POPUP_INAPP_ERROR_TEXT), (Language.Get(EN_LANG.POPUP_WARNING_TITLE)));
            return;
        }

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("Share_Clicked", "Share_Email_Clicked");
        RRPlugins.GetInstance().Analytics.LogEventWithParameters("SocialMediaClicked", param);

		SendEmail();
    }
	
	
	private void SendEmail()
	{
        // Multiplayer uses the match-result text. Other modes use the score-based message.
        if(CONST.GAME_MODE == GameMode.MultiPlayer)
		{
			RRPlugins.GetInstance().Mail.SharePost(CONST.APP_NAME, GetSocialMMMSG());
		}
		else
		{
            RRPlugins.GetInstance().Mail.SharePost(CONST.APP_NAME, GetSocialRegularMSG());
		}
	}
	
	private void OnTwitter()
	{
		PlaySoundById(UISound.CLICK_SOUND);

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // show no internet warning
            PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get(EN_LANG.POPUP_INAPP_ERROR_TEXT), (Language.Get(EN_LANG.POPUP_WARNING_TITLE)));
            return;
        }

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("Share_Clicked", "Share_Twitter_Clicked");
        RRPlugins.GetInstance().Analytics.LogEventWithParameters("SocialMediaClicked", param);

		// A signed-out player is sent to login. twitterLogin then posts on success, so no second
		// tap is needed.
		if(RRPlugins.GetInstance().Twitter.IsLoggedIn())
		{
			PostTWMessage();
		}
		else
		{
			RRPlugins.GetInstance().Twitter.Login();
		}
	}
	
	/// <summary>
	/// Only logs the share tap and plays the click sound.
	/// </summary>
	private void OnShareReplay()
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("Share_Clicked", "Share_Kamcord_Clicked");
		RRPlugins.GetInstance().Analytics.LogEventWithParameters("SocialMediaClicked", param);
		PlaySoundById(UISound.CLICK_SOUND);
	}
    
    private void PostTWMessage()
    {
		if(CONST.GAME_MODE == GameMode.MultiPlayer)
		{
			RRPlugins.GetInstance().Twitter.PostStatusUpdate(GetSocialMMMSG());
		}
		else
		{
			RRPlugins.GetInstance().Twitter.PostStatusUpdate(GetSocialTwitterMSG());
		}
    }
	
	private void ConfigMMResult()
	{
		// Every child of the multiplayer panel starts hidden. The result text is shown again only
		// in multiplayer mode.
		mmResultGO.BroadcastMessage("Hide", true, SendMessageOptions.DontRequireReceiver);
		SpriteText spText = Utils.FindChildByName(mmResultGO, "RESULT_TEXT", false).GetComponent<SpriteText>();
		
		// A local disconnect counts as a loss and a remote one as a win. A timeout compares
		// scores. None leaves MM_GAME_RESULT as it was.
		switch(SkatingScore.MULTIPLAYER_DISCONNECT_TYPE)
		{
			case SkatingScore.eMultiplayerQuitType.LocalDisconnected:
				MultiplayerController.MM_GAME_RESULT = MMResult.LOST;
			break;
			case SkatingScore.eMultiplayerQuitType.RemoteDisconnected:
				MultiplayerController.MM_GAME_RESULT = MMResult.WON;
			break;
			case SkatingScore.eMultiplayerQuitType.Timeout:
				// Example: 12,000 points against an opponent's 9,500 gives WON; equal scores give
				// DRAW.
				if(SkatingScore.TOTAL_SCORE.Data > MultiplayerController.opponentScore)
				{
					MultiplayerController.MM_GAME_RESULT = MMResult.WON;
				}
				else if(SkatingScore.TOTAL_SCORE.Data < MultiplayerController.opponentScore)
				{
					MultiplayerController.MM_GAME_RESULT = MMResult.LOST;
				}
				else
				{
					MultiplayerController.MM_GAME_RESULT = MMResult.DRAW;
				}
			break;
		}
		
		if (CONST.GAME_MODE == GameMode.MultiPlayer)
		{
			// DRAW shares its label with default, so any other result value also shows the draw
			// text.
			switch(MultiplayerController.MM_GAME_RESULT)
			{
				case MMResult.WON:
					spText.Text = Language.Get("result_you_win_text");
				break;
				case MMResult.LOST:
					spText.Text = Language.Get("result_you_lost_text");
				break;
				case MMResult.DRAW:
					default :
						spText.Text = Language.Get("result_you_draw_text");
				break;
			}
			// Reveals the result text after the broadcast Hide above.
			spText.SendMessage("Hide", false);
		}
	}
	
	private void ConfigStat()
	{
		GameObject txtGO = null;
		
		txtGO = Utils.FindChildByName(statGO, "TEXT_BEST_COMBO", false);
		bestComboText = txtGO.GetComponent<SpriteText>();
		// Uses culture-aware "N0" grouping, so 12345 becomes "12,345" in English locales.
		bestComboText.Text = SkatingScore.BEST_COMBO.Data.ToString("N0", Language.GetCultureForCurrentLanguage());
		
		txtGO = Utils.FindChildByName(statGO, "TEXT_LONG_GRAB", false);
		longGrabText = txtGO.GetComponent<SpriteText>();
		// The longest grab is an int shown as is. TimeSuffix picks its unit label.
		longGrabText.Text = SkatingScore.LONGEST_GRAB.ToString();
		
		txtGO = Utils.FindChildByName(statGO, "TEXT_LONG_GRAB_EXT", false);
		longGrabTextExt = txtGO.GetComponent<SpriteText>();
		longGrabTextExt.Text = TimeSuffix(SkatingScore.LONGEST_GRAB);
		
		txtGO = Utils.FindChildByName(statGO, "TEXT_LONG_GRIND", false);
		longGrindText = txtGO.GetComponent<SpriteText>();
		// Imperial rounds the scaled length to one place. The other branch divides the same scaled
		// value by 3.2808f and rounds to two places. Example: a scaled value of 32.808 gives 32.8
		// imperial or 10.0 otherwise.
		float LGValue = (currentProfile.UnitType == UnitType.IMPERIAL) ? 
						(float)Math.Round(SkatingScore.LONGEST_GRIND * CONST.WORLD_TO_SCORE_SCALE, 1) : 
						(float)Math.Round(SkatingScore.LONGEST_GRIND * CONST.WORLD_TO_SCORE_SCALE/3.2808f, 2);
		longGrindText.Text = LGValue.ToString("f1", Language.GetCultureForCurrentLanguage());
		
		txtGO = Utils.FindChildByName(statGO, "TEXT_LONG_GRIND_EXT", false);
		longGrindTextExt = txtGO.GetComponent<SpriteText>();
		longGrindTextExt.Text = LengthSuffix(LGValue);
		
		txtGO = Utils.FindChildByName(statGO, "TEXT_LONG_MANUAL", false);
		longManualText = txtGO.GetComponent<SpriteText>();
		float LMValue = (currentProfile.UnitType == UnitType.IMPERIAL) ? 
						(float)Math.Round(SkatingScore.LONGEST_MANU * CONST.WORLD_TO_SCORE_SCALE, 1) : 
						(float)Math.Round(SkatingScore.LONGEST_MANU * CONST.WORLD_TO_SCORE_SCALE/3.2808f, 2);
		longManualText.Text = LMValue.ToString("f1", Language.GetCultureForCurrentLanguage());
		
		txtGO = Utils.FindChildByName(statGO, "TEXT_LONG_MANUAL_EXT", false);
		longManualTextExt = txtGO.GetComponent<SpriteText>();
		longManualTextExt.Text = LengthSuffix(LMValue);
		
		txtGO = Utils.FindChildByName(statGO, "TEXT_LONG_SLIDE", false);
		numSlideText = txtGO.GetComponent<SpriteText>();
		float LSValue = (currentProfile.UnitType == UnitType.IMPERIAL) ? 
						(float)Math.Round(SkatingScore.LONGEST_SLIDE * CONST.WORLD_TO_SCORE_SCALE, 1) : 
						(float)Math.Round(SkatingScore.LONGEST_SLIDE * CONST.WORLD_TO_SCORE_SCALE/3.2808f, 2);
		numSlideText.Text = LSValue.ToString("f1", Language.GetCultureForCurrentLanguage());
		
		txtGO = Utils.FindChildByName(statGO, "TEXT_LONG_SLIDE_EXT", false);
		numSlideTextExt = txtGO.GetComponent<SpriteText>();
		numSlideTextExt.Text = LengthSuffix(LSValue);		
		
		txtGO = Utils.FindChildByName(statGO, "TEXT_NUM_TRICKS", false);
		numTrickText = txtGO.GetComponent<SpriteText>();
		// The trick total is bailed plus landed, so it always equals the sum of the two lines
		// below it.
		numTrickText.Text = (SkatingScore.TRICK_BAILED + SkatingScore.TRICK_LANDED).ToString();
		
		txtGO = Utils.FindChildByName(statGO, "TEXT_TRICKS_BAILED", false);
		trickBailedText = txtGO.GetComponent<SpriteText>();
		trickBailedText.Text = SkatingScore.TRICK_BAILED.ToString();
		
		txtGO = Utils.FindChildByName(statGO, "TEXT_TRICKS_LANDED", false);
		trickLandedText = txtGO.GetComponent<SpriteText>();
		trickLandedText.Text = SkatingScore.TRICK_LANDED.ToString();
		
		// Both groups must exist under STAT, because transform.Find returns null for a missing
		// child.
		GameObject statTXTS = statGO.transform.Find("STAT_TEXT_GROUP").gameObject;
		GameObject mmTXTS = statGO.transform.Find("MM_TEXT_GROUP").gameObject;
		
		if (CONST.GAME_MODE == GameMode.MultiPlayer)
		{
			// Multiplayer moves the stat group down to make room for the opponent lines.
			statTXTS.transform.localPosition = new Vector3(0, -0.7f, 0);
			
			SpriteText spText = (statGO.transform.Find("MM_TEXT_GROUP/TEXT_OPPONENT_NAME_LABEL")).GetComponent<SpriteText>();
			spText.Text = opponentName;
			
			// Falls back to a localized generic opponent label when no name was captured.
			if (string.IsNullOrEmpty(opponentName))
			{
				spText.Text = Language.Get("ingame_opponent");
			}
			
			Debug.Log ("opponentName: " + opponentName + " spText.Text: " + spText.Text);
			
			spText = (statGO.transform.Find("MM_TEXT_GROUP/TEXT_OPPONENT_NAME")).GetComponent<SpriteText>();
			// The opponent score uses the same "N0" grouping as the player's totals.
			spText.Text = string.Format( Language.Get("pts_text_generic"), MultiplayerController.opponentScore.ToString("N0", Language.GetCultureForCurrentLanguage()) );
		}
		else
		{
			mmTXTS.SetActive(false);
		}
	}
    
    private string LengthSuffix(float length)
    {
        // Only a value exactly equal to 1 takes the singular unit. Any other rounded value,
        // including 0, takes the plural.
        if(length == 1)
        {
            return (currentProfile.UnitType == UnitType.IMPERIAL) ? Language.Get("result_foot_text") : Language.Get("result_meter_text");
        }
        else
        {        
            return (currentProfile.UnitType == UnitType.IMPERIAL) ? Language.Get("result_feet_text") : Language.Get("result_meters_text");
        }
    }
    
    private string TimeSuffix(int timeLength)
    {
        // Zero and one both take the singular "second" label; 2 and above take the plural.
        if(timeLength <= 1)
        {
            return Language.Get("result_second_text");
        }
        else
        {        
            return Language.Get("result_seconds_text");
        }
    }
	
	private void ConfigRecord()
	{
		GameObject txtGO = null;
		
		GameObject careerLabel;
		
		// Exactly one of the two EXP roots stays visible. careerLabel points at that root, so
		// TEXT_GAIN is read from whichever is shown.
		if(SkatePartyLetterManager.IsAvailableForGameMode())
		{
			Utils.FindChildByName(recordGO, "EXP_GAIN_ROOT", false).SetActive(false);
			GameObject partyLabel = Utils.FindChildByName(recordGO, "EXP_GAIN_ROOT_PARTY", false);
			
			var speedLetterLabel = partyLabel.transform.FindChild("TEXT_PARTY_LABEL").GetComponent<SpriteText>();
			
			// Shows collected letters out of a fixed five, matching the clamp in
			// CheckPartyLetterEXP.
			speedLetterLabel.Text = string.Format( Language.Get("result_party_letters_text"), SkatingScore.PARTY_LETTER_COUNT, 5 );

			var spText = partyLabel.transform.FindChild("TEXT_PARTY").GetComponent<SpriteText>();
			spText.Text = currentProfile.GetEXPAmount(partyLetterEXP).ToString("N0", Language.GetCultureForCurrentLanguage());

			careerLabel = partyLabel;
		}
		else
		{
			Utils.FindChildByName(recordGO, "EXP_GAIN_ROOT_PARTY", false).SetActive(false);
			careerLabel = Utils.FindChildByName(recordGO, "EXP_GAIN_ROOT", false);
		}

		txtGO = Utils.FindChildByName(recordGO, "TEXT_CAREER_TOTAL", false);
		careerText = txtGO.GetComponent<SpriteText>();
		// Shows the career total before this session. Update later rolls it up and
		// FinishCalcualtion writes the final value.
		careerText.Text = currentProfile.CareerPTS.ToString();
		
		txtGO = Utils.FindChildByName(careerLabel, "TEXT_GAIN", false);
		gainText = txtGO.GetComponent<SpriteText>();
		// Session EXP is passed through the profile's GetEXPAmount before display, so the shown
		// gain can differ from the raw EXP_GAIN.
		gainText.Text = "+" + currentProfile.GetEXPAmount(SkatingScore.EXP_GAIN.Data).ToString("N0", Language.GetCultureForCurrentLanguage());
		
		txtGO = Utils.FindChildByName(recordGO, "TEXT_TOTAL_SCORE", false);
		totalText = txtGO.GetComponent<SpriteText>();
		totalText.Text = SkatingScore.TOTAL_SCORE.Data.ToString("N0", Language.GetCultureForCurrentLanguage());		
	}
	
	private void CheckPartyLetterEXP()
	{
		// Clamped to 0..5 so that the count-1 index below stays within a five-entry table.
		SkatingScore.PARTY_LETTER_COUNT = Mathf.Clamp(SkatingScore.PARTY_LETTER_COUNT, 0, 5);
		
		// A wrong table length is only logged. Execution continues and the lookup below can still
		// index past a shorter table.
		if(SkateboardGameplayDatabase.Instance.PartyLetterPointsCareer.Length != 5)
		{
			Debug.LogError("Invalid amount of PartyLetterPointsCareer!");
		}
		
		if(SkateboardGameplayDatabase.Instance.PartyLetterPointsFreeskate.Length != 5)
		{
			Debug.LogError("Invalid amount of PartyLetterPointsFreeskate!");
		}

		if(SkatingScore.PARTY_LETTER_COUNT > 0)
		{
			if(CONST.GAME_MODE == GameMode.Career)
		    {
		        // Example: three letters in career read PartyLetterPointsCareer[2]. Multiplayer
		        // matches neither branch and adds nothing.
		        partyLetterEXP += SkateboardGameplayDatabase.Instance.PartyLetterPointsCareer[SkatingScore.PARTY_LETTER_COUNT-1];
			}
			else if(CONST.GAME_MODE == GameMode.FreeSkate)
			{
				partyLetterEXP += SkateboardGameplayDatabase.Instance.PartyLetterPointsFreeskate[SkatingScore.PARTY_LETTER_COUNT-1];
			}
		}
	}
	
	/// <summary>
	/// Roll state for the career total. m_isCalculating is true while Update is stepping
	/// m_currentValue toward the new total.
	/// </summary>
	private bool m_isCalculating 		= false;
	private bool m_didOffset			= false;

	private float m_increment			= 0.0f;
	private float m_timeLeft 			= 0.0f;
	private float m_currentValue 		= 0.0f;
	/// <summary>
	/// Cleared whenever the roll finishes or is skipped.
	/// </summary>
	private bool isSimulating			= true;
	
	/// <summary>
	/// Roll state for the EXP gain label, driven by HideCashGain and Update.
	/// </summary>
	private float amountToRoll			= 0.0f;
	private float incrementEXP			= 0.0f;
	private float currentEXP			= 0.0f;
	private bool isCalculatingEXP		= false;
	
	/// <summary>
	/// Navigation item saved when a popup opens so OnPopupDone can restore focus to it.
	/// </summary>
	private UIButtonNavigation m_lastNav = null;
	private string opponentName 		 = string.Empty;
	
	private void InitSimulation()
	{
		// Sessions that are not valid skip the roll and the leaderboard reports. They show the raw
		// EXP_GAIN, with "+" only when it is positive, and the current career total.
		if(!SkatingScore.VALID_SESSION)
		{
			isSimulating = false;
			gainText.SendMessage("Hide", false);
			if(SkatingScore.EXP_GAIN.Data > 0)
			{
				gainText.Text = "+"+SkatingScore.EXP_GAIN.Data.ToString("N0",Language.GetCultureForCurrentLanguage());	
			}
			else
			{
				gainText.Text = SkatingScore.EXP_GAIN.Data.ToString("N0",Language.GetCultureForCurrentLanguage());		
			}
			careerText.Text = currentProfile.CareerPTS.ToString("N0",Language.GetCultureForCurrentLanguage());
		}
		else
		{
			StartSimulation();
		}
	}
	
	private void OnInvalidNameClose()
	{
		// Reopens name entry after the invalid-name warning, so the player loops until the name is
		// valid or the entry is cancelled.
		PopUpController.GetInstance().TakeUserName(string.Empty, this, "OnKeyboardDone", "OnKeyboardCancel");
	}
	
	/// <summary>
	/// The EXP amount currently being shown and rolled. UpdateCashGain and FinishCalcualtion set
	/// it, and Update resets it to 0 when the roll ends.
	/// </summary>
	private SecuredInt m_cashGainAmount = new SecuredInt();
	
	private void OnAutoSubmitYes()
	{
		// Career profiles without a valid name are asked for one before the simulation starts.
		// Other cases start right away.
		SkateboardPlayerProfileManager.Instance.GetCurrentProfile().AutoSubmit = ToggleValue.ON;
		
		if(CONST.GAME_MODE == GameMode.Career && !Utils.IsValidPlayerName(currentProfile.ProfileName))
		{
			TakeInput(currentProfile.ProfileName);
		}
		else
		{
			StartSimulation ();
		}
	}
	
	private void OnSessionInfoDone()
	{
		CheckDailyReward();
		// The daily reward check runs before the profile is saved under a fresh Guid.
		SkateboardPlayerProfileManager.Instance.GetCurrentProfile().Save(Guid.NewGuid(), true);
	}
	
	private void TakeInput(string nameStr)
	{
		// Name entry always opens with an empty field and the same callbacks as
		// OnInvalidNameClose.
		PopUpController.GetInstance().TakeUserName(string.Empty, this, "OnKeyboardDone", "OnKeyboardCancel");
	}
	
	private void OnKeyboardDone(string str)
	{
		SkateboardPlayerProfile profile = SkateboardPlayerProfileManager.Instance.GetCurrentProfile();
		
		// The name is validated and upper-cased before the check. Only a passing name is stored,
		// then shown by ConfigProfile before the roll starts.
		str = Utils.ValidateName(str).ToUpper();
		if(Utils.IsValidPlayerName(str))
		{

			profile.ProfileName = str;
			ConfigProfile();
			StartSimulation();
		}
		else
		{
			PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get(EN_LANG.POPUP_NOT_VALID_TEXT), (Language.Get(EN_LANG.WARNING_TEXT)), this, "OnInvalidNameClose");
		}
	}
	
	private void OnKeyboardCancel()
	{
		// Cancelling marks the score as submitted and still runs the simulation, so rewards are
		// never blocked by the name prompt.
		SkatingScore.HAS_SUBMITTED = true;
		
		StartSimulation();
	}
	
	private void StartSimulation()
	{
		Debug.Log("StartSimulation");
		
		// Sets up the roll that Update advances, then writes the local leaderboards.
		RollCareerTotal();
		SaveLocalCareerLeaderboards();

		 // Level and combo scores are uploaded only in career mode for a signed-in player. An
		 // empty level leaderboard ID skips the level upload and logs an error.
		 if(CONST.GAME_MODE == GameMode.Career && RRPlugins.GetInstance().GameNetwork.IsAuthenticated())
		 {
			if(CurrentLevelDefinition.LeaderboardID != string.Empty)
			{
				// Upload New Score
                RRPlugins.GetInstance().GameNetwork.ReportLeaderboardScore(SkatingScore.TOTAL_SCORE.Data, CurrentLevelDefinition.LeaderboardID);
			}
			else
			{
				Debug.LogError("Invalid leaderboard ID!");
			}

			// Upload New Combo
            RRPlugins.GetInstance().GameNetwork.ReportLeaderboardScore(SkatingScore.BEST_COMBO.Data, SkateboardGameplayDatabase.Instance.KeysDefinitions.GetBestComboLeaderboardID());
		}
		
		// Upload Career Total
		if(RRPlugins.GetInstance().GameNetwork.IsAuthenticated())
		{
            // The career total is uploaded in every mode whenever the player is signed in.
            RRPlugins.GetInstance().GameNetwork.ReportLeaderboardScore(SkatingScore.CAREER_TOTAL.Data, SkateboardGameplayDatabase.Instance.KeysDefinitions.GetCareerLeaderboardID());
		}
		
		// The reward-video offer comes after the uploads, at the end of the simulation start.
		ShowAd();
    }
    
    private void RollCareerTotal()
    {
		m_timeLeft = 0.0f;
		m_isCalculating = true;
		m_currentValue = currentProfile.CareerPTS;
		// The step per frame assumes 60 frames a second over SESSION_TIME_ROLLING_TIME. Example:
		// career 1,000, session 2,000, time 2 gives 3,000 / 120 = 25 per frame from 1,000,
		// reaching 3,000 after 80 frames.
		m_increment = (currentProfile.CareerPTS + SkatingScore.TOTAL_SCORE.Data) / (CONST.SESSION_TIME_ROLLING_TIME * 60f);
    }
	
	private void SaveLocalCareerLeaderboards()
	{
		// Local score, combo and career records are written only in career mode, with the
		// localized character name.
		if(CONST.GAME_MODE == GameMode.Career)
		{
			SkateboardLocalLeaderboard.SaveLocalScore( currentProfile.ProfileName, CurrentLevelDefinition.LeaderboardUploadID, SkatingScore.TOTAL_SCORE.Data, Language.Get(CurrentCharacterDefinition.LeaderboardLocalizationKey));
			SkateboardLocalLeaderboard.SaveLocalCombo( currentProfile.ProfileName, SkatingScore.BEST_COMBO.Data, Language.Get(CurrentCharacterDefinition.LeaderboardLocalizationKey));
			SkateboardLocalLeaderboard.SaveLocalCareerScore( currentProfile.ProfileName, SkatingScore.CAREER_TOTAL.Data);
		}
	}
	
	public override void Update ()
	{
		if(isCalculatingEXP)
		{
			// The gain is spread over about 90 frames. Example: a 900 EXP gain moves 10 per frame
			// until amountToRoll reaches 0.
			incrementEXP = m_cashGainAmount.Data / 90.0f;
			amountToRoll -= incrementEXP;
			currentEXP   += incrementEXP;
			expTextExt.Text = "+"+string.Format( Language.Get("profile_exp_text"), m_cashGainAmount.Data.ToString("N0",Language.GetCultureForCurrentLanguage()) );
			// ProfileEXP already includes the gain when this runs, so subtracting it and adding
			// currentEXP counts the label up from the old total.
			expText.Text =  string.Format( Language.Get("profile_exp_text"), (currentProfile.ProfileEXP - m_cashGainAmount.Data + currentEXP).ToString("N0", Language.GetCultureForCurrentLanguage() ));
			PlaySoundById(UISound.EXP_TRICKLE);
			// When the roll ends, all EXP roll state is zeroed, the gain label is hidden, and
			// ConfigProfile rewrites the final EXP.
			if(amountToRoll <= 0.0f)
			{
				amountToRoll = 0.0f;
				currentEXP = 0.0f;
				incrementEXP = 0.0f;
				m_cashGainAmount.Data = 0;
				isCalculatingEXP = false;
				expTextExt.SendMessage("Hide", true );
				ConfigProfile();
			}
		}
		
		// Decide button visibility for non-career sessions
		if(CONST.GAME_MODE != GameMode.Career)
		{
			if(!m_didOffset)
			{
				// Waits until boardBtn reports a non-zero centre, which shows its layout is ready,
				// and then applies the shift only once.
				if(boardBtn != null && boardBtn.GetCenterPoint() != Vector3.zero)
				{
					m_didOffset = true;
					// Hide leaderboard button and shift the remaining controls
					lbBtn.gameObject.SetActive(false);
					// The gap between the board and character centres, scaled by the prefab, moves
					// the three remaining buttons right into the leaderboard button's space.
					float diffX = Mathf.Abs(boardBtn.GetCenterPoint().x-charBtn.GetCenterPoint().x);
					charBtn.transform.position += new Vector3(diffX * prefabGO.transform.localScale.x, 0, 0);
					boardBtn.transform.position += new Vector3(diffX * prefabGO.transform.localScale.x, 0, 0);
					exitBtn.transform.position += new Vector3(diffX * prefabGO.transform.localScale.x, 0, 0);
				}
			}
		}
		if(m_isCalculating)
		{
			// Stops when the elapsed time reaches SESSION_TIME_ROLLING_TIME or the value reaches
			// the new total, whichever comes first. FinishCalcualtion then writes the exact
			// figure.
			if(m_timeLeft >= CONST.SESSION_TIME_ROLLING_TIME || m_currentValue >= currentProfile.CareerPTS + SkatingScore.TOTAL_SCORE.Data)
			{
				m_isCalculating = false;
				FinishCalcualtion();
			}
			else
			{
				m_currentValue += m_increment;
				careerText.Text = ((int)m_currentValue).ToString("N0",Language.GetCultureForCurrentLanguage());
			}
			// The timer advances by real frame time, while the value advances by a fixed step per
			// frame.
			m_timeLeft += Time.deltaTime;
		}
	}
	
	private void FinishCalcualtion()
	{
		// Total EXP is the session gain plus objective, achievement, party-letter and daily-reward
		// EXP, passed once through GetEXPAmount.
		m_cashGainAmount.Data = SkatingScore.EXP_GAIN.Data + objectiveEXP + achievementEXP + partyLetterEXP + bonusDailyRewardEXP;
		m_cashGainAmount.Data = currentProfile.GetEXPAmount(m_cashGainAmount.Data);
		
		GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "EXP", objectiveEXP, "PROGRESS", "OBJECTIVE");
		GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "EXP", achievementEXP, "PROGRESS", "ACHIEVEMENT");
		GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "EXP", bonusDailyRewardEXP, "BONUS", "DAILYREWARD");
		
		// Only a positive gain starts the label animation. The profile fields below are updated
		// either way.
		if(m_cashGainAmount.Data > 0)
		{
			UpdateCashGain(m_cashGainAmount.Data);
		}

		// Career points are capped at MAX_CAREER_POINTS after the session total is added.
		currentProfile.CareerPTS += SkatingScore.TOTAL_SCORE.Data;
		if(currentProfile.CareerPTS > CONST.MAX_CAREER_POINTS )
		{
			currentProfile.CareerPTS = CONST.MAX_CAREER_POINTS;
		}
		
		currentProfile.ProfileEXP += m_cashGainAmount.Data;
		currentProfile.ProfileTotalEXP += m_cashGainAmount.Data;
		
		careerText.Text = currentProfile.CareerPTS.ToString("N0",Language.GetCultureForCurrentLanguage());
		
		this.CancelInvoke("RollCareerTotal");
		isSimulating = false;
	}

	private void UpdateCashGain(long amount)
	{
		if(amount > 0)
		{
			// The long amount is cast to int before it is stored.
			m_cashGainAmount.Data = (int)amount;
			expTextExt.Hide(false);
			expTextExt.Text = "+"+string.Format( Language.Get("profile_exp_text"), m_cashGainAmount.Data.ToString("N0",Language.GetCultureForCurrentLanguage()) );
			
			// A new gain cancels any pending HideCashGain, so the label stays visible for three
			// seconds after the latest gain.
			this.CancelInvoke("HideCashGain");
			
			this.Invoke("HideCashGain", 3.0f);
		}
	}
	private void HideCashGain()
	{
		// Despite its name, this starts the EXP count-down in Update rather than hiding the label
		// immediately.
		isCalculatingEXP = true;
		amountToRoll = m_cashGainAmount.Data;
	}
    
    /// <summary>
    /// Get social media message
    /// </summary>
    private string GetSocialRegularMSG()
    {
        // Fills the regular share text with the profile name, the grouped score and the level's
        // localized social key.
        return string.Format(Language.Get("result_regular_message_share"), currentProfile.ProfileName, SkatingScore.TOTAL_SCORE.Data.ToString("N0", Language.GetCultureForCurrentLanguage()), Language.Get(CurrentLevelDefinition.SocialMediaLocalizationKey));
    }
    
    private string GetSocialTwitterMSG()
    {
        return string.Format(Language.Get("result_tw_message_share"), currentProfile.ProfileName, SkatingScore.TOTAL_SCORE.Data.ToString("N0", Language.GetCultureForCurrentLanguage()), Language.Get(CurrentLevelDefinition.SocialMediaLocalizationKey));
    }
    
    private string GetSocialMMMSG()
    {
        string playerName = currentProfile.ProfileName;
        string levelName  = Language.Get(CurrentLevelDefinition.LevelTitleLocalizationKey);

        // Win and loss share one template with a localized verb. Draw and any other result use a
        // separate template with CONST.AppStoreURL.
        switch(MultiplayerController.MM_GAME_RESULT)
        {
            case MMResult.WON:
                return string.Format(Language.Get("result_mm_message_share"), playerName, Language.Get("mm_text_won"), opponentName, Language.Get(CurrentLevelDefinition.SocialMediaLocalizationKey));

            case MMResult.LOST:
                return string.Format(Language.Get("result_mm_message_share"), playerName, Language.Get("mm_text_lost"), opponentName, Language.Get(CurrentLevelDefinition.SocialMediaLocalizationKey));

            default:
                return string.Format(Language.Get("social_share_mm_draw"), playerName, opponentName, CONST.AppStoreURL);
        }
    }
	
	// Configure Twitter Connect Handler
	private void twitterLogin (string username)
	{
		Debug.Log ("Successfully logged in to Twitter");
		// Posts as soon as login succeeds, completing the signed-out path from OnTwitter.
		PostTWMessage();
	}
	
	private void twitterLoginFailed (string error)
	{
	 	Debug.Log ("Twitter login failed: " + error);
	}
	
	private void twitterPost (object result)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("Share_Submitted", "Share_Twitter_Sent");
        RRPlugins.GetInstance().Analytics.LogEventWithParameters("SocialMediaSubmitted", param);

		Debug.Log ("Successfully posted to Twitter");

        int rewardTW = GAME_SETTINGS.TW_REWARD_AMOUNT;
        rewardTW = currentProfile.GetEXPAmount(rewardTW);
		
		// The bonus is paid at most once per screen, only for a valid session, and only if the
		// profile never received it before.
		if(!m_userSharedTwitter && SkatingScore.VALID_SESSION && !currentProfile.HasGivenTwitterBonus)
		{
			m_userSharedTwitter = true;
			
			Debug.Log("reward: " + rewardTW);
            // The label is triggered before the profile is credited. The roll starts three seconds
            // later, so the credited total is already in place.
            UpdateCashGain(rewardTW);
            currentProfile.ProfileTotalEXP += rewardTW;
	        currentProfile.ProfileEXP += rewardTW;

			currentProfile.HasGivenTwitterBonus = true;
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "EXP", rewardTW, "REWARD", "TWITTER");
			PopUpController.GetInstance().ShowLargeInfoPopup(string.Format(Language.Get("record_share_reward_earn"), rewardTW), Language.Get("text_reward"));
		}
		else
		{
			// Posts that earn no bonus still get a success popup.
			PopUpController.GetInstance().ShowSmallInfoPopup( Language.Get( EN_LANG.TW_POST_DONE ), Language.Get( EN_LANG.SUCCESSFUL_TEXT ), this, null );
		}
	}
	
	private void twitterPostFailed (string error)
	{
		Debug.Log ("Twitter post failed: " + error);
		
		// A failed post shows a failure popup and logs the error event.
		PopUpController.GetInstance().ShowSmallInfoPopup(Language.Get( EN_LANG.TW_POST_FAILED ), Language.Get( EN_LANG.FAILED_TEXT ), this, null );
		
		Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("Share_Errors", "Share_Twitter_Errors");
        RRPlugins.GetInstance().Analytics.LogEventWithParameters("SocialMediaError", param);
	}
	
	private void mailComposerFinished ()
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("Share_Submitted", "Share_Email_Sent");
        RRPlugins.GetInstance().Analytics.LogEventWithParameters("SocialMediaSubmitted", param);
        
        PopUpController.GetInstance().ShowSmallInfoPopup( Language.Get( EN_LANG.EMAIL_SENT ), Language.Get( EN_LANG.SUCCESSFUL_TEXT ), this, null );
	}
	
	private void mailComposerFailed (string aError)
	{
		// A failed mail only logs the analytics error; no popup is shown.
		Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("Share_Errors", "Share_Email_Errors");
        RRPlugins.GetInstance().Analytics.LogEventWithParameters("SocialMediaError", param);
	}
	
	#region NAV_CONTROL
	private void InActiveSocialBtns ()
	{
		// Disables both social buttons together. ActiveSocialBtns re-enables them.
		m_twButton.controlIsEnabled = false;
		m_emailButton.controlIsEnabled = false;
	}
	
	private void ActiveSocialBtns ()
	{
		m_twButton.controlIsEnabled = true;
		m_emailButton.controlIsEnabled = true;
	}
	
	private void OnPopupOpen()
	{
		// Remembers the focused item and clears its highlight while the popup has focus.
		m_lastNav = currentNav;
		ItemDeselect();
	}
	
	private void OnPopupDone()
	{
		// Focus is restored only when no popup remains and a controller is connected. The saved
		// item is used if it is still active, otherwise the next available one.
		if(PopUpController.GetInstance() != null && !PopUpController.GetInstance().IsPopupActive() &&
	 	   RRInput.AnyActiveController())
		{
			if(m_lastNav != null && m_lastNav.owner != null && m_lastNav.owner.activeInHierarchy)
			{
				SetNavBy(m_lastNav.owner);
			}
			else
			{
				FindNextNav();
			}
		}
	}
	
	private void OnItemSelect(ref eInputEvent evt)
	{
		// Ignores handled events, unusable or inactive navigation and blocked input.
		if(evt.isDirty || !CanUseCurrentNav || !CanBeActiveNav () || UIManager.instance.blockInput)
            return;
		
		// Calls the focused button's handler by name through SendMessage, so callback strings must
		// match method names on this object.
		SendMessage(currentNav.CallBack);
	}
	
	private void OnChangeNavigation(RRInput.eInputNavigation direction, ref eInputEvent evt)
	{
		// Does nothing while navigation is unusable, the graph is empty or input is blocked.
		if(!CanUseCurrentNav || !CanBeActiveNav() || navButtonList.Count <= 0 || UIManager.instance.blockInput) return;
			
		UIButtonNavigation nextNav = GetNavigationObject( currentNav.owner , direction );
		if(nextNav != null)
		{		
			// Leaving a toggle, slider or plain button takes a different way to drop its
			// highlight.
			UIStateToggleBtn toggleBtnLost =  currentNav.owner.GetComponent<UIStateToggleBtn >() != null ? currentNav.owner.GetComponent<UIStateToggleBtn >() : null;
			UISlider    	slider         =  currentNav.owner.GetComponent<UISlider         >() != null ? currentNav.owner.GetComponent<UISlider         >() : null;
			if(toggleBtnLost)
			{
				Debug.Log(currentNav.CallBack );
				// A language toggle (callback containing "switchto") turns off on leave unless it
				// is the current language.
				if(currentNav.CallBack.ToLower().Contains("switchto") && toggleBtnLost.name != Language.CurrentLanguage().ToString())
				{
					toggleBtnLost.SetToggleState("OFF");
				}
			}
			else if(slider)
			{
			   	// Slider knobs are children named after the slider plus " - Knob".
			   	GameObject knob = currentNav.owner.transform.Find(currentNav.owner.name + " - Knob").gameObject;
			    knob.GetComponent<UIScrollKnob>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
			else
			{
				SetUIControlState(currentNav.owner, false);
			}
			
			// Focus moves only after the old item has been unhighlighted.
			currentNav = nextNav;
						
			UIStateToggleBtn _toggleBtn = currentNav.owner.GetComponent<UIStateToggleBtn >() != null ? currentNav.owner.GetComponent<UIStateToggleBtn >() : null;
			UISlider     _slider        = currentNav.owner.GetComponent<UISlider         >() != null ? currentNav.owner.GetComponent<UISlider         >() : null;
			if(_toggleBtn)
			{
				Debug.Log(currentNav.CallBack);
				// Entering a language toggle turns it on. If the previous toggle is the current
				// language, it is turned back on too.
				if(currentNav.CallBack.ToLower().Contains("switchto"))
				{
					_toggleBtn.SetToggleState("ON");
					if(toggleBtnLost != null && toggleBtnLost.name == Language.CurrentLanguage().ToString())
					{
						toggleBtnLost.SetToggleState("ON");
					}
				}
				else if(toggleBtnLost)
				{
					// Moving between two non-language toggles selects the new one at once.
					OnItemSelect(ref evt);
				}
			}
			else if(_slider)
			{
			    GameObject knob = currentNav.owner.transform.Find(currentNav.owner.name + " - Knob").gameObject;
			    knob.GetComponent<UIScrollKnob>().SetControlState(UIButton.CONTROL_STATE.OVER);
			}
			else
			{
				SetUIControlState(currentNav.owner, true);
			}
		}
		else
		{
			// No neighbour in that direction: focus stays put and only a message is printed.
			MonoBehaviour.print ("OnChangeNavigation -> " + direction.ToString() + " no Nav!" + currentNav.owner.name);
		}
		
	}	
	#endregion
	
	private void OnApplicationPause(bool pause)
	{
		// Resuming the app clears any input lock left from before the pause, such as one set
		// during an ad.
		if(!pause)
		{
			UIManager.instance.ClearInputLock();
		}
	}	
	
	private void ClearVideoInputLock() {
		// Both unlocks run, so input is freed after any ad outcome.
		UIManager.instance.UnlockInput(false);
		UIManager.instance.ClearInputLock();
	}
	
	#region AD_REWARD
	
	protected void HandleUserReward(int reward)
	{
		// The reward passes through GetEXPAmount before crediting. The shown, logged and credited
		// amounts all use the converted value.
		reward = currentProfile.GetEXPAmount(reward);
		
        Debug.Log("Received reward of " + reward);

        currentProfile.ProfileEXP += reward;
        currentProfile.ProfileTotalEXP += reward;
        
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "EXP", reward, "REWARD", "REWARDVIDEO");
		
		UISoundController.GetInstance().PlayUIMusic(false);
		
		// Animates the credited reward on the gain label, then confirms it in a popup.
		UpdateCashGain(reward);
		
		PopUpController.GetInstance().ShowSmallInfoPopup(string.Format(Language.Get("popup_experience_points_text"), reward.ToString("N0",Language.GetCultureForCurrentLanguage())), Language.Get(EN_LANG.POPUP_SUCESSFUL_TITLE), this, null );
	}
	
	#endregion
}
