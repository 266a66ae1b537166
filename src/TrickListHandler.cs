/*
 * Runs a five-page trick list overlay that pages with arrow buttons, a tap on the panel,
 * horizontal swipes or controller navigation, and closes itself on request. Start wires the
 * buttons by method name, scales the swipe area, builds the controller navigation graph and shows
 * the first page. Every page change goes through SyncPage. SyncPage asks TrickListPageController
 * to load the matching page prefab, reveals the child page for the current input mode, and updates
 * the counter and title. OnClose raises onTrickListDone, clears the loaded page and destroys the
 * overlay.
 */
using UnityEngine;
using System;

public class TrickListHandler : UIController
{
	private const int cNbPages = 5;
	
	public delegate void TrickListEventHandler();
	/// <summary>
	/// Raised by OnClose before the overlay destroys itself; being static, it is shared by all
	/// instances.
	/// </summary>
	public static event TrickListEventHandler onTrickListDone;
	/// <summary>
	/// Raised at the end of Start, after the first page is already shown.
	/// </summary>
	public static event TrickListEventHandler onTrickListOpen;
	
	public SpriteText titleSprietText;
	
	[SerializeField] private TrickListPageController m_PageController;	
	
	/// <summary>
	/// Zero-based page, kept in 0..4 by the wrap arithmetic in OnLeft and OnRight; page names,
	/// prefabs and the counter use pageIndex + 1.
	/// </summary>
	private int pageIndex = 0;
	
	private GameObject pagesGO;
    private GameObject pageCountGO;
	
	/// <summary>
	/// One localisation key per page, indexed by pageIndex, so its length must match the page count
	/// used in the wrap arithmetic.
	/// </summary>
	private string[] titlesKey = { "tricks_main_controls_title",
								   "tricks_basic_tricks",
								   "tricks_grab_tricks",
								   "tricks_balance_tricks",
								   "tutorial_controls_title"
							     };
	
    /// <summary>
    /// Swipe region in a 480 by 320 reference layout; Start multiplies it by the screen ratios
    /// once, so it must not be scaled again.
    /// </summary>
    private Rect swipeArea = new Rect(0f, 0f, 480f, 320f);
	Vector2 touchEndPoint = new Vector2();
	
	public override void Start ()
	{
        shouldHaveNameInput = false;
		
		RRCore.Instance.onScreenResize += OnScreenResize;
        // The handler sits on the overlay root itself, so prefabGO points at this object.
        prefabGO = gameObject;
				
		GameObject tmpGO = null;
        UIButton tmpButton = null;

        // Each button calls back into this component by method name, so these strings must match
        // the private method names below.
        tmpGO = Utils.FindChildByName(gameObject, "BTN_CLOSE", false);
        tmpButton = tmpGO.GetComponent<UIButton>();
        tmpButton.scriptWithMethodToInvoke = this;
        tmpButton.methodToInvoke = "OnClose";
        GameObject highBackBtn = tmpGO;
		
        tmpGO = Utils.FindChildByName(gameObject, "BTN_PREV_ARROW", false);
        tmpButton = tmpGO.GetComponent<UIButton>();
        tmpButton.scriptWithMethodToInvoke = this;
        tmpButton.methodToInvoke = "OnLeft";
        GameObject leftBtn = tmpGO;
		
        tmpGO = Utils.FindChildByName(gameObject, "BTN_NEXT_ARROW", false);
        tmpButton = tmpGO.GetComponent<UIButton>();
        tmpButton.scriptWithMethodToInvoke = this;
        tmpButton.methodToInvoke = "OnRight";
        GameObject rightBtn = tmpGO;

        pageCountGO = Utils.FindChildByName(gameObject, "PAGE_TEXT", false);
        pagesGO = Utils.FindChildByName(gameObject, "PAGES", false);
		
		// Tapping anywhere on the panel advances to the next page, the same as the right arrow.
		UIButton closeButton = Utils.FindChildByName(gameObject, "TRICKLIST_PANEL", false).GetComponent<UIButton>();
		closeButton.scriptWithMethodToInvoke = this;
        closeButton.methodToInvoke = "OnRight";
		
		// For example, with a width ratio of 2 the area becomes 960 wide.
		swipeArea.x *= CONST.WIDTH_RATIO;
		swipeArea.y *= CONST.HEIGHT_RATIO;
		swipeArea.width *= CONST.WIDTH_RATIO;
		swipeArea.height *= CONST.HEIGHT_RATIO;

        // The dimming shade stays only when the list is opened from the options menu scene.
        if (UnityEngine.Application.loadedLevelName != CONST.OPTION_MENU)
        {
            transform.Find("OVERLAY_SHADE").gameObject.SetActive(false);
        }
		
		// Controller navigation among the three buttons; each call gives a button, its neighbour
		// button arrays and the method name that selection sends.
		AddNavButton(rightBtn,  new GameObject[] { leftBtn }, null, new GameObject[] { highBackBtn }, null, "OnRight");
		AddNavButton(highBackBtn,  null,null, null, new GameObject[] { rightBtn }, "OnClose");
		AddNavButton(leftBtn,  null, new GameObject[] { rightBtn }, new GameObject[] { highBackBtn }, null, "OnLeft");
		
        // Shows page 1 before listeners learn that the list is open.
        SyncPage();


        if (onTrickListOpen != null)
        {
            onTrickListOpen();
        }

        // Pre-selects a navigable button only when a controller is active.
        if (RRInput.AnyActiveController())
        {
            FindNextNav();
        }
	}
	
