/*
 * Runs one persistent popup layer that can show small, large, extra-large, purchase, name-input
 * and reward-offer dialogs from a single prefab. A Show call writes the text, stores the caller's
 * MonoBehaviour and callback method names, activates only the matching panel and picks the button
 * set through ActiveButton. Button presses, background taps, or the controller and device back
 * keys land in handlers such as OnDone, OnConfirm or OnNo. Those handlers hide the prefab, clear
 * isActive, invoke the stored callback through SendMessage and raise onPopupDone. FixedUpdate
 * drives the on-screen keyboard and feeds the typed text back into textInput.
 */
using UnityEngine;
using System;
using RRPlugin;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text;

public class PopUpController : UIController
{
	/// <summary>
	/// Position state for MoveButtons. MoveButtons repositions only when the requested state
	/// differs from the stored one, so the initial None lets the first request of either kind take
	/// effect.
	/// </summary>
	public enum eMovePopupState
	{
		None,
		MoveUp,
		MoveDown,
	}

	/// <summary>
	/// The single live controller, set by the first Awake. GetInstance returns it, and returns null
	/// if no PopUpController has woken yet.
	/// </summary>
	static PopUpController instance = null;
    /// <summary>
    /// Callback method names sent to targetMono when the popup closes. Each Show method overwrites
    /// only the fields its own buttons use, and the close handlers never clear them, so a name
    /// stays stored until a later Show call replaces it.
    /// </summary>
    private string targetDone = null;
    private string targetYesFunc = null;
    private string targetNoFunc = null;
	private string targetConfirmFunc = null;
	private string targetCancelFunc = null;
	
	/// <summary>
	/// Receiver of the SendMessage callbacks. ShowTwitterLogIn sets it to this controller, so the
	/// shared confirm and cancel handlers reach OnTwitterConfirm and OnTwitterCancel.
	/// </summary>
	private MonoBehaviour targetMono = null;
	
	/// <summary>
	/// Kind of dialog on screen. OnGamePadOpen reads it to put focus on the confirm button when it
	/// is InputPopup.
	/// </summary>
	public PopupType currentPopUp = PopupType.NoPopUp;
	/// <summary>
	/// Button set chosen by the last ActiveButton call. OnControllerBack and OnDeviceBack map it to
	/// the handler that a back press runs.
	/// </summary>
	private eActiveButton m_currentButton = eActiveButton.None;
	/// <summary>
	/// True while a dialog is open. Most Show methods set it, and the On... close handlers and
	/// HidePopup clear it. CanBeActiveNav and the back handlers check it before acting.
	/// </summary>
	private bool isActive = false;

	private eMovePopupState movePopupState = eMovePopupState.None;

	/// <summary>
	/// When true, back presses are swallowed without closing the dialog. ShowInfoPopup sets it from
	/// its hideClose argument and TakeUserName sets it true. HidePopup and the other Show methods
	/// reset it to false.
	/// </summary>
	private bool m_hideClose = false;
		
    private GameObject buttonGO;
    /// <summary>
    /// Panel roots under the prefab, found once in ConfigAll. The Show methods switch these on and
    /// off so the chosen panel is the one visible.
    /// </summary>
    private GameObject popupSmallGO;
	private GameObject popupXLargeGO;
    private GameObject popupLargeGO;
	private GameObject popupInputGO;
    private GameObject popupTwitterGO;
	private GameObject popupRewardGo;
	private GameObject popupPurchaseGO;
	
	/// <summary>
	/// Cost labels found under COST_TEXT in the large and purchase panels. The large one is
	/// switched on only by ShowLargeYesNoPopup with showPrice.
	/// </summary>
	private SpriteText largeCostText;
	private SpriteText purchaseCostText;
	
    /// <summary>
    /// Action buttons for all panels, all found under BUTTONS. ActiveButton decides which of them
    /// are visible, and the large and tutorial variants reuse the OnSmallConfirm and OnSmallCancel
    /// handlers.
    /// </summary>
    private UIButton cancelBTN;
    private UIButton confirmBTN;
    private UIButton smCancelBTN;
    private UIButton smConfirmBTN;   
    private UIButton yesBTN; 
    private UIButton noBTN; 
    private UIButton skipBTN; 
    private UIButton continueBTN; 
    private UIButton retryBTN; 
    private UIButton largeSkipBTN; 
    private UIButton largeContinueBTN; 
    private UIButton largeRetryBTN; 
    private UIButton inputArea; 

    /// <summary>
    /// Label showing the typed name in upper case. FixedUpdate writes the keyboard result here.
    /// </summary>
    private SpriteText singleInputText;
	private KeyboardController m_tempKeyboard;
	
	/// <summary>
	/// One-shot request to open the on-screen keyboard. FixedUpdate consumes it on its next step.
	/// </summary>
	private bool openKeyBoard = false;
	
	/// <summary>
	/// Text being edited. OnConfirm sends it as the argument of the confirm callback.
	/// </summary>
	private string textInput = "NAME";
	/// <summary>
	/// Upper bound on textInput length, enforced in FixedUpdate. It is 12 by default and 100 while
	/// TakeUserName asks for an email.
	/// </summary>
	private int maxTextLength = 12;

    //Large One
    private UIButton lBGLayer;
    /// <summary>
    /// lBGLayer is the large panel's background button. Show methods point it at OnDone for info
    /// dialogs and clear it for query dialogs, so a tap outside the buttons then does nothing.
    /// </summary>
    private UIButton lCloseBtn;
    private SpriteText largeTitleText;
	private SpriteText largePtsText;
    private SpriteText largeBodyText;

	//Small One
	private UIButton sBGLayer;
    private UIButton sCloseBtn;
    private SpriteText smallTitleText;
    private SpriteText smallBodyText;

	//XLarge One
	private UIButton xlBGLayer;
    private UIButton xlCloseBtn;
    private SpriteText xlargeTitleText;
    private SpriteText xlargeBodyText;
	
	//Twitter One
    private UIButton userNameBTN;
	private UIButton pwdBTN;
	private SpriteText userNameText;
    private SpriteText pwdText;
    private UIStateToggleBtn rememberInfo;
	private bool isTwitterInput = false;
	
	/// <summary>
	/// Caller and method names for the Twitter login. They are kept apart from targetMono because
	/// targetMono points back at this controller during that login.
	/// </summary>
	private MonoBehaviour twCallBackMono;
	private string twConfirmCallBack;
	private string twCancelCallBack;

	

	
	public delegate void PopupEventHandler();
	
	public static event PopupEventHandler onInitialize;
	/// <summary>
	/// Static events for outside listeners. onPopupOpen fires at the end of the Show calls that
	/// raise it, and onPopupDone fires after a close handler has hidden the prefab and run its
	/// callback.
	/// </summary>
	public static event PopupEventHandler onPopupDone;
	public static event PopupEventHandler onPopupOpen;
	
	/// <summary>
	/// Returns the singleton, first rebuilding the prefab if it has been lost. ConfigAll reads
	/// prefabGO, so CreateInstance has to run first. When instance is null nothing is built and
	/// null comes back.
	/// </summary>
	public static PopUpController GetInstance()
	{
		if(instance != null && instance.prefabGO == null)
		{
			instance.CreateInstance();
			instance.ConfigAll();
			return instance;
		}
		else
		{
			return instance;
		}
	}
	
	/// <summary>
	/// Keeps one controller across scene loads. The first one registers itself, renames its
	/// GameObject to the class name and survives loads; any later copy destroys its own GameObject.
	/// </summary>
	public override void Awake()
	{
		shouldHaveNameInput = false;
		if(instance == null)
		{			
			instance = this;
			gameObject.name = this.GetType().ToString();
			DontDestroyOnLoad( this.gameObject );
		}
		else 
		{
			GameObject.Destroy(gameObject);
		}
	
		prefabName = "POPUP_";
		base.Awake();
	}

	public override void Start () {
		RRCore.Instance.onScreenResize += OnScreenResize;
	}

    /// <summary>
    /// Throws away the built prefab, then rebuilds it through Initialize. Initialize runs
    /// CreateInstance and ConfigAll on the singleton instead of on this object.
    /// </summary>
    public void RemakePrefab()
	{
		Destroy(prefabGO);
		prefabGO = null;
		Initialize();	
	}

	
	
	void Initialize ()
	{		
		PopUpController.instance.CreateInstance();		
		PopUpController.instance.ConfigAll();
	}
	
