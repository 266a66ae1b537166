/*
 * Drives the tutorial screen: a set of help pages turned with arrows, swipes and controller
 * navigation, a profile strip, and buttons to go back, buy points or start the playable tutorial.
 * Awake chooses which scene Back returns to. Start wires the buttons, adapts the layout for TV
 * overscan and ads, fills in the profile and shows the first page. The page count comes from the
 * prefab's PAGES children and the current input mode, and SyncPage shows the matching page,
 * counter and title. OnContinue starts the tutorial and destroys the prefab, after which every
 * handler guarded by prefabGO does nothing.
 */
using UnityEngine;
using System;

public class TutorialHandler : UIController
{
    public delegate void TutorialEventHandler();
	
	/// <summary>
	/// Static, so it keeps its value across scene loads and tutorial instances; OnBack uses it when
	/// it is not empty.
	/// </summary>
	public static string sceneBeforeTutorial = string.Empty;

	public SpriteText titleSprietText;
	
    private int pageIndex = 0;
    private GameObject pagesGO;
    private GameObject pageCountGO;
    private GameObject profileGO;
	private Camera m_tutorialCamera;
	
	private SpriteText expText;
	private SpriteText expSubTextExt;
	
	/// <summary>
	/// Indexed by pageIndex, so it needs at least as many entries as GetPageCount returns.
	/// </summary>
	public string[] titlesKey = { "tutorial_controls_title",
								   "tutorial_title_modes",
								   "tutorial_multiplaye_title",
								   "tutorial_improve_title",
								   "tutorial_skaterattributes_title",
									"tutorial_controls_title",
									"tutorial_controls_options_title",
									"tutorial_controls_lets_started"
							     };

	/// <summary>
	/// Set by OnContinue, so back presses stop leaving the screen once the tutorial has started.
	/// </summary>
	bool lockBack = false;
	
    Rect swipeArea = new Rect(0f, 0f, 480f, 320f);
	Vector2 touchEndPoint = new Vector2();

	
	/// <summary>
	/// Counts the numbered children under PAGES, starting its probe at "2". With pages 1 to 8
	/// present the loop stops at 9 and returns 8 for touch or 7 for other input modes. The search
	/// runs again on every call.
	/// </summary>
	public int GetPageCount()
	{
		Transform found = null;
		int index = 1;
		do 
		{
			++index;
			found = PrefabGO.transform.FindChild("PAGES/" + index.ToString());
		} while (found != null);
		
		if ( CONST.GetInputMode() != eUIInputMode.TOUCH )
		{		
			return index - 2;
		}
		else
		{
			return index - 1;
		}
	}
    
	public GameObject PrefabGO
	{
		get { return prefabGO; }
	}
	
    public override void Awake()
    {
        prefabName = "TUTORIAL_";
		 
        base.Awake();

        // The options menu, which is also the default when nothing was saved, maps to itself. Any
        // scene other than the skate shop maps to the main menu. The skate shop leaves the earlier
        // static value in place.
        string sceneBeforeTutorialB = PlayerPrefs.GetString(CONST.KEY_PREV_SCENE, CONST.OPTION_MENU);
		if (sceneBeforeTutorialB == CONST.OPTION_MENU)
		{
			sceneBeforeTutorial = CONST.OPTION_MENU;
		} 
		else if (sceneBeforeTutorialB != CONST.SKATE_SHOP)
		{
			sceneBeforeTutorial = CONST.MAIN_MENU;
		}
	}

