/*
 * Drives the achievements screen. Start finds the button, profile and achievement-slot groups in
 * the prefab, wires the buttons and controller navigation, and shows page 0. Each page fills the
 * slots from the achievement list, and the arrow buttons page through with wrap-around.
 * OnEnableImpl binds the input, popup and reward handlers, and OnDisableImpl unbinds them. When
 * the popup queue finishes, any pending ad reward is requested. A received reward is added to the
 * profile and shown as a "+N" gain, and after 3 quiet seconds Update rolls the displayed EXP up to
 * the new total frame by frame.
 */
using RRPlugin;
using RRPlugin.MiraTec;
using UnityEngine;

/// <summary>
/// Achievements handler.
/// </summary>
public class AchievementsHandler : UIController
{
	GameObject buttonsGO;
	
	GameObject userProfileGO;
	
	GameObject achievementsGO;	
	
	/// <summary>
	/// Slot objects under ACHIEVEMENTS in child order. The array length is the number of
	/// achievements per page, and ConfigAchievements fills it.
	/// </summary>
	GameObject[] achievements;	
	
	GameObject titleGO;	
	SpriteText titleText;
	
	Vector3 titleGOdefaultPos = new Vector3();
	
	/// <summary>
	/// The "+N" gain label under PROFILE_INFO. It is hidden except while a reward gain is shown or
	/// rolling.
	/// </summary>
	SpriteText expSubTextExt;
	
	SpriteText expText;
	
	/// <summary>
	/// Zero-based page index. ShowPage turns it into achievement indices starting at page × slot
	/// count.
	/// </summary>
	int m_currentPage = 0;
	
	/// <summary>
	/// Navigation focus saved when a popup opens and restored by OnPopupDone.
	/// </summary>
	UIButtonNavigation m_lastNav;
	
	/// <summary>
	/// Roll state: amountToRoll counts down the gain still to animate, currentEXP counts up what
	/// has already been added on screen, and incrementEXP is the per-frame step.
	/// </summary>
	float amountToRoll;
	
	float incrementEXP;
	
	/// <summary>
	/// Reward EXP not yet rolled into the displayed total. Rewards that arrive within the 3-second
	/// window add up here.
	/// </summary>
	SecuredInt m_cashGainAmount = new SecuredInt();
	
	float currentEXP;
	
	/// <summary>
	/// HideCashGain sets this, and while it is true Update animates the EXP labels every frame.
	/// </summary>
	bool isCalculatingEXP = false;
	
	private int TotalPages
	{
		get 
		{ 
			if (SkateboardGameDatabase.Instance.Achievements.Count == 0)
			{
				Debug.LogError("No achievements!");
				return 0;
			}
			// Achievement count over slot count, rounded up; e.g. 6 slots and 20
			// achievements give ceil(3.33) = 4 pages.
			return (int) Mathf.Ceil((float) SkateboardGameDatabase.Instance.Achievements.Count / (float)achievements.Length);
		}
	}
	
	/// <summary>
	/// These fields are set before base.Awake so that the base setup sees them.
	/// </summary>
	public override void Awake()
	{
		CONST.GAME_STATE = GameState.UI;
		prefabName = "ACHIEVEMENTS_";
		hasNameField = true;
		base.Awake();
	}
	
	public override void Start()
	{
		base.Start();
		
		if (RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan())
		{
			AdaptElementsForTV();
		}

		// The three groups must be found before the Config calls, because those calls search
		// inside them.
		buttonsGO = Utils.FindChildByName(prefabGO, "BUTTONS");
		userProfileGO = Utils.FindChildByName(prefabGO, "PROFILE_INFO");
		achievementsGO = Utils.FindChildByName(prefabGO, "ACHIEVEMENTS");
		
		ConfigCommon();
		ConfigProfile();
		ConfigButtons();
		// ConfigAchievements fills the slot array that ShowPage and TotalPages read, so it has to
		// run before ShowPage.
		ConfigAchievements();
		
		m_currentPage = 0;
		ShowPage(m_currentPage);

		// The version check is queued as a popup. When the queue drains, OnQueueComplete runs.
		m_popupQueue.Enqueue(CheckVersion);
		NextPopup();
	}
	