	private void OnClose()
	{
        if (onTrickListDone != null)
        {
            onTrickListDone();
        }
		// -1 is outside the page range, so the controller destroys the current page prefab and
		// loads none.
		m_PageController.DisplayTrickListPage(-1);
		UISoundController.GetInstance().PlaySoundById(UISound.CLICK_SOUND);
		Destroy(gameObject);
	}
	
	private void OnLeft()
	{
		UISoundController.GetInstance().PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
		
		// Adding 5 before the modulo keeps the operand non-negative, because C# % keeps the sign:
		// page 0 wraps to 4.
		pageIndex = (pageIndex - 1 + 5) % 5;
        SyncPage();
	}
	
	private void OnRight()
	{
		UISoundController.GetInstance().PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
		
		// Page 4 wraps back to 0.
		pageIndex = (pageIndex + 1) % 5;
        SyncPage();
	}
	
    private void SyncPage()
    {
        GameObject pageGO = null;
        SpriteText pagesText = null;
		
		Debug.Log(pageIndex);
		
		// The page controller takes one-based numbers and replaces the previous page prefab.
		m_PageController.DisplayTrickListPage(pageIndex + 1);
		
		// Child page names follow the input mode: "3", "3_GAMEPAD" or "3_KEYBOARD" for pageIndex
		// 2, with unlisted modes falling back to the keyboard layout.
		switch(CONST.GetInputMode())
		{
			case eUIInputMode.TOUCH:
				pageGO = Utils.FindChildByName(pagesGO, (pageIndex + 1).ToString(), false);
			break;
			case eUIInputMode.GAMEPAD:
				pageGO = Utils.FindChildByName(pagesGO, (pageIndex + 1).ToString() + "_GAMEPAD", false);
			break;
			case eUIInputMode.KEYBOARD:
				pageGO = Utils.FindChildByName(pagesGO, (pageIndex + 1).ToString() + "_KEYBOARD", false);
			break;
			default:
				pageGO = Utils.FindChildByName(pagesGO,  (pageIndex + 1).ToString() + "_KEYBOARD", false);
			break;
		}
		
		
		
		//disable all pages
        pagesGO.BroadcastMessage("Hide", true, SendMessageOptions.DontRequireReceiver);
		//enable curr
        pageGO.BroadcastMessage("Hide", false, SendMessageOptions.DontRequireReceiver);
        // The counter reads "3/5" for pageIndex 2.
        pagesText = pageCountGO.GetComponent<SpriteText>();
        pagesText.Text = (pageIndex + 1).ToString() + "/" + 5.ToString();
        titleSprietText.Text = Language.Get(titlesKey[pageIndex]);
		
		 // Frees assets that are no longer referenced, such as those of the page prefab just
		 // replaced.
		 Resources.UnloadUnusedAssets();
    }
	
    /// <summary>
    /// A swipe counts only when the first touch ends inside swipeArea and its last-frame horizontal
    /// movement is larger than CONST.LONG_SWIPE_DX.
    /// </summary>
    public void Update()
    {
        // Detect swipe
        if (Input.touchCount > 0)
        {
            Touch touch = Input.touches[0];

            if (touch.phase == TouchPhase.Ended)
            {
                if (swipeArea.Contains(touch.position))
                {
                    if (Mathf.Abs(touch.deltaPosition.x) > CONST.LONG_SWIPE_DX)
                    {
                        // A rightward finger movement goes to the previous page; a leftward one
                        // goes to the next.
                        if (touch.deltaPosition.x > 0f)
                        {
                            SendMessage("OnLeft");
                        }
                        else
                        {
                            SendMessage("OnRight");
                        }
                    }
                }
            }
        }
    }
	
	protected override void OnEnableImpl()
    {
        // Paired with OnDisableImpl, so the same four handlers are unbound when the overlay is
        // disabled.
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
        // Marking the event dirty stops handlers that check isDirty, such as OnItemSelect, from
        // acting on it again.
        if(!evt.isDirty)
        {
            evt.isDirty = true;
			OnClose();
        }
    }
	
	void OnItemSelect(ref eInputEvent evt)
    {
        // Sends the focused entry's callback name to this GameObject, so it must name a method
        // such as OnRight or OnClose.
        if(!evt.isDirty && CanUseCurrentNav && CanBeActiveNav())
            SendMessage(currentNav.CallBack);
    }
	
	void OnChangeNavigation(RRInput.eInputNavigation direction, ref eInputEvent evt)
    {
        if(CanUseCurrentNav && CanBeActiveNav())
        {
            // Asks for the neighbour of the focused button in that direction; when one exists the
            // highlight moves from the old button to the new one, otherwise focus stays put.
            UIButtonNavigation newNav = GetNavigationObject(currentNav.owner, direction);
            if(newNav != null)
            {
                SetUIControlState(currentNav.owner, false);
                currentNav = newNav;
                SetUIControlState(currentNav.owner, true);
            }
            else
            {
                Debug.Log("OnChangeNavigation -> " + direction.ToString() + " no Nav!");
            }
        }
    }
}