    public override void Start()
    {		
        base.Start();
		
		// Reports a design event carrying the profile's completed session count.
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial Played", currentProfile.CurrentCompletedSessions);
		
		GameObject tutorialCameraGO = GameObject.Find("Tutorial_Camera");
		// The camera is optional; OnContinue disables it only when it was found.
		if (tutorialCameraGO != null)
			m_tutorialCamera = tutorialCameraGO.GetComponent<Camera>();
		
		//adapt ui for tv
		if(RRPlugin.RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan())
        {
            AdaptElementsForTV();
        }

        RRCore.Instance.onScreenResize += OnScreenResize;

        profileGO = Utils.FindChildByName(prefabGO, "PROFILE_INFO", false);
		
        GameObject tmpGO = null;
        UIButton tmpButton = null;
		
        // All five buttons live under BUTTONS and call back by method name, so these strings must
        // match the methods below.
        GameObject buttonsGO = Utils.FindChildByName(prefabGO, "BUTTONS", false);

        tmpGO = Utils.FindChildByName(buttonsGO, "BTN_PREV_ARROW", false);
        tmpButton = tmpGO.GetComponent<UIButton>();
        tmpButton.scriptWithMethodToInvoke = this;
        tmpButton.methodToInvoke = "OnLeft";
        GameObject leftBtn = tmpGO;
		
        tmpGO = Utils.FindChildByName(buttonsGO, "BTN_NEXT_ARROW", false);
        tmpButton = tmpGO.GetComponent<UIButton>();
        tmpButton.scriptWithMethodToInvoke = this;
        tmpButton.methodToInvoke = "OnRight";
        GameObject rightBtn = tmpGO;
		
		tmpGO = Utils.FindChildByName(buttonsGO, "BTN_BACK", false);
        tmpButton = tmpGO.GetComponent<UIButton>();
        tmpButton.scriptWithMethodToInvoke = this;
        tmpButton.methodToInvoke = "OnBack";
        GameObject backBtn = tmpGO;
		
		tmpGO = Utils.FindChildByName(buttonsGO, "BTN_CONTINUE", false);
        tmpButton = tmpGO.GetComponent<UIButton>();
        tmpButton.scriptWithMethodToInvoke = this;
        tmpButton.methodToInvoke = "OnContinue";
        GameObject contBtn = tmpGO;
		
		tmpGO = Utils.FindChildByName(buttonsGO, "BTN_BUY_PTS", false);
        tmpButton = tmpGO.GetComponent<UIButton>();
        tmpButton.scriptWithMethodToInvoke = this;
        tmpButton.methodToInvoke = "OnBuyPoint";
		// Sets this button's touch scale factor to 2 by 1.5.
		tmpButton.touchScaleFactor = new Vector3(2f, 1.5f, 1f);
        GameObject buyPointBtn = tmpGO;

        pageCountGO = Utils.FindChildByName(prefabGO, "PAGE_TEXT", false);
        pagesGO = Utils.FindChildByName(prefabGO, "PAGES", false);

		titleSprietText = Utils.FindChildByName(prefabGO, "SUBTITLE_TEXT", false).GetComponent<SpriteText>();
		
		
		// When ads are available, the top bar and title are hidden to make room for the banner.
		if(AreAdsAvailable())
        {
            //hide tutorial title when ad banner is in the way
            GameObject topBar = Utils.FindChildByName(prefabGO, "BLACK_TOP", false);
            GameObject titleText = Utils.FindChildByName(prefabGO, "TITLE_TEXT", false);
            topBar.SetActive(false);
            titleText.SetActive(false);
        }
		
		swipeArea.x *= CONST.WIDTH_RATIO;
		swipeArea.y *= CONST.HEIGHT_RATIO;
		swipeArea.width *= CONST.WIDTH_RATIO;
		swipeArea.height *= CONST.HEIGHT_RATIO;

		ConfigProfile();
		
		// Controller navigation among the five buttons; each call gives a button, its neighbour
		// button arrays and the method name that selection sends.
		AddNavButton(contBtn,  new GameObject[] { buyPointBtn }, null, new GameObject[] { rightBtn }, null, "OnContinue");
		AddNavButton(backBtn,  null, new GameObject[] { buyPointBtn }, new GameObject[] { leftBtn }, null, "OnBack");
		AddNavButton(buyPointBtn,  new GameObject[] { backBtn }, new GameObject[] { contBtn }, new GameObject[] { rightBtn }, null, "OnBuyPoint");
		AddNavButton(rightBtn,  new GameObject[] { leftBtn }, null, null, new GameObject[] { contBtn }, "OnRight");
		AddNavButton(leftBtn,  null, new GameObject[] { rightBtn }, null, new GameObject[] { backBtn }, "OnLeft");
		
		RRSmartfoxCrashWorkaround smartfoxWorkaround = new RRSmartfoxCrashWorkaround();

        SyncPage();

        // A button is pre-selected only when a controller is active.
        if (RRInput.AnyActiveController())
        {
            FindNextNav();
        }
    }
	
	void AdaptElementsForTV()
	{
		AdaptTitleForTV("Tutorial_Camera");
        AdaptBottomBarForTV("Tutorial_Camera");
	}
	
	void OnBuyPoint()
	{
		PlaySoundById(UISound.CLICK_SOUND);   
        StartCoroutine(LoadLevelByName(CONST.SKATE_SHOP));
	}
	