	/// <summary>
	/// Caches every panel and widget from the fresh prefab. ConfigButtons runs before
	/// ConfigSingleInput because the input area's navigation entry links to confirmBTN, and
	/// ConfigButtons itself needs popupInputGO, found just above. The prefab ends hidden until a
	/// Show call.
	/// </summary>
	void ConfigAll()
	{
		m_hideClose = false;
		prefabGO.transform.parent = this.transform;	
        buttonGO = Utils.FindChildByName(prefabGO, "BUTTONS");
        popupSmallGO = Utils.FindChildByName(prefabGO, "POPUP_SMALL");
		popupXLargeGO = Utils.FindChildByName(prefabGO, "POPUP_XLARGE");
        popupLargeGO = Utils.FindChildByName(prefabGO, "POPUP_LARGE");
		popupInputGO = Utils.FindChildByName(prefabGO, "POPUP_SINGLE_INPUT");
		popupPurchaseGO = Utils.FindChildByName(prefabGO, "POPUP_PURCHASE");

		// Both panels must have a COST_TEXT child; otherwise Find returns null and the
		// GetComponent call throws here.
		largeCostText = popupLargeGO.transform.Find ("COST_TEXT").GetComponent<SpriteText>();
		purchaseCostText = popupPurchaseGO.transform.Find ("COST_TEXT").GetComponent<SpriteText>();
		
		
		ConfigButtons();


		ConfigSingleInput();

		ConfigLargeOne();

		ConfigSmallOne();

		ConfigXLargeOne();

		
        prefabGO.SetActive(false);
	}
	