	private void AdaptElementsForTV()
	{
		Camera uiCamera = GameObject.Find("UI_Camera").GetComponent<Camera>();

		// The right-edge buttons, plus the Google Play button on the bottom edge, are pulled
		// inside the TV safe area on both axes. The title and bottom bar are then adjusted on the
		// same camera.
		string[] rightElements = new string[]{"BUTTONS/GAME_CIRCLE_BTN", "BUTTONS/GOOGLE_PLAY_BTN", "BUTTONS/BTN_GAME_CENTER"};
		string[] bottomElements = new string[]{"BUTTONS/GOOGLE_PLAY_BTN"};
		
		RROverscanHelper.MoveRendererGroupInsideOverscan(uiCamera, rightElements, bottomElements, eOverscanAxis.XY);

		AdaptTitleForTV("UI_Camera");
		AdaptBottomBarForTV("UI_Camera");
	}
	
	protected override void OnQueueComplete ()
	{
		// Clears the EXP counters and restores navigation focus as after a popup. It then asks
		// mediation for any pending reward, which arrives through rewardReceivedEvent into
		// HandleUserReward.
		objectiveEXP = 0;
		achievementEXP = 0;
		OnPopupDone();

		if (RRMediation.RRMediationController.INSTANCE != null && RRMediation.RRMediationController.INSTANCE.HasRewardSupport())
		{
			RRMediation.RRMediationController.INSTANCE.RequestPendingReward();
		}
	}

	private void ConfigCommon()
	{		
		titleGO = Utils.FindChildByName(prefabGO, "TITLE_TEXT");
		titleText = titleGO.GetComponent<SpriteText>();
		titleGOdefaultPos = titleGO.transform.position;
		titleText.Text = Language.Get("global_achievements_title");
		
		// When ads are shown, the black top bar and the title are hidden.
		if (AreAdsAvailable())
		{
			GameObject blackTop = Utils.FindChildByName(prefabGO, "BLACK_TOP");
			blackTop.SetActive(false);

			titleText.SendMessage("Hide", true, SendMessageOptions.DontRequireReceiver);
		}
		
		
	}
	
	/// <summary>
	/// Rewrites the name and EXP labels from the current profile and hides the gain label. Update
	/// calls this again after a roll to show the final values.
	/// </summary>
	protected override void ConfigProfile()
	{
		GameObject profileNameGO;
		GameObject profilePtsGO;
		SpriteText ptsText;
		SpriteText nameText;
		
		profileNameGO = Utils.FindChildByName(userProfileGO, "NAME");
		profilePtsGO = Utils.FindChildByName(userProfileGO, "PTS");
		
		nameText = profileNameGO.GetComponent<SpriteText>();
		nameText.Text = string.Format(Language.Get("profile_name_text"), currentProfile.ProfileName);
		
		expText = profilePtsGO.GetComponent<SpriteText>();
		expText.Text = string.Format(Language.Get("profile_exp_text"), currentProfile.ProfileEXP.ToString("N0", Language.GetCultureForCurrentLanguage()));
		
		GameObject pts_ext_go = Utils.FindChildByName(userProfileGO, "EXP");
		expSubTextExt = pts_ext_go.GetComponent<SpriteText>();
		expSubTextExt.SendMessage("Hide", true);
	}
	