	protected override void ConfigProfile()
	{
		GameObject tmpGO = null;
        SpriteText tmpText = null;
		
		tmpGO = Utils.FindChildByName(profileGO, "NAME", false);
		tmpText = tmpGO.GetComponent<SpriteText>();
		tmpText.Text = string.Format(Language.Get("profile_name_text"), currentProfile.ProfileName);
		
		tmpGO = Utils.FindChildByName(profileGO, "PTS", false);
		expText = tmpGO.GetComponent<SpriteText>();
        // Experience is digit-grouped for the current language; for example, 12345 shows as 12,345
        // in an English culture.
        expText.Text = string.Format(Language.Get("profile_exp_text"), currentProfile.ProfileEXP.ToString("N0", Language.GetCultureForCurrentLanguage()));
		
		
		tmpGO = Utils.FindChildByName(profileGO, "EXP", false);
		expSubTextExt = tmpGO.GetComponent<SpriteText>();
		// The secondary experience text is always hidden on this screen.
		expSubTextExt.SendMessage("Hide", true);
	}
	
    void OnBack()
    {
        if (prefabGO != null && !lockBack)
        {
			// An empty value falls back to the options menu.
			if (sceneBeforeTutorial != string.Empty)
        	{
				StartCoroutine(LoadLevelByName(sceneBeforeTutorial));
			}
			else
			{
				StartCoroutine(LoadLevelByName(CONST.OPTION_MENU));
			}
        }
    }

	void OnContinue()
    {
        if (prefabGO != null)
        {
            UISoundController.GetInstance().PlaySoundById(UISound.CLICK_SOUND);
			
			// Blocks OnBack from here on.
			lockBack = true;			
			SkatingGUIHandler.INSTANCE.SetUIActive(false);
			
			// Pauses the skating engine and locks input while the tutorial starts.
			if(SkateboardTutorialController.Instance != null)
			{
				SkateboardTutorialController.Instance.skateEngine.pause_game();
				SkateboardTutorialController.Instance.LockInput = true;
			}
			
			SkateboardTutorialController.Instance.StartTutorial();
			
			UISoundController.GetInstance().StopUIMusic(false);
					
			
			if(AreAdsAvailable())
	            RRPlugin.RRPlugins.GetInstance().MediationController.CloseBannerAd();            
			
            // Once the prefab is destroyed, prefabGO compares as null in Unity, which turns the
            // guarded handlers in this class into no-ops.
            Destroy(prefabGO);
			
			if (m_tutorialCamera != null)
			{
				m_tutorialCamera.gameObject.SetActive(false);
			}
        }
    }
	
    private void OnLeft()
    {
        if (prefabGO != null)
        {
            UISoundController.GetInstance().PlaySoundById(UISound.CHANGE_SELECTION_SOUND);

            // The page count is added before the modulo so that index 0 wraps to the last page,
            // for example 0 to 6 with seven pages.
            pageIndex = (pageIndex - 1 + GetPageCount()) % GetPageCount();
            SyncPage();
        }
    }

    private void OnRight()
    {	
        if (prefabGO != null)
        {
            UISoundController.GetInstance().PlaySoundById(UISound.CHANGE_SELECTION_SOUND);

            // The last page wraps to 0.
            pageIndex = (pageIndex + 1) % GetPageCount();

            SyncPage();
        }
    }
	