	/// <summary>
	/// Looks up each button under BUTTONS and points its click at a handler on this controller. It
	/// then registers the same handler names as navigation callbacks, so a controller's OK press
	/// does what a tap does. Paired buttons list each other as neighbours, such as retry and skip,
	/// while the continue buttons stand alone.
	/// </summary>
	void ConfigButtons()
	{
        GameObject tempGO = null;
        tempGO = Utils.FindChildByName(buttonGO, "BTN_CANCEL");
        cancelBTN = tempGO.GetComponent<UIButton>();
        cancelBTN.scriptWithMethodToInvoke = this;
        cancelBTN.methodToInvoke = "OnCancel";

        tempGO = Utils.FindChildByName(buttonGO, "BTN_CONFIRM");
        confirmBTN = tempGO.GetComponent<UIButton>();
        confirmBTN.scriptWithMethodToInvoke = this;
        confirmBTN.methodToInvoke = "OnConfirm";

        tempGO = Utils.FindChildByName(buttonGO, "BTN_SMALL_CANCEL");
        smCancelBTN = tempGO.GetComponent<UIButton>();
        smCancelBTN.scriptWithMethodToInvoke = this;
        smCancelBTN.methodToInvoke = "OnSmallCancel";

        tempGO = Utils.FindChildByName(buttonGO, "BTN_SMALL_CONFIRM");
        smConfirmBTN = tempGO.GetComponent<UIButton>();
        smConfirmBTN.scriptWithMethodToInvoke = this;
        smConfirmBTN.methodToInvoke = "OnSmallConfirm";

        tempGO = Utils.FindChildByName(buttonGO, "BTN_YES");
        yesBTN = tempGO.GetComponent<UIButton>();
        yesBTN.scriptWithMethodToInvoke = this;
        yesBTN.methodToInvoke = "OnYes";

        tempGO = Utils.FindChildByName(buttonGO, "BTN_NO");
        noBTN = tempGO.GetComponent<UIButton>();
        noBTN.scriptWithMethodToInvoke = this;
        noBTN.methodToInvoke = "OnNo";
		
		tempGO = Utils.FindChildByName(buttonGO, "BTN_CONTINUE");
        continueBTN = tempGO.GetComponent<UIButton>();
        continueBTN.scriptWithMethodToInvoke = this;
        // Continue and retry reuse the small confirm path, so they report through
        // targetConfirmFunc. Skip reuses the small cancel path and targetCancelFunc.
        continueBTN.methodToInvoke = "OnSmallConfirm";
		
		tempGO = Utils.FindChildByName(buttonGO, "BTN_RETRY");
        retryBTN = tempGO.GetComponent<UIButton>();
        retryBTN.scriptWithMethodToInvoke = this;
        retryBTN.methodToInvoke = "OnSmallConfirm";
		
		tempGO = Utils.FindChildByName(buttonGO, "BTN_SKIP");
        skipBTN = tempGO.GetComponent<UIButton>();
        skipBTN.scriptWithMethodToInvoke = this;
        skipBTN.methodToInvoke = "OnSmallCancel";
		
		tempGO = Utils.FindChildByName(buttonGO, "BTN_CONTINUE_XLARGE");
        largeContinueBTN = tempGO.GetComponent<UIButton>();
        largeContinueBTN.scriptWithMethodToInvoke = this;
        largeContinueBTN.methodToInvoke = "OnSmallConfirm";
		
		tempGO = Utils.FindChildByName(buttonGO, "BTN_RETRY_XLARGE");
        largeRetryBTN = tempGO.GetComponent<UIButton>();
        largeRetryBTN.scriptWithMethodToInvoke = this;
        largeRetryBTN.methodToInvoke = "OnSmallConfirm";
		
		tempGO = Utils.FindChildByName(buttonGO, "BTN_SKIP_XLARGE");
        largeSkipBTN = tempGO.GetComponent<UIButton>();
        largeSkipBTN.scriptWithMethodToInvoke = this;
        largeSkipBTN.methodToInvoke = "OnSmallCancel";

		//RR Controls
		GameObject singleInput = Utils.FindChildByName(popupInputGO, "INPUT_AREA");
		AddNavButton(cancelBTN.gameObject, null, new GameObject[] {confirmBTN.gameObject}, new GameObject[] { singleInput }, null, "OnCancel", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(confirmBTN.gameObject, new GameObject[] {cancelBTN.gameObject}, null, new GameObject[] { singleInput }, null, "OnConfirm", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(smCancelBTN.gameObject, null, new GameObject[] {smConfirmBTN.gameObject}, null, null, "OnSmallCancel", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(smConfirmBTN.gameObject, new GameObject[] {smCancelBTN.gameObject}, null, null, null, "OnSmallConfirm", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		
		AddNavButton(noBTN.gameObject, null, new GameObject[] {yesBTN.gameObject}, null, null, "OnNo", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(yesBTN.gameObject, new GameObject[] {noBTN.gameObject}, null, null, null, "OnYes", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		
		AddNavButton(retryBTN.gameObject, new GameObject[] {skipBTN.gameObject}, null, null, null, "OnSmallConfirm", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(skipBTN.gameObject, null, new GameObject[] {retryBTN.gameObject}, null, null, "OnSmallCancel", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(continueBTN.gameObject, null, null, null, null, "OnSmallConfirm", NavigationAction.HighLightItem, NavigationAction.HighLightItem);

		AddNavButton(largeRetryBTN.gameObject, new GameObject[] {largeSkipBTN.gameObject}, null, null, null, "OnSmallConfirm", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(largeSkipBTN.gameObject, null, new GameObject[] {largeRetryBTN.gameObject}, null, null, "OnSmallCancel", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		AddNavButton(largeContinueBTN.gameObject, null, null, null, null, "OnSmallConfirm", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
	}
	
	/// <summary>
	/// Builds the reward panel on demand from the OFFER_WALL_ prefab and wires its three buttons,
	/// doing nothing while a panel already exists. Its close button gets the same doubled touch
	/// scale as the other close buttons.
	/// </summary>
	void ConfigOfferWall()
	{
		if(popupRewardGo == null)
		{
			popupRewardGo = CreatePrefabInstance("OFFER_WALL_");
			
			Utils.TrySetButtonCallback(popupRewardGo.transform, "BTN_WALL", this, "OnRewardWall");
			Utils.TrySetButtonCallback(popupRewardGo.transform, "BTN_VIDEO", this, "OnRewardVideo");
			Utils.TrySetButtonCallback(popupRewardGo.transform, "BTN_CLOSE", this, "OnRewardClose");
			Utils.TrySetButtonTouchScale(popupRewardGo.transform, "BTN_CLOSE", new Vector3(2,2,0));
			
			UIButton rewardWall = popupRewardGo.transform.FindChild ("BTN_WALL").GetComponent<UIButton>();
			UIButton rewardVideo = popupRewardGo.transform.FindChild ("BTN_VIDEO").GetComponent<UIButton>();
			UIButton rewardClose = popupRewardGo.transform.FindChild ("BTN_CLOSE").GetComponent<UIButton>();
			
			AddNavButton(rewardVideo.gameObject, null, new GameObject[] {rewardWall.gameObject}, new GameObject[] {rewardClose.gameObject}, null, "OnRewardVideo", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			AddNavButton(rewardWall.gameObject, new GameObject[] {rewardVideo.gameObject}, null, new GameObject[] {rewardClose.gameObject}, null, "OnRewardWall", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			AddNavButton(rewardClose.gameObject, null, null, null, new GameObject[] {rewardWall.gameObject}, "OnRewardClose", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		}
	}
	
	/// <summary>
	/// Removes the reward panel. It is called after any reward choice, on back presses and from
	/// HidePopup, so ShowRewardPopup builds a fresh panel next time.
	/// </summary>
	void DestroyOfferWall()
	{
		if(popupRewardGo != null)
		{
			Destroy(popupRewardGo);
			popupRewardGo = null;
		}
	}
	
	/// <summary>
	/// Wires the input area to OnEditName, which only raises the keyboard request flag, and caches
	/// the label that shows the typed name.
	/// </summary>
	void ConfigSingleInput()
	{
		GameObject tempGO = null;
        tempGO = Utils.FindChildByName(popupInputGO, "INPUT_AREA");
        inputArea = tempGO.GetComponent<UIButton>();
        inputArea.scriptWithMethodToInvoke = this;
        inputArea.methodToInvoke = "OnEditName";
		AddNavButton(inputArea.gameObject, null, null, null, new GameObject[] { confirmBTN.gameObject }, "OnEditName", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		tempGO = Utils.FindChildByName(popupInputGO, "INPUT_TEXT");
        singleInputText = tempGO.GetComponent<SpriteText>();
		
		tempGO = Utils.FindChildByName(popupInputGO, "TITLE_TEXT");
	}
	
	/// <summary>
	/// Caches the large panel's background, close button and labels. The close button is registered
	/// for navigation with no callback; its click target is set later by the Show methods that
	/// display it.
	/// </summary>
	void ConfigLargeOne()
	{
		GameObject tempGO = null;
        tempGO = Utils.FindChildByName(popupLargeGO, "BG_LAYER");
        lBGLayer = tempGO.GetComponent<UIButton>();
        
		tempGO = Utils.FindChildByName(popupLargeGO, "BTN_CLOSE");
        lCloseBtn = tempGO.GetComponent<UIButton>();
		lCloseBtn.touchScaleFactor = new Vector3(2,2,0);
		AddNavButton(lCloseBtn.gameObject, null, null, null, null, null, NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        tempGO = Utils.FindChildByName(popupLargeGO, "TITLE_TEXT");
        largeTitleText = tempGO.GetComponent<SpriteText>();

		tempGO = Utils.FindChildByName(popupLargeGO, "PTS_TEXT");
        largePtsText = tempGO.GetComponent<SpriteText>();

		tempGO = Utils.FindChildByName(popupLargeGO, "BODY_TEXT");
        largeBodyText = tempGO.GetComponent<SpriteText>();
	}
	
	/// <summary>
	/// Same layout as the large panel without the points label. sCloseBtn's click target is
	/// assigned by the small info Show methods.
	/// </summary>
	void ConfigSmallOne()
	{
		GameObject tempGO = null;
        tempGO = Utils.FindChildByName(popupSmallGO, "BG_LAYER");
        sBGLayer = tempGO.GetComponent<UIButton>();

		tempGO = Utils.FindChildByName(popupSmallGO, "BTN_CLOSE");
        sCloseBtn = tempGO.GetComponent<UIButton>();
		sCloseBtn.touchScaleFactor = new Vector3(2,2,0);
		AddNavButton(sCloseBtn.gameObject, null, null, null, null, null, NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        tempGO = Utils.FindChildByName(popupSmallGO, "TITLE_TEXT");
        smallTitleText = tempGO.GetComponent<SpriteText>();

		tempGO = Utils.FindChildByName(popupSmallGO, "BODY_TEXT");
        smallBodyText = tempGO.GetComponent<SpriteText>();
	}

	/// <summary>
	/// Caches the extra-large panel, which the tutorial Show methods use when isLargePopup is true.
	/// </summary>
	void ConfigXLargeOne()
	{
		GameObject tempGO = null;

		tempGO = Utils.FindChildByName(popupXLargeGO, "BTN_CLOSE");
        xlCloseBtn = tempGO.GetComponent<UIButton>();
		xlCloseBtn.touchScaleFactor = new Vector3(2,2,0);
		AddNavButton(xlCloseBtn.gameObject, null, null, null, null, null, NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        tempGO = Utils.FindChildByName(popupXLargeGO, "BG_LAYER");
        xlBGLayer = tempGO.GetComponent<UIButton>();

        tempGO = Utils.FindChildByName(popupXLargeGO, "TITLE_TEXT");
        xlargeTitleText = tempGO.GetComponent<SpriteText>();

		tempGO = Utils.FindChildByName(popupXLargeGO, "BODY_TEXT");
        xlargeBodyText = tempGO.GetComponent<SpriteText>();
	}
	
	void ConfigTwitter()
	{
		GameObject tempGO = null;
		
		tempGO = Utils.FindChildByName(popupTwitterGO, "INPUT_NAME_AREA");
        userNameBTN = tempGO.GetComponent<UIButton>();
        userNameBTN.scriptWithMethodToInvoke = this;
        userNameBTN.methodToInvoke = "OnNameOpen";
		
		tempGO = Utils.FindChildByName(popupTwitterGO, "INPUT_PWD_AREA");
        pwdBTN = tempGO.GetComponent<UIButton>();
        pwdBTN.scriptWithMethodToInvoke = this;
        pwdBTN.methodToInvoke = "OnPwdOpen";
		
		tempGO = Utils.FindChildByName(popupTwitterGO, "NAME_INPUT_TEXT");
        userNameText = tempGO.GetComponent<SpriteText>();
		
		tempGO = Utils.FindChildByName(popupTwitterGO, "PWD_INPUT_TEXT");
        pwdText = tempGO.GetComponent<SpriteText>();
		
		tempGO = Utils.FindChildByName(popupTwitterGO, "CHECK_MARK");
        rememberInfo = tempGO.GetComponent<UIStateToggleBtn>();
		rememberInfo.scriptWithMethodToInvoke = this;
		rememberInfo.methodToInvoke = "OnToggleMark";
		
		SyncToggleMark();
	}
	
    /// <summary>
    /// Hides everything without running any stored callback or raising onPopupDone, unlike the
    /// button handlers. The reward panel is destroyed and the back-key guard is reset.
    /// </summary>
    public void HidePopup()
    {
		DestroyOfferWall();
		m_hideClose = false;
		isActive = false;
        this.prefabGO.SetActive(false);
    }

    /// <summary>
    /// Replaces the small body text only while a dialog is open. Unlike the Show methods, it does
    /// not prepend a newline.
    /// </summary>
    public void UpdateInfoText(string bodyText)
    {
        if (isActive)
        {
            smallBodyText.Text = bodyText;
        }
    }

	/// <summary>
	/// Small dialog closed by its X or, unless hideClose is set, by tapping the background; both
	/// end in OnDone and targetDone. With hideClose true the background does nothing, the X is
	/// hidden and back presses are swallowed. The dialog then stays until code calls HidePopup or
	/// another Show method.
	/// </summary>
	public void ShowInfoPopup(string txtMsg, string title, MonoBehaviour callBackMono, string onDone, bool hideClose = false)
	{//small popup
		isActive = true;
		
		// The Show methods start body text with a newline, so a message of Saved is drawn as an
		// empty line followed by Saved.
		smallBodyText.Text = "\n" + txtMsg;
		smallTitleText.Text = title;
		targetDone = onDone;
		targetMono = callBackMono;
	    prefabGO.SetActive(true);
	    popupInputGO.SetActive(false);
	    popupSmallGO.SetActive(true);
		popupXLargeGO.SetActive(false);
	    popupLargeGO.SetActive(false);
		popupPurchaseGO.SetActive(false);
		// The reward panel exists only between ShowRewardPopup and its teardown, hence the null
		// check.
		if(popupRewardGo != null)
			popupRewardGo.SetActive(false);
		
		sCloseBtn.gameObject.SetActive(true);

		m_hideClose = hideClose;
		if(m_hideClose)
		{
			sBGLayer.scriptWithMethodToInvoke = null;
			sBGLayer.methodToInvoke = string.Empty;

			sCloseBtn.gameObject.SetActive(false);
       	}
		else
		{
			sBGLayer.scriptWithMethodToInvoke = this;
			sBGLayer.methodToInvoke = "OnDone";		
		}

		currentPopUp = PopupType.InfoPopup;
        sCloseBtn.scriptWithMethodToInvoke = this;
        sCloseBtn.methodToInvoke = "OnDone";

		// No action buttons are shown, so the dialog is dismissed only through OnDone. Back
		// presses also route to OnDone because m_currentButton becomes None.
		ActiveButton(eActiveButton.None);

		// Navigation focus is set up only while a controller is active; touch-only play gets none.
		if (RRInput.AnyActiveController())
		{
			FindNextNav();
		}

		if(onPopupOpen != null)
			onPopupOpen();
	}
	
	//This shows a popup with an X so you can close it instead of a visible button
	public void ShowSmallInfoPopup(string txtMsg, string title, MonoBehaviour callBackMono = null, string onDone = null, bool onlyClose = false)
	{//small popup
		// Works like ShowInfoPopup with hideClose false. When onlyClose is true, the background
		// layer's callback is left untouched and keeps whatever an earlier Show call assigned. The
		// X always closes through OnDone.
		m_hideClose = false;
		isActive = true;
		
		smallBodyText.Text = "\n" + txtMsg;
		smallTitleText.Text = title;
		targetDone = onDone;
		targetMono = callBackMono;
	    prefabGO.SetActive(true);
	    popupInputGO.SetActive(false);
	    popupSmallGO.SetActive(true);
		popupXLargeGO.SetActive(false);
	    popupLargeGO.SetActive(false);
		popupPurchaseGO.SetActive(false);
		if(popupRewardGo != null)
			popupRewardGo.SetActive(false);
		
		sCloseBtn.gameObject.SetActive(true);
		if(!onlyClose)
		{
			sBGLayer.scriptWithMethodToInvoke = this;
			sBGLayer.methodToInvoke = "OnDone";
		}
		currentPopUp = PopupType.InfoPopup;
		
		sCloseBtn.scriptWithMethodToInvoke = this;
        sCloseBtn.methodToInvoke = "OnDone";
		
		ActiveButton(eActiveButton.None);

		if (RRInput.AnyActiveController())
		{
			FindNextNav();
		}
		
		if(onPopupOpen != null)
			onPopupOpen();
	}
	
	/// <summary>
	/// Two-button small query. smConfirmBTN and smCancelBTN reach OnSmallConfirm and OnSmallCancel,
	/// which send targetConfirmFunc and targetCancelFunc. A null onCancel simply closes the dialog,
	/// and a back press takes the cancel path.
	/// </summary>
	public void ShowSmallConfirmPopup(string txtMsg, string title, MonoBehaviour callBackMono, string onConfirm, string onCancel = null)
	{//Yes No
		m_hideClose = false;
		isActive = true;
		smallBodyText.Text = "\n" + txtMsg;
		smallTitleText.Text = title;
		targetMono = callBackMono;
		targetConfirmFunc = onConfirm;
		targetCancelFunc = onCancel;

		currentPopUp = PopupType.QueryPopUp;
		
		// Background taps are disabled, so the choice must come from a button.
		sBGLayer.scriptWithMethodToInvoke = null;
		sBGLayer.methodToInvoke = null;
		
	    prefabGO.SetActive(true);
	    popupInputGO.SetActive(false);
	    popupSmallGO.SetActive(true);
		popupXLargeGO.SetActive(false);
	    popupLargeGO.SetActive(false);
		popupPurchaseGO.SetActive(false);
		if(popupRewardGo != null)
			popupRewardGo.SetActive(false);
		
		sCloseBtn.gameObject.SetActive(false);
		
		ActiveButton(eActiveButton.SmallConfirm);

		if (RRInput.AnyActiveController())
		{
			FindNextNav();
		}
		
		if(onPopupOpen != null)
			onPopupOpen();
	}
	
	/// <summary>
	/// Yes/No variant. The answer arrives through OnYes or OnNo with targetYesFunc or targetNoFunc,
	/// and a back press counts as No.
	/// </summary>
	public void ShowSmallYesNoPopup(string txtMsg, string title, MonoBehaviour callBackMono, string onYes, string onNo)
	{//Yes No
		m_hideClose = false;
		isActive = true;
		smallBodyText.Text = "\n" + txtMsg;
		smallTitleText.Text = title;
		targetMono = callBackMono;
		targetYesFunc = onYes;
		targetNoFunc = onNo;

		currentPopUp = PopupType.QueryPopUp;
		
		sBGLayer.scriptWithMethodToInvoke = null;
		sBGLayer.methodToInvoke = null;
		
	    prefabGO.SetActive(true);
	    popupInputGO.SetActive(false);
	    popupSmallGO.SetActive(true);
		popupXLargeGO.SetActive(false);
	    popupLargeGO.SetActive(false);
		popupPurchaseGO.SetActive(false);
		if(popupRewardGo != null)
			popupRewardGo.SetActive(false);
		
		sCloseBtn.gameObject.SetActive(false);
		
		ActiveButton(eActiveButton.YesNo);

		if (RRInput.AnyActiveController())
		{
			FindNextNav();
		}
		
		if(onPopupOpen != null)
			onPopupOpen();
	}
		
	/// <summary>
	/// Tutorial result dialog in the large or extra-large panel. onYes and onNo are stored as the
	/// confirm and cancel callbacks because retry and skip reuse OnSmallConfirm and OnSmallCancel.
	/// A back press maps TutorialFail to OnSmallCancel and TutorialFailLarge to OnCancel; both send
	/// targetCancelFunc, so onNo runs either way.
	/// </summary>
	public void ShowTutorialFailPopup(string txtMsg, string title, MonoBehaviour callBackMono, string onYes, string onNo, bool isLargePopup)
	{//Yes No
		m_hideClose = false;
		isActive = true;
		
		if(isLargePopup)
		{
			xlargeBodyText.Text = "\n" + txtMsg;
			xlargeTitleText.Text = title;
		}else
		{
			largeBodyText.Text = "\n" + txtMsg;
			largeTitleText.Text = title;
			largeCostText.gameObject.SetActive(false);
		}
		
		targetMono = callBackMono;
		targetConfirmFunc = onYes;
		targetCancelFunc = onNo;

		currentPopUp = PopupType.QueryPopUp;
		if(isLargePopup)
		{
			xlBGLayer.scriptWithMethodToInvoke = null;
			xlBGLayer.methodToInvoke = null;
		}else
		{
			lBGLayer.scriptWithMethodToInvoke = null;
			lBGLayer.methodToInvoke = null;
		}
		
		prefabGO.SetActive(true);
		popupInputGO.SetActive(false);
		popupSmallGO.SetActive(false);
		popupPurchaseGO.SetActive(false);
		if(popupRewardGo != null)
			popupRewardGo.SetActive(false);
		
		if(isLargePopup)
		{
			popupXLargeGO.SetActive(true);
			popupLargeGO.SetActive(false);
		}else
		{
			popupXLargeGO.SetActive(false);
			popupLargeGO.SetActive(true);
		}
		
		// The close buttons of both panels are hidden, so only the retry and skip pair can close
		// the dialog.
		lCloseBtn.gameObject.SetActive(false);
		xlCloseBtn.gameObject.SetActive(false);
		
		if (isLargePopup)
		{
			ActiveButton(eActiveButton.TutorialFailLarge);
		}
		else
		{
			ActiveButton(eActiveButton.TutorialFail);
		}

		if (RRInput.AnyActiveController())
		{
			FindNextNav();
		}

		if(onPopupOpen != null)
			onPopupOpen();
	}
	
	/// <summary>
	/// Same routing as the fail dialog, but ActiveButton shows only a continue button, which sends
	/// onYes. onNo is reached only by a back press, through OnSmallCancel for the large form or
	/// OnCancel for the extra-large form.
	/// </summary>
	public void ShowTutorialSuccessPopup(string txtMsg, string title, MonoBehaviour callBackMono, string onYes, string onNo, bool isLargePopup)
	{//Yes No
		m_hideClose = false;
		isActive = true;
		
		if(isLargePopup)
		{
			xlargeBodyText.Text = "\n" + txtMsg;
			xlargeTitleText.Text = title;
		}else
		{
			largeBodyText.Text = "\n" + txtMsg;
			largeTitleText.Text = title;
			largeCostText.gameObject.SetActive(false);
		}
		
		targetMono = callBackMono;
		targetConfirmFunc = onYes;
		targetCancelFunc = onNo;

		currentPopUp = PopupType.QueryPopUp;
		if(isLargePopup)
		{
			xlBGLayer.scriptWithMethodToInvoke = null;
			xlBGLayer.methodToInvoke = null;
		}else
		{
			lBGLayer.scriptWithMethodToInvoke = null;
			lBGLayer.methodToInvoke = null;
		}
		
		prefabGO.SetActive(true);
		popupInputGO.SetActive(false);
		popupSmallGO.SetActive(false);
		popupPurchaseGO.SetActive(false);
		if(popupRewardGo != null)
			popupRewardGo.SetActive(false);
		
		if(isLargePopup)
		{
			popupXLargeGO.SetActive(true);
			popupLargeGO.SetActive(false);
		}else
		{
			popupXLargeGO.SetActive(false);
			popupLargeGO.SetActive(true);
		}
		
		lCloseBtn.gameObject.SetActive(false);
		xlCloseBtn.gameObject.SetActive(false);
		
		if (isLargePopup)
		{
			ActiveButton(eActiveButton.TutorialSuccessLarge);
		}
		else
		{
			ActiveButton(eActiveButton.TutorialSuccess);
		}

		if (RRInput.AnyActiveController())
		{
			FindNextNav();
		}
		
		if(onPopupOpen != null)
			onPopupOpen();
	}
	
	/// <summary>
	/// Info dialog in the large or extra-large panel. The background and the visible close button
	/// both end in OnDone and targetDone.
	/// </summary>
	public void ShowTutorialInfoPopup(string txtMsg, string title, MonoBehaviour callBackMono, string onDone, bool isLargePopup)
	{
		m_hideClose = false;
		isActive = true;
		
		if(isLargePopup)
		{
			xlargeBodyText.Text = "\n" + txtMsg;
			xlargeTitleText.Text = title;
		}else
		{
			largeBodyText.Text = "\n" + txtMsg;
			largeTitleText.Text = title;
		}
		
		targetDone = onDone;
		targetMono = callBackMono;
		
		if(isLargePopup)
		{
			xlBGLayer.scriptWithMethodToInvoke = this;
	        xlBGLayer.methodToInvoke = "OnDone";
		}else
		{
			lBGLayer.scriptWithMethodToInvoke = this;
	        lBGLayer.methodToInvoke = "OnDone";
		}
		
		//hide points for now
		largePtsText.gameObject.SetActive(false);
		largeCostText.gameObject.SetActive(false);
		
	    prefabGO.SetActive(true);
	    popupInputGO.SetActive(false);
	    popupSmallGO.SetActive(false);
		popupPurchaseGO.SetActive(false);
		if(popupRewardGo != null)
			popupRewardGo.SetActive(false);
		
		// Only the close button of the panel being shown is enabled and wired to OnDone.
		if(isLargePopup)
		{
			popupXLargeGO.SetActive(true);
			popupLargeGO.SetActive(false);
			
			lCloseBtn.gameObject.SetActive(false);
			xlCloseBtn.gameObject.SetActive(true);
			
			xlCloseBtn.scriptWithMethodToInvoke = this;
       		xlCloseBtn.methodToInvoke = "OnDone";
		}else
		{
			popupXLargeGO.SetActive(false);
			popupLargeGO.SetActive(true);
			
			lCloseBtn.gameObject.SetActive(true);
			xlCloseBtn.gameObject.SetActive(false);
			
			lCloseBtn.scriptWithMethodToInvoke = this;
       		lCloseBtn.methodToInvoke = "OnDone";		
		}

		currentPopUp = PopupType.InfoPopup;

		ActiveButton(eActiveButton.None);

		if (RRInput.AnyActiveController())
		{
			FindNextNav();
		}

		if(onPopupOpen != null)
			onPopupOpen();
	}
	
	/// <summary>
	/// Large info dialog with an optional points line. A PTS of -1 hides the line; any other value
	/// is grouped with N0 for the current language and followed by the localized points label, so
	/// 12345 becomes 12,345 in a culture that groups with commas. The background and close button
	/// both end in OnDone.
	/// </summary>
	public void ShowLargeInfoPopup(string txtMsg, string title, MonoBehaviour callBackMono = null, string onDone = null, long PTS = -1)
	{
		m_hideClose = false;
		isActive = true;
	    largeBodyText.Text = "\n" + txtMsg;
        largeTitleText.Text = title;
		
		if (PTS == -1)
		{
			largePtsText.gameObject.SetActive(false);
		}
		else
		{
			largePtsText.gameObject.SetActive(true);
			largePtsText.Text = PTS.ToString("N0", Language.GetCultureForCurrentLanguage()) + " " + Language.Get("leaderboards_pts");
		}
		
		targetDone = onDone;
		targetMono = callBackMono;
	    prefabGO.SetActive(true);
	    popupInputGO.SetActive(false);
	    popupSmallGO.SetActive(false);
		popupXLargeGO.SetActive(false);
	    popupLargeGO.SetActive(true);
		popupPurchaseGO.SetActive(false);
		if(popupRewardGo != null)
			popupRewardGo.SetActive(false);
		
		currentPopUp = PopupType.InfoPopup;
		
        lBGLayer.scriptWithMethodToInvoke = this;
        lBGLayer.methodToInvoke = "OnDone";
		
		lCloseBtn.gameObject.SetActive(true);
        lCloseBtn.scriptWithMethodToInvoke = this;
        lCloseBtn.methodToInvoke = "OnDone";

		largeCostText.gameObject.SetActive(false);
		
		ActiveButton(eActiveButton.None);

		if (RRInput.AnyActiveController())
		{
			FindNextNav();
		}

		if(onPopupOpen != null)
			onPopupOpen();
	}
	
	/// <summary>
	/// Large confirm/cancel query using cancelBTN and confirmBTN. OnConfirm passes textInput as the
	/// callback argument, so the receiver gets whatever text was last entered, or NAME if nothing
	/// was, even though no input field is shown. A back press runs OnCancel.
	/// </summary>
	public void ShowLargeConfirmPopup(string txtMsg, string title, MonoBehaviour callBackMono, string onConfirm, string onCancel)
	{//Confirm cancel
		m_hideClose = false;
		isActive = true;
	    largeBodyText.Text = "\n" + txtMsg;
        largeTitleText.Text = title;
		// Blanks any points text left over from ShowLargeInfoPopup.
		largePtsText.Text = string.Empty;
		largeCostText.gameObject.SetActive(false);
		
		targetMono = callBackMono;
		targetConfirmFunc = onConfirm;
		targetCancelFunc = onCancel;
		
		lBGLayer.scriptWithMethodToInvoke = null;
        lBGLayer.methodToInvoke = null;
		
		currentPopUp = PopupType.QueryPopUp;

	    prefabGO.SetActive(true);
	    popupInputGO.SetActive(false);
	    popupSmallGO.SetActive(false);
		popupXLargeGO.SetActive(false);
	    popupLargeGO.SetActive(true);
		popupPurchaseGO.SetActive(false);
		if(popupRewardGo != null)
			popupRewardGo.SetActive(false);
		
		lCloseBtn.gameObject.SetActive(false);

		ActiveButton(eActiveButton.NormalConfirm);

		if (RRInput.AnyActiveController())
		{
			FindNextNav();
		}

		if(onPopupOpen != null)
			onPopupOpen();
	}	

	/// <summary>
	/// Large Yes/No query with an optional price line. With showPrice, the localized cost template
	/// is filled with the price grouped by N0, so 1500 gives 1,500 in a comma-grouping culture.
	/// Otherwise the cost label is hidden so an earlier price does not linger.
	/// </summary>
	public void ShowLargeYesNoPopup(string txtMsg, string title, MonoBehaviour callBackMono, string onYes, string onNo = null, bool showPrice = false, int price = 0)
	{//yes
		m_hideClose = false;
		isActive = true;
	    largeBodyText.Text = "\n" + txtMsg;
        largeTitleText.Text = title;
		largePtsText.Text = string.Empty;
		
		targetMono = callBackMono;
		targetYesFunc = onYes;
		targetNoFunc = onNo;
		
		currentPopUp = PopupType.QueryPopUp;

	    prefabGO.SetActive(true);
	    popupInputGO.SetActive(false);
	    popupSmallGO.SetActive(false);
		popupXLargeGO.SetActive(false);
	    popupLargeGO.SetActive(true);
		popupPurchaseGO.SetActive(false);
		if(popupRewardGo != null)
			popupRewardGo.SetActive(false);
		
		lBGLayer.scriptWithMethodToInvoke = null;
		lBGLayer.methodToInvoke = null;
		
		if(showPrice)
		{
			largeCostText.gameObject.SetActive(true);
			largeCostText.Text = string.Format(Language.Get("popup_cost_text"), price.ToString("N0", Language.GetCultureForCurrentLanguage()));
		}else
		{
			largeCostText.gameObject.SetActive(false);
		}
		
		lCloseBtn.gameObject.SetActive(false);

		ActiveButton(eActiveButton.YesNo);

		if (RRInput.AnyActiveController())
		{
			FindNextNav();
		}

		if(onPopupOpen != null)
			onPopupOpen();
	}
	
	/// <summary>
	/// Purchase panel that shares the Yes/No buttons and callbacks. After the price is written,
	/// SpriteTextUpdateText is sent to the label's GameObject; DontRequireReceiver keeps this
	/// silent when no component handles it.
	/// </summary>
	public void ShowPurchaseMoney(MonoBehaviour callBackMono, string onYes, string onNo, int price)
	{//yes
		m_hideClose = false;
		isActive = true;
	    
		targetMono = callBackMono;
		targetYesFunc = onYes;
		targetNoFunc = onNo;
		
		currentPopUp = PopupType.QueryPopUp;

	    prefabGO.SetActive(true);
	    popupInputGO.SetActive(false);
	    popupSmallGO.SetActive(false);
		popupXLargeGO.SetActive(false);
	    popupLargeGO.SetActive(false);
		popupPurchaseGO.SetActive(true);
		if(popupRewardGo != null)
			popupRewardGo.SetActive(false);

		purchaseCostText.Text = string.Format(Language.Get("popup_cost_text"), price.ToString("N0", Language.GetCultureForCurrentLanguage()));
		purchaseCostText.gameObject.SendMessage ("SpriteTextUpdateText", SendMessageOptions.DontRequireReceiver);

		ActiveButton(eActiveButton.YesNo);

		if (RRInput.AnyActiveController())
		{
			FindNextNav();
		}

		if(onPopupOpen != null)
			onPopupOpen();
	}
	
	/// <summary>
	/// Reward offer panel. The wall button sends onSeeOffer through targetYesFunc, and the video
	/// button sends onGetExp through targetNoFunc. targetDone is nulled, so the close button only
	/// closes and logs. Because m_currentButton is None, a back press ends in OnDone after
	/// DestroyOfferWall.
	/// </summary>
	public void ShowRewardPopup(MonoBehaviour callBackMono, string onGetExp, string onSeeOffer)
	{
		m_hideClose = false;
		isActive = true;
		
		targetMono = callBackMono;
		targetYesFunc = onSeeOffer;
		targetNoFunc = onGetExp;
		targetDone = null;
		
		prefabGO.SetActive(true);
	    popupInputGO.SetActive(false);
	    popupSmallGO.SetActive(false);
		popupXLargeGO.SetActive(false);
	    popupLargeGO.SetActive(false);
		popupPurchaseGO.SetActive(false);
		
		// An existing panel is reused; otherwise ConfigOfferWall builds one.
		if(popupRewardGo != null)
			popupRewardGo.SetActive(true);
		else
			ConfigOfferWall();
		
		currentPopUp = PopupType.QueryPopUp;
		ActiveButton(eActiveButton.None);
		
		if (RRInput.AnyActiveController())
		{
			FindNextNav();
		}

		if(onPopupOpen != null)
			onPopupOpen();
	}
	
	
	//Twitter Functions
	
	public void ShowTwitterLogIn(MonoBehaviour callBackMono, string onConfirm, string onCancel)
	{
		// Login form whose buttons run through the shared confirm and cancel handlers. targetMono
		// is this controller, and the target names point at OnTwitterConfirm and OnTwitterCancel,
		// which then report to twCallBackMono. The saved name and password come from
		// PlayerPrefsExt with NAME and PASSWORD as defaults, and the keyboard opens on the name.
		m_hideClose = false;
		isTwitterInput = true;
		
		string savedName = PlayerPrefsExt.GetString(CONST.KEY_TWITTER_NAME, "NAME");
		string savedPwd = PlayerPrefsExt.GetString(CONST.KEY_TWITTER_PWD, "PASSWORD");
		
		openKeyBoard = true;
		textInput = savedName;
		userNameText.Text = savedName;
		pwdText.Text = savedPwd;
		twCallBackMono = callBackMono;
		twConfirmCallBack = onConfirm;
		twCancelCallBack = onCancel;
		targetMono = this;
		targetConfirmFunc = "OnTwitterConfirm";
		targetCancelFunc = "OnTwitterCancel";
		
		prefabGO.SetActive(true);
	    popupInputGO.SetActive(false);
	    popupSmallGO.SetActive(false);
		popupXLargeGO.SetActive(false);
	    popupLargeGO.SetActive(false);
		popupPurchaseGO.SetActive(false);
		if(popupRewardGo != null)
			popupRewardGo.SetActive(false);
		
		lCloseBtn.gameObject.SetActive(false);
		ActiveButton(eActiveButton.NormalConfirm);
	}

	/// <summary>
	/// Reloads the saved name into textInput and the label, then asks FixedUpdate to open the
	/// keyboard on it.
	/// </summary>
	void OnNameOpen()
	{
		PlaySoundById(UISound.CLICK_SOUND);
		textInput = PlayerPrefsExt.GetString(CONST.KEY_TWITTER_NAME, "NAME");
		userNameText.Text = textInput;
		openKeyBoard = true;
	}

	void OnPwdOpen()
	{
		PlaySoundById(UISound.CLICK_SOUND);
		textInput = PlayerPrefsExt.GetString(CONST.KEY_TWITTER_PWD, "PASSWORD");
		pwdText.Text = textInput;
		openKeyBoard = true;
	}
	
	/// <summary>
	/// Flips the stored remember setting between 0 and 1, treating an unset value as 1, so the
	/// first tap stores 0. SyncToggleMark then redraws the check mark.
	/// </summary>
	void OnToggleMark()
	{
		PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
		int rememberTwitter = PlayerPrefsExt.GetInt(CONST.KEY_REMEMBER_TWITTER_INFO, 1);
		rememberTwitter = rememberTwitter == 0 ? 1 : 0;
		
		PlayerPrefsExt.SetInt(CONST.KEY_REMEMBER_TWITTER_INFO, rememberTwitter);
		SyncToggleMark();
	}
	
	/// <summary>
	/// ON is shown only for a stored value of exactly 1; any other value shows OFF.
	/// </summary>
	void SyncToggleMark()
	{
		int rememberTwitter = PlayerPrefsExt.GetInt(CONST.KEY_REMEMBER_TWITTER_INFO, 1);
		
		if(rememberTwitter == 1)
			rememberInfo.SetToggleState("ON");
		else
			rememberInfo.SetToggleState("OFF");
	}
	
	/// <summary>
	/// Hides prefab children through their Hide method, then sends the confirm callback one string
	/// with name and password joined by a comma, so name ab and password cd yield ab,cd. Saved
	/// preferences take precedence; the labels are used only as defaults when no value is stored.
	/// </summary>
	void OnTwitterConfirm(){
		PlaySoundById(UISound.CLICK_SOUND);
		prefabGO.BroadcastMessage("Hide", true, SendMessageOptions.DontRequireReceiver);
		if(twCallBackMono != null && twConfirmCallBack != null)
		{
			string newName = PlayerPrefsExt.GetString(CONST.KEY_TWITTER_NAME, userNameText.Text);
			string newPwd = PlayerPrefsExt.GetString(CONST.KEY_TWITTER_PWD, pwdText.Text);
			twCallBackMono.SendMessage(twConfirmCallBack, newName + "," + newPwd);
		}
	}
	
	/// <summary>
	/// Does the same hiding as OnTwitterConfirm, then sends the cancel callback with no argument.
	/// </summary>
	void OnTwitterCancel(){
		PlaySoundById(UISound.CLICK_SOUND);
		prefabGO.BroadcastMessage("Hide", true, SendMessageOptions.DontRequireReceiver);
		if(twCallBackMono != null && twCancelCallBack != null)	
			twCallBackMono.SendMessage(twCancelCallBack);
	}
	
	/// <summary>
	/// Name, email or friend-name entry in the single-input panel. The starting text is uppercased,
	/// and the keyboard opens on the next FixedUpdate unless aOpenKeyboard is false. m_hideClose is
	/// set so back presses cannot dismiss the entry. The answer arrives through OnConfirm with the
	/// edited text, or through OnCancel.
	/// </summary>
	public void TakeUserName(string txtMsg, MonoBehaviour callBackMono, string yesCallBack, string cancelCallBack, bool hideCancel = false, bool isEmail = false, bool isFriend = false, bool aOpenKeyboard = true)
	{
		Debug.Log("TakeUserName --->>>>>");
		isActive = true;
		isTwitterInput = false;
		m_hideClose = true;
		textInput = txtMsg.ToUpper();

		openKeyBoard = aOpenKeyboard;

		singleInputText.Text = textInput.ToUpper(); 

		
		targetMono = callBackMono;
		targetConfirmFunc = yesCallBack;
		targetCancelFunc = cancelCallBack;
		currentPopUp = PopupType.InputPopup;
		
	    prefabGO.SetActive(true);
	    popupInputGO.SetActive(true);
	    popupSmallGO.SetActive(false);
		popupXLargeGO.SetActive(false);
	    popupLargeGO.SetActive(false);
		popupPurchaseGO.SetActive(false);
		if(popupRewardGo != null)
			popupRewardGo.SetActive(false);

		ActiveButton(eActiveButton.NormalConfirm);

        // ActiveButton has just shown cancelBTN, so hiding it must come after that call. It stays
        // hidden until the next ActiveButton call.
        if (hideCancel)
        {
            cancelBTN.gameObject.SetActive(false);
        }

		string bodyTextDesc = "popup_new_profile_text";
		string titleTextDesc = "popup_title_profile_name";
		
		// Email takes precedence when both isEmail and isFriend are set; with neither, the
		// profile-name texts are used.
		if(isEmail)
		{
			bodyTextDesc = "profile_email_desc";
			titleTextDesc = "profile_email_info";
		}
		else if(isFriend)
		{
			bodyTextDesc = "mm_text_friend_name_desc";
			titleTextDesc = "mm_private";
		}

		// FixedUpdate applies this limit: 100 characters for an email, 12 for names.
		if(isEmail)
		{
			maxTextLength = 100;
		}else
		{
			maxTextLength = 12;
		}

		// The title and body of the input panel are looked up by name on each call and filled from
		// Language.Get. The title's RRTextController is then told to refresh.
		SpriteText titleText = popupInputGO.transform.Find("TITLE_TEXT").GetComponent<SpriteText>();
		RRTextController titleTextCon = popupInputGO.transform.Find("TITLE_TEXT").GetComponent<RRTextController>();
		titleText.Text = Language.Get(titleTextDesc);
		titleTextCon.UpdateText();
        titleText = popupInputGO.transform.Find("BODY_TEXT").GetComponent<SpriteText>();
		titleTextCon = popupInputGO.transform.Find("BODY_TEXT").GetComponent<RRTextController>();
        titleText.Text = Language.Get(bodyTextDesc);

		// Controller focus starts on confirm, so one OK press accepts the prefilled text.
		if (RRInput.AnyActiveController())
		{
			SetNavBy(confirmBTN.gameObject);
		}

		if(onPopupOpen != null)
			onPopupOpen();
	}
	
	/// <summary>
	/// Replaces textInput wholesale; the next FixedUpdate trims it to maxTextLength.
	/// </summary>
	void OnTextChange(string text)
	{
		textInput = text;
	}

	/// <summary>
	/// Hides all twelve action buttons, then enables the pair or single button that belongs to the
	/// requested mode and resets each one's look with SetNormal. None leaves every action button
	/// hidden. The mode is stored in m_currentButton for the back-key mapping.
	/// </summary>
	void ActiveButton(eActiveButton activeButton)
	{
		cancelBTN.gameObject.SetActive(false);
        confirmBTN.gameObject.SetActive(false);
        smCancelBTN.gameObject.SetActive(false);
        smConfirmBTN.gameObject.SetActive(false);
        yesBTN.gameObject.SetActive(false);
        noBTN.gameObject.SetActive(false);
 		skipBTN.gameObject.SetActive(false);
        continueBTN.gameObject.SetActive(false);
        retryBTN.gameObject.SetActive(false);
		largeSkipBTN.gameObject.SetActive(false);
        largeContinueBTN.gameObject.SetActive(false);
        largeRetryBTN.gameObject.SetActive(false);
			
		switch(activeButton)
		{
			case eActiveButton.SmallConfirm:
				smCancelBTN.gameObject.SetActive(true);
       			smConfirmBTN.gameObject.SetActive(true);
				smCancelBTN.SendMessage("SetNormal", SendMessageOptions.DontRequireReceiver);
				smConfirmBTN.SendMessage("SetNormal", SendMessageOptions.DontRequireReceiver);
				break;
				
			case eActiveButton.NormalConfirm:
				cancelBTN.gameObject.SetActive(true);
		        confirmBTN.gameObject.SetActive(true);
				confirmBTN.SendMessage("SetNormal", SendMessageOptions.DontRequireReceiver);
				cancelBTN.SendMessage("SetNormal", SendMessageOptions.DontRequireReceiver);
				break;
			
			case eActiveButton.YesNo:
				yesBTN.gameObject.SetActive(true);
		        noBTN.gameObject.SetActive(true);
				yesBTN.SendMessage("SetNormal", SendMessageOptions.DontRequireReceiver);
				noBTN.SendMessage("SetNormal", SendMessageOptions.DontRequireReceiver);
				break;
			
			case eActiveButton.TutorialFail:
				skipBTN.gameObject.SetActive(true);
        		retryBTN.gameObject.SetActive(true);
				skipBTN.SendMessage("SetNormal", SendMessageOptions.DontRequireReceiver);
				retryBTN.SendMessage("SetNormal", SendMessageOptions.DontRequireReceiver);
				break;
			
			case eActiveButton.TutorialSuccess:
				continueBTN.gameObject.SetActive(true);
				continueBTN.SendMessage("SetNormal", SendMessageOptions.DontRequireReceiver);
				break;
			
			case eActiveButton.TutorialFailLarge:
				largeSkipBTN.gameObject.SetActive(true);
        		largeRetryBTN.gameObject.SetActive(true);
				largeSkipBTN.SendMessage("SetNormal", SendMessageOptions.DontRequireReceiver);
				largeRetryBTN.SendMessage("SetNormal", SendMessageOptions.DontRequireReceiver);
				break;
			
			case eActiveButton.TutorialSuccessLarge:
				largeContinueBTN.gameObject.SetActive(true);
				largeContinueBTN.SendMessage("SetNormal", SendMessageOptions.DontRequireReceiver);
				break;
		}
		
		m_currentButton = activeButton;
	}
	
	void OnEditName()
	{
		openKeyBoard = true;
	}

	void MakePopupActive()
	{
		isActive = true;
	}

	public bool IsPopupActive()
	{
		return isActive;
	}

    /// <summary>
    /// Close path for info dialogs. The popup is hidden and isActive cleared before the callback
    /// runs, so a callback that opens another dialog through a Show method keeps it open, and
    /// onPopupDone fires after that new dialog is up. DontRequireReceiver makes a misspelled or
    /// missing method name pass silently.
    /// </summary>
    void OnDone()
    {
		isActive = false;
        PlaySoundById(UISound.CLICK_SOUND);
        prefabGO.SetActive(false);
        if (targetMono != null && targetDone != null)
        {
            targetMono.SendMessage(targetDone, SendMessageOptions.DontRequireReceiver);
        }
        
        if(onPopupDone != null)
			onPopupDone();
    }

    /// <summary>
    /// Sends textInput with the confirm callback, so the receiving method can take the entered text
    /// as its argument. The other On... close handlers send no argument.
    /// </summary>
    void OnConfirm()
    {
		Debug.Log("OnConfirm -->>>");
		isActive = false;
        PlaySoundById(UISound.CLICK_SOUND);
        prefabGO.SetActive(false);
		Debug.Log(textInput);
        if (targetMono != null && targetConfirmFunc != null)
        {
            targetMono.SendMessage(targetConfirmFunc, textInput ,SendMessageOptions.DontRequireReceiver);
        }
		
		if(onPopupDone != null)
			onPopupDone();
    }

    /// <summary>
    /// Runs targetCancelFunc. It is also the back-key fallback for NormalConfirm and the two large
    /// tutorial modes.
    /// </summary>
    void OnCancel()
    {
		Debug.Log("OnCancel -->>>");
		isActive = false;
        PlaySoundById(UISound.CLICK_SOUND);
        prefabGO.SetActive(false);
        if (targetMono != null && targetCancelFunc != null)
        {
            targetMono.SendMessage(targetCancelFunc, SendMessageOptions.DontRequireReceiver);
        }
        
		if(onPopupDone != null)
			onPopupDone();
    }

    /// <summary>
    /// Yes and No use their own callback fields, separate from the confirm and cancel fields.
    /// </summary>
    void OnYes()
    {
		isActive = false;
        PlaySoundById(UISound.CLICK_SOUND);
        prefabGO.SetActive(false);
        if (targetMono != null && targetYesFunc != null)
        {
            targetMono.SendMessage(targetYesFunc, SendMessageOptions.DontRequireReceiver);
        }
        
		if(onPopupDone != null)
			onPopupDone();
    }

    void OnNo()
    {
		isActive = false;
        PlaySoundById(UISound.CLICK_SOUND);
        prefabGO.SetActive(false);
        if (targetMono != null && targetNoFunc != null)
        {
            targetMono.SendMessage(targetNoFunc, SendMessageOptions.DontRequireReceiver);
        }
        if(onPopupDone != null)
			onPopupDone();
    }

	/// <summary>
	/// Logs which reward choice was picked, with RewardPopup_Clicked set to OfferWall, before
	/// sending targetYesFunc. The panel is destroyed afterwards, so the next ShowRewardPopup
	/// rebuilds it.
	/// </summary>
	void OnRewardWall()
    {
		isActive = false;
        PlaySoundById(UISound.CLICK_SOUND);
        prefabGO.SetActive(false);
		
		Dictionary<string, string> paramsEvent = new Dictionary<string, string>();
		paramsEvent.Add("RewardPopup_Clicked", "OfferWall");
		RRPlugin.RRPlugins.GetInstance().Analytics.LogEventWithParameters("RewardPopup", paramsEvent);
		
        if (targetMono != null && targetYesFunc != null)
        {
            targetMono.SendMessage(targetYesFunc, SendMessageOptions.DontRequireReceiver);
        }
        
		DestroyOfferWall();
		
        if(onPopupDone != null)
			onPopupDone();
    }

    /// <summary>
    /// Video choice: logs Video and sends targetNoFunc, which ShowRewardPopup filled with onGetExp.
    /// </summary>
    void OnRewardVideo()
    {
		isActive = false;
        PlaySoundById(UISound.CLICK_SOUND);
        prefabGO.SetActive(false);
		
		Dictionary<string, string> paramsEvent = new Dictionary<string, string>();
		paramsEvent.Add("RewardPopup_Clicked", "Video");
		RRPlugin.RRPlugins.GetInstance().Analytics.LogEventWithParameters("RewardPopup", paramsEvent);

        if (targetMono != null && targetNoFunc != null)
        {
            targetMono.SendMessage(targetNoFunc, SendMessageOptions.DontRequireReceiver);
        }
        
		DestroyOfferWall();
        if(onPopupDone != null)
			onPopupDone();
    }

	/// <summary>
	/// Close choice: logs Close and sends targetDone, which ShowRewardPopup leaves null, so the
	/// popup just closes.
	/// </summary>
	void OnRewardClose()
    {
		isActive = false;
        PlaySoundById(UISound.CLICK_SOUND);
        prefabGO.SetActive(false);
		
		Dictionary<string, string> paramsEvent = new Dictionary<string, string>();
		paramsEvent.Add("RewardPopup_Clicked", "Close");
		RRPlugin.RRPlugins.GetInstance().Analytics.LogEventWithParameters("RewardPopup", paramsEvent);
		
        if (targetMono != null && targetDone != null)
        {
            targetMono.SendMessage(targetDone, SendMessageOptions.DontRequireReceiver);
        }

		DestroyOfferWall();
        
        if(onPopupDone != null)
			onPopupDone();
    }
	
	/// <summary>
	/// Shared by smCancelBTN, the skip buttons and back presses in SmallConfirm and the small
	/// tutorial modes; all of them report through targetCancelFunc.
	/// </summary>
	void OnSmallCancel()
    {
		isActive = false;
        PlaySoundById(UISound.CLICK_SOUND);
        prefabGO.SetActive(false);
        if (targetMono != null && targetCancelFunc != null)
        {
            targetMono.SendMessage(targetCancelFunc, SendMessageOptions.DontRequireReceiver);
        }
        
		if(onPopupDone != null)
			onPopupDone();
    }

    /// <summary>
    /// Shared by smConfirmBTN and the continue and retry buttons. Unlike OnConfirm, it sends no
    /// text.
    /// </summary>
    void OnSmallConfirm()
    {
		isActive = false;
        PlaySoundById(UISound.CLICK_SOUND);
        prefabGO.SetActive(false);
        if (targetMono != null && targetConfirmFunc != null)
        {
            targetMono.SendMessage(targetConfirmFunc, SendMessageOptions.DontRequireReceiver);
        }
        
		if(onPopupDone != null)
			onPopupDone();
    }
		
	/// <summary>
	/// Handle to the open on-screen keyboard, polled each FixedUpdate until the user finishes.
	/// </summary>
	TouchScreenKeyboard keyboard;

	/// <summary>
	/// Opens the keyboard when requested, trims textInput, and copies the keyboard's text back once
	/// it reports done.
	/// </summary>
	public void FixedUpdate()
	{
		if(openKeyBoard)
		{
			// The flag is cleared before Open, so the keyboard opens once per request.
			openKeyBoard = false;
			keyboard = TouchScreenKeyboard.Open(textInput, TouchScreenKeyboardType.ASCIICapable);
		}
		
		// Truncation runs every step, whatever the popup type. With maxTextLength 12,
		// "PLAYERNAME123" becomes "PLAYERNAME12". The keyboard result read below is cut the
		// same way as soon as it is copied.
		if(textInput.Length > maxTextLength)
		{
			textInput = textInput.Substring(0, maxTextLength);
		}
		

		if(keyboard != null && keyboard.done)
		{
			try{
			// Spaces are removed before the length cut, so my name becomes myname. The label shows
			// the text uppercased, while textInput keeps the typed case.
			textInput = keyboard.text.Replace(" ", string.Empty);
			if(textInput.Length > maxTextLength)
			{
				textInput = textInput.Substring(0, maxTextLength);
			}
			if(singleInputText != null)
			{
				singleInputText.Text = textInput.ToUpper();
			}
			}catch(Exception e)
			{
				// Any failure while reading the keyboard result resets the field, the keyboard
				// text and the label to PLAYER.
				textInput = "PLAYER";
				keyboard.text = "PLAYER";
				singleInputText.Text = "PLAYER";
				Debug.LogError("Error with name input keyboard:" + e.Message);
			}
		}
	}
	
	
	//Plan is to move up the login bar when editing
	
	void MoveButtons(eMovePopupState aMovePopupState)
	{
		// Moves the input panel and the button row together to world height 0 for MoveDown and 2.5
		// for any other state, keeping x and z. A repeated request for the current state does
		// nothing.
		if(popupInputGO != null && buttonGO != null && movePopupState != aMovePopupState)
		{
			movePopupState = aMovePopupState;

			if(movePopupState == eMovePopupState.MoveDown)
			{
				popupInputGO.transform.position = new Vector3(popupInputGO.transform.position.x, 0, popupInputGO.transform.position.z);
				buttonGO.transform.position = new Vector3(buttonGO.transform.position.x, 0, buttonGO.transform.position.z);
			}
			else
			{
				popupInputGO.transform.position = new Vector3(popupInputGO.transform.position.x, 2.5f, popupInputGO.transform.position.z);
				buttonGO.transform.position = new Vector3(buttonGO.transform.position.x, 2.5f, buttonGO.transform.position.z);
			}
		}
	}	

    /// <summary>
    /// Handlers are bound when enabled and unbound with the same delegates when disabled, so a
    /// disabled popup stops receiving navigation, OK and back events.
    /// </summary>
    protected override void OnEnableImpl()
    {
        //Bind Events
        RRInput.Instance.BindNavigateEvent(OnChangeNavigation);
        RRInput.Instance.BindOkEvent(OnItemSelect);
        RRInput.Instance.BindCancelEvent(OnControllerBack);
        RRInput.Instance.BindDeviceBackEvent(OnDeviceBack);
    }

    protected override void OnDisableImpl()
    {
        //Remove Events
        RRInput.Instance.UnbindNavigateEvent(OnChangeNavigation);
        RRInput.Instance.UnbindOkEvent(OnItemSelect);
        RRInput.Instance.UnbindCancelEvent(OnControllerBack);
        RRInput.Instance.UnbindDeviceBackEvent(OnDeviceBack);
    }

	/// <summary>
	/// Acts only when navigation entries exist, the popup is open and no usable focus is held.
	/// Input dialogs then start on confirm, and other dialogs leave the choice to FindNextNav.
	/// </summary>
	protected override void OnGamePadOpen()
    {
		if (navButtonList.Count > 0 && CanBeActiveNav() && !CanUseCurrentNav)
		{
			if(currentPopUp == PopupType.InputPopup)
			{
				SetNavBy(confirmBTN.gameObject);
			}
			else
			{
				FindNextNav();				
			}
		}

		
		Debug.Log(navButtonList.Count);
	}

    /// <summary>
    /// A back press on an open popup is marked handled and removes the reward panel, even when
    /// m_hideClose blocks the close. None runs OnDone, SmallConfirm and the small tutorial modes
    /// run OnSmallCancel, YesNo runs OnNo, and NormalConfirm plus the large tutorial modes run
    /// OnCancel.
    /// </summary>
    private void OnControllerBack(ref eInputEvent evt)
    {
        //ControllerBack performs a cancel action, need this to be the cancel button 9 times out of 10 or it may crash the game.
		if(IsPopupActive())
		{
            evt.isDirty = true;
			DestroyOfferWall();
			
			if(!m_hideClose)
			{
	            if (m_currentButton == eActiveButton.None)
	            {
	                OnDone();
	            }
	            else if (m_currentButton == eActiveButton.SmallConfirm || 
	                m_currentButton == eActiveButton.TutorialFail || m_currentButton == eActiveButton.TutorialSuccess)
	            {
	                OnSmallCancel();//Popups with little button choices usually referred to as the safer option
	            }
	            else if(m_currentButton == eActiveButton.YesNo) //2 options but less safe usually
	            {
	                OnNo();
	            }
	            else
	            {
	                OnCancel(); //Popups with more options default to the cancel button
	            }
			}
		}
    }

    /// <summary>
    /// Uses the same mapping as OnControllerBack, for the device back key; a new eActiveButton mode
    /// needs handling in both.
    /// </summary>
    private void OnDeviceBack(ref eInputEvent evt)
    {
        //DeviceBack performs a cancel action, need this to be the cancel button 9 times out of 10 or it may crash the game.
		if(IsPopupActive())
		{
            evt.isDirty = true;
			DestroyOfferWall();
			
			if(!m_hideClose)
			{
	            if (m_currentButton == eActiveButton.None)
	            {
	                OnDone();
	            }
	            else if (m_currentButton == eActiveButton.SmallConfirm || 
	                m_currentButton == eActiveButton.TutorialFail || m_currentButton == eActiveButton.TutorialSuccess)
	            {
	                OnSmallCancel();//Popups with little button choices usually referred to as the safer option
	            }
	            else if(m_currentButton == eActiveButton.YesNo) //2 options but less safe usually
	            {
	                OnNo();
	            }
	            else
	            {
	                OnCancel(); //Popups with more options default to the cancel button
	            }
			}
		}
    }

    /// <summary>
    /// Navigation is allowed only while isActive is true.
    /// </summary>
    protected override bool CanBeActiveNav()
    {		
        bool shouldBeActive = true;
		return IsPopupActive() == shouldBeActive;
	}

    /// <summary>
    /// Invokes, on this controller, the method name registered for the focused element, such as
    /// OnConfirm for confirmBTN, and marks the event handled.
    /// </summary>
    private void OnItemSelect(ref eInputEvent evt)
    {
        if (CanUseCurrentNav && CanBeActiveNav() && currentNav != null)
        {
            evt.isDirty = true;
			Debug.Log(currentNav.CallBack);
            SendMessage(currentNav.CallBack);
        }
    }

    /// <summary>
    /// Moves focus to the neighbour registered for the direction, turning off the old element's
    /// highlight before turning on the new one. A missing neighbour leaves focus where it is, and
    /// with no usable focus yet it falls back to FindNextNav.
    /// </summary>
    void OnChangeNavigation(RRInput.eInputNavigation direction, ref eInputEvent evt)
    {
        if (CanBeActiveNav())
        {
			if(CanUseCurrentNav)
	        {
	            UIButtonNavigation navObj = GetNavigationObject(currentNav.owner, direction);
	            if (navObj != null)
	            {
	                SetUIControlState(currentNav.owner, false);
	                currentNav = navObj;
	                SetUIControlState(currentNav.owner, true);
	            }
	            else
	            {
	                Debug.Log("OnChangeNavigation -> " + direction.ToString() + " no Nav!");
	            }
	        }
	        else
	        {
	            FindNextNav();
	        }
        }
    }
}