	private void ConfigButtons()
	{
		UIButton uiBtn = null;
		GameObject btnGO = null;
		
		// Each button is given this controller and the name of the method to call on click. The
		// same names go to AddNavButton below, so a controller selection triggers the same action
		// as a tap.
		btnGO = Utils.FindChildByName(buttonsGO, "BTN_BACK");
		uiBtn = btnGO.GetComponent<UIButton>();
		uiBtn.scriptWithMethodToInvoke = this;
		uiBtn.methodToInvoke = "OnBack";
		GameObject backGO = btnGO;
		
		btnGO = Utils.FindChildByName(buttonsGO, "BTN_CONTINUE");
		uiBtn = btnGO.GetComponent<UIButton>();
		uiBtn.scriptWithMethodToInvoke = this;
		uiBtn.methodToInvoke = "OnContinue";
		GameObject nextGO = btnGO;
		// Continue starts hidden but is still listed as a neighbour of the shop and right-arrow
		// buttons.
		nextGO.SetActive(false);
		
		btnGO = Utils.FindChildByName(buttonsGO, "BTN_BUY_PTS");
		uiBtn = btnGO.GetComponent<UIButton>();
		uiBtn.scriptWithMethodToInvoke = this;
		uiBtn.methodToInvoke = "OnShop";
		GameObject shopGO = btnGO;
		
		btnGO = Utils.FindChildByName(buttonsGO, "LEFT_ARROW_BTN");
		uiBtn = btnGO.GetComponent<UIButton>();
		uiBtn.scriptWithMethodToInvoke = this;
		uiBtn.methodToInvoke = "OnLeftArrow";
		GameObject leftGO = btnGO;
		
		btnGO = Utils.FindChildByName(buttonsGO, "RIGHT_ARROW_BTN");
		uiBtn = btnGO.GetComponent<UIButton>();
		uiBtn.scriptWithMethodToInvoke = this;
		uiBtn.methodToInvoke = "OnRightArrow";
		GameObject rightGO = btnGO;

		GameObject gogSignInGo = null;
		btnGO = Utils.FindChildByName(buttonsGO, "GOOGLE_PLAY_BTN");
		uiBtn = btnGO.GetComponent<UIButton>();
		uiBtn.scriptWithMethodToInvoke = this;
		uiBtn.methodToInvoke = "OnGameCenter";
		gogSignInGo = btnGO;
		
		GameObject gcBtnGo = Utils.FindChildByName(buttonsGO, "GAME_CIRCLE_BTN");
		// The Game Circle button is always hidden. The Google Play button is hidden only when the
		// game network is disabled.
		gcBtnGo.SetActive(false);

		if(!PluginDatabase.Instance.GameNetworkEnabled && gogSignInGo != null)
		{
			gogSignInGo.SetActive(false);
		}
		
		// These calls build the navigation graph among the buttons that OnChangeNavigation walks.
		// The string names each button's callback.
		AddNavButton(backGO, null, 
		             new GameObject[] { shopGO }, 
		             new GameObject[] { leftGO }, 
		             null, 
		             "OnBack",
		             NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		
		AddNavButton(shopGO, new GameObject[] { backGO },
		             new GameObject[] { nextGO, shopGO },
		             new GameObject[] { rightGO }, 
		             null, 
		             "OnShop",
		             NavigationAction.HighLightItem, NavigationAction.HighLightItem);

		AddNavButton(nextGO, new GameObject[] { shopGO },
		             null,
		             new GameObject[] { rightGO }, 
		             null, 
		             "OnContinue",
		             NavigationAction.HighLightItem, NavigationAction.HighLightItem);

		AddNavButton(leftGO, new GameObject[] { backGO },
		             new GameObject[] { rightGO },
		             new GameObject[] { gogSignInGo }, 
		             new GameObject[] { backGO }, 
		             "OnLeftArrow",
		             NavigationAction.HighLightItem, NavigationAction.HighLightItem);

		AddNavButton(rightGO, new GameObject[] { leftGO },
		             null, 
		             new GameObject[] { gogSignInGo }, 
		             new GameObject[] { nextGO, shopGO, backGO}, 
		             "OnRightArrow",
		             NavigationAction.HighLightItem, NavigationAction.HighLightItem);

		AddNavButton(gogSignInGo, null,
		             null, 
		             null, 
		             new GameObject[] { rightGO }, 
		             "OnGameCenter",
		             NavigationAction.HighLightItem, NavigationAction.HighLightItem);
	}
	
	private void ConfigAchievements()
	{
		// The slot count comes from the prefab's children, so adding slots there enlarges every
		// page.
		achievements = new GameObject[achievementsGO.transform.childCount];
		
		for (int i = 0 ; i < achievementsGO.transform.childCount; i++)
		{
			achievements[i] = achievementsGO.transform.GetChild(i).gameObject;
		}
	}
	
	private void OnBack()
	{
		PlaySoundById(UISound.CONTINUE_SOUND);
		
		// Back and Continue both return to the main menu with the same sound.
		StartCoroutine(LoadLevelByName(CONST.MAIN_MENU));
	}
	
	private void OnContinue()
	{
		PlaySoundById(UISound.CONTINUE_SOUND);
		
		StartCoroutine(LoadLevelByName(CONST.MAIN_MENU));
	}
	
	private void OnShop()
	{
		PlaySoundById(UISound.CLICK_SOUND);
		
		StartCoroutine(LoadLevelByName(CONST.SKATE_SHOP));
	}
	
	private void OnLeftArrow()
	{
		// Wraps around: with 4 pages, left from page 0 goes to page 3.
		m_currentPage = m_currentPage - 1 < 0 ? TotalPages - 1: m_currentPage - 1;
		ShowPage(m_currentPage);
	}
	
	private void OnRightArrow()
	{
		// Wraps around: right from page 3 of 4 returns to page 0.
		m_currentPage = m_currentPage + 1 >= TotalPages ? 0: m_currentPage + 1;
		ShowPage(m_currentPage);
	}
	private void OnGameCenter()
	{
		// If the user is signed in, the platform achievements view opens. If not, iOS only shows
		// an alert asking the user to enable the service, and other platforms start a login.
		if(RRPlugins.GetInstance().GameNetwork.IsAuthenticated())
		{
			RRPlugins.GetInstance().GameNetwork.ShowAchievements();
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			RRPlugins.GetInstance().Alert.showAlertWithTitleMessageAndButton(Language.Get("text_enable_gc"), Language.Get("text_enable_gc_body"), Language.Get("popup_btn_ok"));
		}
		else
		{
			RRPlugins.GetInstance().GameNetwork.Login();
		}
	}

	protected override void OnEnableImpl ()
	{
		// Every binding here has a matching unbind in OnDisableImpl. The reward handler is
		// attached only when the mediation controller exists.
		RRInput.Instance.BindNavigateEvent(OnChangeNavigation);
		RRInput.Instance.BindOkEvent(OnItemSelect);
		RRInput.Instance.BindUpdateEvent(OnXperiaUpdate);
		RRInput.Instance.BindCancelEvent(OnControllerBack);
		RRInput.Instance.BindDeviceBackEvent(OnControllerBack);
		
		PopUpController.onPopupOpen += OnPopupOpen;
		PopUpController.onPopupDone += OnPopupDone;
		
		if (RRMediation.RRMediationController.INSTANCE != null)
		{
			RRMediation.RRMediationController.INSTANCE.rewardReceivedEvent += HandleUserReward;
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
		
		
		if (RRMediation.RRMediationController.INSTANCE != null)
		{
			RRMediation.RRMediationController.INSTANCE.rewardReceivedEvent -= HandleUserReward;
		}
	}
	
	private void OnControllerBack(ref eInputEvent evt)
	{
		if (!evt.isDirty)
			OnBack();
	}
	
	private void OnPopupOpen()
	{
		// Focus is saved before deselecting so that OnPopupDone can return to the same button.
		m_lastNav = currentNav;
		ItemDeselect();
	}
	
	private void OnPopupDone()
	{
		// Focus is restored only when no popup remains and a controller is in use. If no button
		// was saved, the next navigable one is picked.
		if (PopUpController.GetInstance() != null && !PopUpController.GetInstance().IsPopupActive() && RRInput.AnyActiveController())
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
	
	private void OnItemSelect(ref eInputEvent evt)
	{
		if (!evt.isDirty && CanUseCurrentNav && CanBeActiveNav())
		{
			// Invokes the focused button's callback by name.
			SendMessage(currentNav.CallBack);
		}
	}
	
	private void OnChangeNavigation(RRInput.eInputNavigation direction, ref eInputEvent evt)
	{		
		if (CanUseCurrentNav && CanBeActiveNav())
		{
			UIButtonNavigation nextNav = GetNavigationObject(currentNav.owner, direction);
			
			if (nextNav != null)
			{
				// The old button is unhighlighted before focus moves and the new one is
				// highlighted. If there is no neighbour in that direction, focus stays where it
				// is.
				SetUIControlState(currentNav.owner, false);
				currentNav = nextNav;
				SetUIControlState(currentNav.owner, true);
			}
			else
			{
				Debug.Log("OnChangeNavigation -> " + direction.ToString() + " no Nav!");
			}
		}
	}
	
	private void ShowPage(int aPage)
	{
		// Slot i shows achievement page × slots + i. For example, with 6 slots page 2 covers 12 to
		// 17, and slots past the last achievement are hidden.
		int _start = aPage * achievements.Length;
		
		for (int i = 0; i < achievements.Length; i++)
		{
			int _current = _start + i;
			if (_current < SkateboardGameDatabase.Instance.Achievements.Count)
			{
				achievements[i].SetActive(true);
				SkateboardAchievement sa = RRSingleton<SkateboardAchievementManager>.Instance.Achievements[_current].GetComponent<SkateboardAchievement>();
				
				// The unlock state comes from the profile. Availability depends on whether the app
				// is the lite build.
				SetupAchievement(achievements[i], sa.LocalizedDescription, sa.Exp, currentProfile.IsAchievementUnlocked(sa), sa.IsAvailable(CONST.APP_TYPE == AppType.lite));
			} 
			else 
			{
				achievements[i].SetActive(false);
			}
		}
	}
	
	private void SetupAchievement(GameObject aRoot, string aDescription, int aPrice, bool aIsUnlocked, bool aIsAvailable)
	{
		UIStateToggleBtn checkBtn = aRoot.GetComponent<UIStateToggleBtn>();
		// The toggle shows ON for unlocked achievements. The PRICE label is a child of DESC and
		// shows the EXP value formatted for the current language.
		checkBtn.SetToggleState(aIsUnlocked ? "ON" : "OFF");
		
		Transform descTransform = aRoot.transform.FindChild("DESC");
		descTransform.GetComponent<SpriteText>().Text = aDescription;
		
		SpriteText priceSpriteText = descTransform.transform.FindChild("PRICE").GetComponent<SpriteText>();
		priceSpriteText.Text = aPrice.ToString("N0", Language.GetCultureForCurrentLanguage()) + " " + Language.Get("global_achievements_exp_text");
		
		// Unavailable achievements are tinted gray on the slot, description and price. Available
		// ones are reset to white, which matters because slots are reused from page to page.
		if (!aIsAvailable)
		{
			SetButtonGray(aRoot);
			SetButtonGray(descTransform.gameObject);
			SetButtonGray(priceSpriteText.gameObject);
		}
		else
		{
			SetButtonWhite(aRoot);
			SetButtonWhite(descTransform.gameObject);
			SetButtonWhite(priceSpriteText.gameObject);
		}
	}
	
	private void SetButtonGray(GameObject rootGo)
	{
		SetButtonColor(rootGo, Color.gray);
	}
	
	private void SetButtonWhite(GameObject rootGo)
	{
		SetButtonColor(rootGo, Color.white);
	}
	
	private void SetButtonColor(GameObject rootGo, Color col)
	{
		Renderer renderer = rootGo.GetComponent<Renderer>();
		// Renderer.material gives this renderer its own material instance, so the tint does not
		// reach other objects sharing the material.
		renderer.material.color = col;
	}
	
	protected void HandleUserReward(int reward)
	{
		// The profile converts the raw reward to EXP, and the result is added to both the
		// spendable and the total EXP.
		reward = currentProfile.GetEXPAmount(reward);
		Debug.Log("Received reward of "+reward);

		currentProfile.ProfileEXP += reward;
		currentProfile.ProfileTotalEXP += reward;
		GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source,"EXP", reward, "REWARD","ACHIEVEMENT");
		
		UpdateCashGain(reward);
		
		PopUpController.GetInstance().ShowSmallInfoPopup(string.Format(Language.Get("popup_experience_points_text"), reward.ToString("N0", Language.GetCultureForCurrentLanguage())), Language.Get("popup_sucessful_title"), this, null, false);		
	}
	
	private void UpdateCashGain(long amount)
	{
		// Non-positive amounts are ignored. Each reward restarts the 3-second timer, so rewards
		// that arrive close together are summed into one gain before the roll starts.
		if (amount > 0)
		{
			m_cashGainAmount.Data += (int) amount;
			expSubTextExt.Hide(false);
        	expSubTextExt.Text = "+" + string.Format(Language.Get("profile_exp_text"), m_cashGainAmount.Data.ToString("N0", Language.GetCultureForCurrentLanguage()));
			
			CancelInvoke("HideCashGain");
			Invoke("HideCashGain", 3);
		}
	}
	
	private void HideCashGain()
	{
		// Hands the whole accumulated gain to Update to roll.
		isCalculatingEXP = true;
		amountToRoll = m_cashGainAmount.Data;
	}
	
	public override void Update()
	{
		if (isCalculatingEXP)
		{
			// The step is one ninetieth of the gain, so the roll lasts about 90 frames. For
			// example, a gain of 900 adds 10 per frame.
			incrementEXP = m_cashGainAmount.Data / 90f;

			amountToRoll -= incrementEXP;
			currentEXP += incrementEXP;
			
			expSubTextExt.Text = "+" + string.Format(Language.Get("profile_exp_text"), m_cashGainAmount.Data.ToString("N0", Language.GetCultureForCurrentLanguage()));
			// ProfileEXP already includes the gain, so the label shows the old total plus the
			// amount rolled so far, counting up from the old value to the new one.
			expText.Text = string.Format(Language.Get("profile_exp_text"),(currentProfile.ProfileEXP - m_cashGainAmount.Data + currentEXP).ToString("N0", Language.GetCultureForCurrentLanguage()));
			PlaySoundById(UISound.EXP_TRICKLE);
			
			// When the remainder reaches zero, all roll state is cleared and the gain label is
			// hidden. ConfigProfile then writes the exact total, replacing any float remainder
			// left by the steps.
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
}