    private void SyncPage()
    {
        if (prefabGO != null)
        {
#region setup pages
            GameObject pageGO = null;
            UIStateToggleBtn stategle = null;
            SpriteText pagesText = null;

            // Outside touch mode a "_KEY" variant such as "3_KEY" is preferred; when it is absent,
            // or in touch mode, the plain "3" page is used.
            if (pageGO == null && CONST.GetInputMode() != eUIInputMode.TOUCH)
            {
				pageGO = Utils.FindChildByName(pagesGO, (pageIndex + 1).ToString() + "_KEY", false);
            }
			
            if (pageGO == null)
            {
                pageGO = Utils.FindChildByName(pagesGO, (pageIndex + 1).ToString(), false);
            }

			//disable all pages
            pagesGO.BroadcastMessage("Hide", true, SendMessageOptions.DontRequireReceiver);
			//enable curr
            pageGO.BroadcastMessage("Hide", false, SendMessageOptions.DontRequireReceiver);

            if(stategle != null)
            {
                stategle = pageGO.GetComponent<UIStateToggleBtn>();
                stategle.scriptWithMethodToInvoke = this;
                stategle.methodToInvoke = "OnRight";
            }

            pagesText = pageCountGO.GetComponent<SpriteText>();
            // For example, "3/8" for pageIndex 2 with eight pages.
            pagesText.Text = (pageIndex + 1).ToString() + "/" + GetPageCount().ToString();

            titleSprietText.Text = Language.Get(titlesKey[pageIndex]);
		
			// On the third page, the second title and description are hidden when Twitter is
			// disabled or on Amazon or Google TV devices.
			if (pageIndex == 2) //special case: Multiplayer page
			{
				if (!RRPlugin.PluginDatabase.Instance.TwitterEnabled)
				{
					GameObject title2 = Utils.FindChildByName(pageGO, "TITLE2_TEXT", false);
					title2.GetComponent<SpriteText>().Hide(true);
					
					GameObject desc2 = Utils.FindChildByName(pageGO, "DESC2_TEXT", false);
					desc2.GetComponent<SpriteText>().Hide(true);			
				}
				else if (RREtcetera.IsAmazonTV() || RREtcetera.IsGoogleTV())
				{
					GameObject title2 = Utils.FindChildByName(pageGO, "TITLE2_TEXT", false);
					title2.GetComponent<SpriteText>().Hide(true);
					
					GameObject desc2 = Utils.FindChildByName(pageGO, "DESC2_TEXT", false);
					desc2.GetComponent<SpriteText>().Hide(true);	
				}
			}
#endregion
        }
    }
	
    /// <summary>
    /// Uses the same swipe rule as the trick list: the first touch must end inside swipeArea with
    /// horizontal movement above CONST.LONG_SWIPE_DX, and a rightward movement means the previous
    /// page.
    /// </summary>
    public override void Update()
    {
        if (prefabGO != null)
        {
			//detect swipe
			if (Input.touchCount > 0)
			{
				Touch touch = Input.touches[0];

				if (touch.phase == TouchPhase.Ended)
				{
					if (swipeArea.Contains(touch.position))
					{
						if (Mathf.Abs(touch.deltaPosition.x) > CONST.LONG_SWIPE_DX)
						{
							if (touch.deltaPosition.x > 0f)
							{
								SendMessage("OnLeft", SendMessageOptions.RequireReceiver);
							}
							else
							{
								// RequireReceiver makes Unity log an error if no component on this
								// GameObject has the method.
								SendMessage("OnRight", SendMessageOptions.RequireReceiver);
							}
						}
					}
				}
			}
        }
    }
    
    protected override void OnEnableImpl()
    {
        RRInput.Instance.BindNavigateEvent(OnChangeNavigation);
        RRInput.Instance.BindOkEvent(OnItemSelect);
        RRInput.Instance.BindCancelEvent(OnControllerBack);
        RRInput.Instance.BindDeviceBackEvent(OnControllerBack);
    }
    
    protected override void OnDisableImpl()
    {
        RRInput.Instance.UnbindNavigateEvent(OnChangeNavigation);
        RRInput.Instance.UnbindOkEvent(OnItemSelect);
        RRInput.Instance.UnbindCancelEvent(OnControllerBack);
        RRInput.Instance.UnbindDeviceBackEvent(OnControllerBack);
    }
	
	void OnControllerBack(ref eInputEvent evt)
    {
        if (prefabGO != null)
        {
            // The event is marked consumed even when lockBack makes OnBack do nothing.
            evt.isDirty = true;

            OnBack();
        }
    }
	
	void OnItemSelect(ref eInputEvent evt)
    {

        if (prefabGO != null)
        {
            // Sends the focused entry's callback name to this GameObject, so it must name one of
            // this class's handlers.
            if(!evt.isDirty && CanUseCurrentNav && CanBeActiveNav())
                SendMessage(currentNav.CallBack);
        }
    }

    void OnChangeNavigation(RRInput.eInputNavigation direction, ref eInputEvent evt)
    {
        if (prefabGO != null)
        {
            if (CanUseCurrentNav && CanBeActiveNav())
            {
                // Focus moves only when a neighbour exists in that direction; otherwise it stays
                // and a log line records the direction.
                UIButtonNavigation newNav = GetNavigationObject(currentNav.owner, direction);

                if (newNav != null)
                {
                    SetUIControlState(currentNav.owner, false);
                    currentNav = newNav;
                    SetUIControlState(currentNav.owner, true);
                }
                else
                {
                    Debug.Log("OnChangeNavigation -> " + direction + " no Nav!");
                }
            }
        }
    }
}
