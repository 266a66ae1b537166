/*
 * Base class for the game's Unity UI screens, giving each screen shared setup, controller
 * navigation and a chain of end-of-session popups. In Start it loads a prefab chosen by name and
 * screen resolution, scales it on X by the screen ratio, and follows screen-resize events until
 * OnDestroy. Controller navigation keeps a list of navigable controls, one current item, and a
 * stack for pushing and popping focus. Popups run as a queue of Actions: each Check step either
 * shows a popup whose callback, named as a string, calls NextPopup again, or calls NextPopup
 * itself, until the queue runs empty and OnQueueComplete fires. OnEnable and OnDisable pair every
 * event subscription and then call the subclass hooks.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using GameAnalyticsSDK;
using RRPlugin;
using RRPlugin.Social;
using RRPlugin.MiraTec;
using RRMediation;
using UnityEngine;

public abstract class UIController : MonoBehaviour
{
    /// <summary>
    /// Lower bound for the X scale, so a zero or tiny DELTA_RATIO never flattens the UI;
    /// ResizeGameObject and OnScreenResize apply it, but CreatePrefabInstance does not.
    /// </summary>
    public const float minWidthRatio = 0.01f;

    /// <summary>
    /// Subclasses must set this before base Start runs, because CreateInstance reads it there to
    /// build the resource path.
    /// </summary>
    protected string prefabName = string.Empty;
    /// <summary>
    /// Root of the instantiated screen; OnScreenResize rescales it and CheckCloudConflict hides it.
    /// </summary>
    protected GameObject prefabGO;
    /// <summary>
    /// Non-null once CheckCloudConflict has added the handler; that method's null check keeps a
    /// second handler from being added.
    /// </summary>
    protected CloudSaveHandler m_cloudSaveHandler;
    /// <summary>
    /// Seconds that Start waits before HideLoadingScreen runs, when autoDestoryLoading is true.
    /// </summary>
    protected float loadingDelay;
    /// <summary>
    /// Set by LoadLevelByName so that a second call on the same instance returns at once; nothing
    /// in this class resets it.
    /// </summary>
    protected bool isLoading;

    protected List<UIButtonNavigation> navButtonList = new List<UIButtonNavigation>();
    protected int navIndex;
    /// <summary>
    /// Highlighted navigation entry, or null when none is selected; touch input clears it through
    /// ItemDeselect.
    /// </summary>
    protected UIButtonNavigation currentNav;


    /// <summary>
    /// When true, Start schedules HideLoadingScreen on its own; subclasses that set it false must
    /// clear loading screens themselves.
    /// </summary>
    protected bool autoDestoryLoading = true;

    /// <summary>
    /// Filled in Start; AreAdsAvailable reports false while it is true.
    /// </summary>
    protected bool isTV;
    protected bool hasNameField;
    /// <summary>
    /// Read by both OnEnable and OnDisable, so it must have the same value at both calls or the
    /// name-input subscription will not pair up.
    /// </summary>
    protected bool shouldHaveNameInput = true;

    /// <summary>
    /// Subclasses enqueue Check steps here; NextPopup runs exactly one step per call.
    /// </summary>
    protected Queue<Action> m_popupQueue = new Queue<Action>();
    protected Action onQueueComplete;
    /// <summary>
    /// Stack of UIButtonNavigation entries kept in an ArrayList; the last element is the top, and
    /// PopNav casts it back.
    /// </summary>
    private ArrayList m_pushedStack = new ArrayList();

    /// <summary>
    /// Filled by the OnAchievementCollected event and drained by CheckAchievements, one popup for
    /// each entry.
    /// </summary>
    protected Queue<SkateboardAchievement> m_collectedAchievements = new Queue<SkateboardAchievement>();
    /// <summary>
    /// Filled by the OnObjectiveCollected event; CheckObjectives sums it into one popup and then
    /// clears it.
    /// </summary>
    protected List<SkateboardObjectiveDefinition> m_collectedObjectives = new List<SkateboardObjectiveDefinition>();

    /// <summary>
    /// bonusDailyRewardEXP holds the last positive daily reward; achievementEXP and objectiveEXP
    /// only grow, adding up across calls.
    /// </summary>
    protected int bonusDailyRewardEXP;
    protected int achievementEXP;
    protected int objectiveEXP;

    /// <summary>
    /// Every condition must hold: lite build, plugin instance present, mediation controller present
    /// and implemented, and not a TV. The &amp;&amp; chain checks the instance for null before
    /// MediationController is read.
    /// </summary>
    protected bool AreAdsAvailable()
    {
        return CONST.APP_TYPE == AppType.lite && RRPlugins.GetInstance() != null && RRPlugins.GetInstance().MediationController != null && RRPlugins.GetInstance().MediationController.IsImplemented() && !isTV;
    }

    /// <summary>
    /// Picks the index by game mode: multiplayer reads CurrentMultiplayerLevelIndex, and every
    /// other mode reads CurrentLevelIndex. The index must lie inside LevelDefinitions.
    /// </summary>
    protected SkateboardLevelDefinition CurrentLevelDefinition
    {
        get
        {
            if (CONST.GAME_MODE == GameMode.MultiPlayer)
            {
                return SkateboardGameDatabase.Instance.LevelDefinitions[currentProfile.CurrentMultiplayerLevelIndex];
            }
            else
            {
                return SkateboardGameDatabase.Instance.LevelDefinitions[currentProfile.CurrentLevelIndex];
            }
        }
    }

    protected SkateboardCharacterDefinition CurrentCharacterDefinition
    {
        get
        {
            return SkateboardGameDatabase.Instance.CharacterDefinitions[currentProfile.CurrentCharacterIndex];
        }
    }

    public virtual void Awake()
    {
    }

    /// <summary>
    /// Asks the profile manager again on each access instead of caching, so it always follows the
    /// profile that is current now.
    /// </summary>
    protected SkateboardPlayerProfile currentProfile
    {
        get
        {
            return SkateboardPlayerProfileManager.Instance.GetCurrentProfile();
        }
    }

    /// <summary>
    /// Subclasses that override this must call base, or no prefab is built and no resize
    /// subscription is made. Invoke finds HideLoadingScreen by its string name, so renaming that
    /// method stops the call without any error.
    /// </summary>
    public virtual void Start()
    {
        RRCore.Instance.onScreenResize += OnScreenResize;
        isTV = RREtcetera.IsAmazonTV() || RREtcetera.IsGoogleTV();
        CreateInstance();

        if (autoDestoryLoading)
        {
            Invoke("HideLoadingScreen", loadingDelay);
        }
    }

    /// <summary>
    /// The camera is looked up by object name and must exist, or the GetComponent call on the
    /// result fails. The title is first moved inside the overscan area on X, then re-anchored and
    /// pushed down if needed, and finally resized if it is still out of bounds.
    /// </summary>
    protected void AdaptTitleForTV(string aUICamera = "UI_Camera")
    {
        Camera mainCamera = GameObject.Find(aUICamera).GetComponent<Camera>();

        GameObject titleGO = GameObject.Find("BG_LAYER/TITLE_TEXT");
        if (titleGO != null)
        {
            RROverscanHelper.MoveRendererInsideOverscan(mainCamera, titleGO.GetComponent<Renderer>(), eOverscanAxis.X);

            TextMesh titleTM = titleGO.GetComponent<TextMesh>();
            RRTextController rrTextController = titleGO.GetComponent<RRTextController>();
            if (titleTM != null && rrTextController != null)
            {
                // Rotation is zeroed briefly so the renderer bounds give the unrotated half
                // height; it is restored before the anchor changes. Translating by -halfHeight in
                // local space offsets the jump that the anchor change causes.
                if (titleTM.anchor != TextAnchor.MiddleLeft)
                {
                    Vector3 savedRotation = titleTM.transform.localEulerAngles;
                    titleTM.transform.localEulerAngles = Vector3.zero;

                    float halfHeight = rrTextController.GetComponent<Renderer>().bounds.extents.y;
                    titleTM.transform.localEulerAngles = savedRotation;
                    titleTM.anchor = TextAnchor.MiddleLeft;
                    titleGO.transform.Translate(new Vector3(0.0f, -halfHeight, 0.0f), Space.Self);
                }

                GameObject topBackgroundGO = GameObject.Find("BG_LAYER/BLACK_TOP");
                if (topBackgroundGO != null)
                {
                    // Both objects move only while the top bar is still at y 0, so calling this
                    // again does not shift them by another 0.4.
                    if (Mathf.Approximately(topBackgroundGO.transform.position.y, 0.0f))
                    {
                        topBackgroundGO.transform.position += new Vector3(0.0f, -0.4f, 0.0f);
                        titleGO.transform.position += new Vector3(0.0f, -0.4f, 0.0f);
                    }
                }

                List<GameObject> gos = new List<GameObject>();
                gos.Add(titleGO);

                RROverscanHelper.ResizeOutOfBoundsGroup<MeshRenderer>(mainCamera, gos, eOverscanAxis.None);
            }
        }
    }

    /// <summary>
    /// Each bottom button is moved inside the overscan area on X, one at a time, if it is found.
    /// Then the whole bottom group is moved on Y, with the three buttons passed again in the second
    /// list.
    /// </summary>
    protected void AdaptBottomBarForTV(string aUICamera = "UI_Camera")
    {
        Camera mainCamera = GameObject.Find(aUICamera).GetComponent<Camera>();

        GameObject backBtn = GameObject.Find("BTN_BACK");
        if (backBtn != null)
        {
            RROverscanHelper.MoveRendererInsideOverscan(mainCamera, backBtn.GetComponent<Renderer>(), eOverscanAxis.X);
        }

        GameObject continueBtn = GameObject.Find("BTN_CONTINUE");
        if (continueBtn != null)
        {
            RROverscanHelper.MoveRendererInsideOverscan(mainCamera, continueBtn.GetComponent<Renderer>(), eOverscanAxis.X);
        }

        GameObject purchaseBtn = GameObject.Find("BTN_PURCHASE");
        if (purchaseBtn != null)
        {
            RROverscanHelper.MoveRendererInsideOverscan(mainCamera, purchaseBtn.GetComponent<Renderer>(), eOverscanAxis.X);
        }

        RROverscanHelper.MoveRendererGroupInsideOverscan(mainCamera, new[] {
            "BUTTONS/BTN_BACK", "BUTTONS/BTN_CONTINUE", "BUTTONS/BTN_PURCHASE", "BUTTONS/BTN_BUY_PTS", "BG_LAYER/BLACK_BOTTOM", "BG_LAYER/BOTTOM_TEXT", "PROFILE_INFO/EXP", "PROFILE_INFO/PTS", "PROFILE_INFO/NAME"
        }
        , new[] { "BUTTONS/BTN_BACK", "BUTTONS/BTN_CONTINUE", "BUTTONS/BTN_PURCHASE" }, eOverscanAxis.Y);
    }

    /// <summary>
    /// Runs when UITextTouch raises OnNameInputEvent. The popup calls back through the string
    /// "OnConfirmSaveProfile", so that method name must not change.
    /// </summary>
    protected void OnShowNamePopup()
    {
        PlaySoundById(UISound.CHANGE_SELECTION_SOUND);
        PopUpController.GetInstance().TakeUserName(string.Empty, this, "OnConfirmSaveProfile", null, false, false, false, true);
    }

    /// <summary>
    /// The input is normalised by ValidateName and upper-cased. An invalid name shows a warning and
    /// still runs ConfigProfile. A valid but empty name reopens the prompt and returns before
    /// ConfigProfile. Otherwise the name is set on the profile, but it is not saved here, unlike in
    /// OnConfirmNameChange.
    /// </summary>
    public virtual void OnConfirmSaveProfile(string textInput)
    {
        textInput = Utils.ValidateName(textInput).ToUpper();

        if (!Utils.IsValidPlayerName(textInput))
        {
            PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get("popup_not_valid_text"), Language.Get(EN_LANG.WARNING_TEXT));
        }
        else
        {
            if (textInput.Length == 0)
            {
                PopUpController.GetInstance().TakeUserName(string.Empty, this, "OnConfirmSaveProfile", null, false, false, false, true);
                return;
            }
            else
            {
                currentProfile.ProfileName = textInput;
            }
        }

        ConfigProfile();
    }

    /// <summary>
    /// Hook for subclasses to refresh what they show after a name change.
    /// </summary>
    protected virtual void ConfigProfile()
    {

    }

    /// <summary>
    /// Removes the resize handler added in Start, so the RRCore singleton stops calling a destroyed
    /// screen.
    /// </summary>
    public void OnDestroy()
    {
        RRCore.Instance.onScreenResize -= OnScreenResize;
    }
    /// <summary>
    /// Sets X to the larger of minWidthRatio and DELTA_RATIO and keeps Y and Z at 1: a ratio of 0.8
    /// gives (0.8, 1, 1), and a ratio of 0 gives (0.01, 1, 1).
    /// </summary>
    public static void ResizeGameObject(GameObject aGameObject)
    {
        if (aGameObject != null)
        {
            aGameObject.transform.localScale = new Vector3(Mathf.Max(minWidthRatio, CONST.DELTA_RATIO), 1f, 1);
        }
    }
    
    public virtual void OnScreenResize()
    {
        Debug.Log("UIController->OnScreenResize: ");
        // The ratio is refreshed first so that the scale below uses the new screen size.
        CONST.RefreshScreenRatio();
        // Unity's overloaded null check is also true for an object that has been destroyed, so a
        // screen whose prefab was removed skips the rescale.
        if (prefabGO != null && prefabGO.transform != null)
        {
            prefabGO.transform.localScale = new Vector3(Mathf.Max(minWidthRatio, CONST.DELTA_RATIO), 1, 1);
        }
    }

    protected void CreateInstance()
    {
        prefabGO = CreatePrefabInstance(prefabName);
    }

    /// <summary>
    /// Path example: base path + "SHOP" + resolution text "1136". Resources.Load gives null for a
    /// missing path, and then Instantiate fails; the X scale here is the raw DELTA_RATIO, without
    /// the minWidthRatio floor.
    /// </summary>
    protected static GameObject CreatePrefabInstance(string aPrefabName)
    {
        GameObject prefabInstance = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + aPrefabName + CONST.GetResolutionText())) as GameObject;
        prefabInstance.transform.localScale = new Vector3(CONST.DELTA_RATIO, 1, 1);

        return prefabInstance;
    }

    /// <summary>
    /// Called by name through Invoke from Start.
    /// </summary>
    protected void HideLoadingScreen()
    {
        LoadingScreenHandler.ClearLoadingScreens();
    }

    public virtual void Update()
    {
    }

    //////////////////////////////
    /////////SOUND CODE///////////
    //////////////////////////////
    public void PlaySoundById(UISound id)
    {
        UISoundController.GetInstance().PlaySoundById(id);
    }
    //////////////////////////
    /////////END SOUND CODE///////////
    //////////////////////////
    public IEnumerator LoadLevelByName(string levelName)
    {
        if (isLoading)
        {
            yield break;
        }
        else
        {
            isLoading = true;
        }

        if (UIManager.Exists())
        {
            UIManager.instance.LockInput();
        }
        if (UIManager.Exists())
        {
            UIManager.instance.LockInput();
        }

        // Loading-screen prefab path built the same way as the screen prefabs: base path,
        // "LOADING_SCREEN_" and the resolution text.
        GameObject loaderGame = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "LOADING_SCREEN_" + CONST.GetResolutionText())) as GameObject;

        loaderGame.transform.localScale = new Vector3(CONST.DELTA_RATIO, 1, 1);

        // Leaving the level selection scene adds a fixed two-second wait before saving and
        // unloading.
        if (RRApplication.activeSceneName == CONST.LEVEL_SELECTION)
        {
            yield return new WaitForSeconds(2f);
        }

        currentProfile.Save(Guid.NewGuid(), true);

        PlayerPrefs.SetString(CONST.KEY_PREV_SCENE, RRApplication.activeSceneName);

        GC.Collect();

        // Unused assets are unloaded on every platform except an iPhone player whose OS version is
        // 7 or lower.
        if (!(Application.platform == RuntimePlatform.IPhonePlayer && RRSystemInfo.GetOSVersion() <= 7))
        {
            AsyncOperation async = Resources.UnloadUnusedAssets();
            // Yielding the AsyncOperation resumes the coroutine only after the unload has
            // finished.
            yield return async;
        }

        PlayerPrefs.SetString(CONST.KEY_CURRENT_SCENE, levelName);

        RRApplication.LoadScene(CONST.DUMMY_SCENE);
    }

    /// <summary>
    /// Input bindings are made only when an RRInput instance exists, through Unity's bool
    /// conversion. Every subscription here is removed again in OnDisable, and OnEnableImpl runs
    /// last so subclasses see the base bindings already in place.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (RRInput.Instance)
        {
            RRInput.Instance.BindListenToActivity(OnActivity);
            RRInput.Instance.BindListenToTouch(OnTouch);
        }

        if (shouldHaveNameInput)
        {
            UITextTouch.OnNameInputEvent += OnShowNamePopup;
        }

        RRSingleton<SkateboardAchievementManager>.Instance.OnAchievementCollected += OnAchievementCollected;
        SkateboardObjectiveManager.OnObjectiveCollected += OnObjectiveCollected;

        OnEnableImpl();
    }

    protected virtual void OnDisable()
    {
        if (RRInput.Instance)
        {
            RRInput.Instance.UnbindListenToActivity(OnActivity);
            RRInput.Instance.UnbindListenToTouch(OnTouch);
        }

        if (shouldHaveNameInput)
        {
            UITextTouch.OnNameInputEvent -= OnShowNamePopup;
        }

        RRSingleton<SkateboardAchievementManager>.Instance.OnAchievementCollected -= OnAchievementCollected;
        SkateboardObjectiveManager.OnObjectiveCollected -= OnObjectiveCollected;
        OnDisableImpl();
    }

    protected abstract void OnEnableImpl();
    protected abstract void OnDisableImpl();

    /// <summary>
    /// Opens gamepad navigation only on the first activity, when everHadActivity is false; later
    /// activity changes nothing.
    /// </summary>
    protected virtual void OnActivity(bool everHadActivity)
    {
        if (everHadActivity)
        {
            return;
        }
       
        OnGamePadOpen();
    }

    /// <summary>
    /// Any touch drops the controller highlight, so touch and gamepad do not both show a selection.
    /// </summary>
    protected virtual void OnTouch()
    {
        OnGamePadClose();
    }

    /// <summary>
    /// Selects the first visible entry only when entries exist, no popup is open, and the current
    /// item is not usable; a usable current item is kept.
    /// </summary>
    protected virtual void OnGamePadOpen()
    {
        if (navButtonList.Count > 0 && CanBeActiveNav() && !CanUseCurrentNav)
        {
            FindNextNav();
        }
        Debug.Log(navButtonList.Count);
    }

    /// <summary>
    /// Entries are appended, so insertion order decides which item FindNextNav picks first. func is
    /// the method name later used as the callback. Duplicate owners are allowed, but lookups return
    /// the first match.
    /// </summary>
    public void AddNavButton(GameObject ownerB,
                             GameObject[] leftB, GameObject[] rightB,
                             GameObject[] upB, GameObject[] downB,
                             string func, NavigationAction action = NavigationAction.HighLightItem, NavigationAction deselectAction = NavigationAction.HighLightItem)
    {
        UIButtonNavigation nav = new UIButtonNavigation(ownerB, leftB, rightB, upB, downB, func, action, deselectAction);
        navButtonList.Add(nav);
    }

    /// <summary>
    /// Removes only the first entry whose owner matches; currentNav and the pushed stack keep any
    /// reference they already hold.
    /// </summary>
    public void RemoveNavButton(GameObject ownerB)
    {
        for (int i = 0; i < navButtonList.Count; i++)
        {
            if (navButtonList[i].owner == ownerB)
            {
                navButtonList.Remove(navButtonList[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Does nothing when obj has no registered entry.
    /// </summary>
    public void ChangeNavCallBack(GameObject navGo, string newMethod)
    {
        UIButtonNavigation navButton = GetNavigationObject(navGo);
        if (navButton != null)
        {
            navButton.CallBack = newMethod;
        }
    }

    //Get the owner object for the Navigation Script
    public UIButtonNavigation GetNavigationObject(GameObject obj)
    {
        foreach (UIButtonNavigation button in navButtonList)
        {
            if (button.owner == obj)
            {
                return button;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the entry for obj, then walks that direction's neighbour array in order and returns
    /// the first neighbour that TryUseForNavigation accepts. Example: upNav [A inactive, B visible
    /// and registered] returns B's entry. If no neighbour qualifies, the search goes on to any
    /// later entry with the same owner, and in the end returns null; currentNav is left unchanged.
    /// </summary>
    public UIButtonNavigation GetNavigationObject(GameObject obj, RRInput.eInputNavigation direction)
    {
        foreach (UIButtonNavigation button in navButtonList)
        {
            if (button.owner == obj)
            {
                if (direction == RRInput.eInputNavigation.Up && button.upNav != null)
                {
                    foreach (GameObject target in button.upNav)
                    {
                        UIButtonNavigation navigation = TryUseForNavigation(target);
                        if (navigation != null)
                        {
                            return navigation;
                        }
                    }
                }
                else if (direction == RRInput.eInputNavigation.Down && button.downNav != null)
                {
                    foreach (GameObject target in button.downNav)
                    {
                        UIButtonNavigation navigation = TryUseForNavigation(target);
                        if (navigation != null)
                        {
                            return navigation;
                        }
                    }
                }
                else if (direction == RRInput.eInputNavigation.Left && button.leftNav != null)
                {
                    foreach (GameObject target in button.leftNav)
                    {
                        UIButtonNavigation navigation = TryUseForNavigation(target);
                        if (navigation != null)
                        {
                            return navigation;
                        }
                    }
                }
                else if (direction == RRInput.eInputNavigation.Right && button.rightNav != null)
                {
                    foreach (GameObject target in button.rightNav)
                    {
                        UIButtonNavigation navigation = TryUseForNavigation(target);
                        if (navigation != null)
                        {
                            return navigation;
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// A target qualifies only when it is non-null, active, has a SpriteRoot that is not hidden,
    /// and has a registered entry; the first registered entry for it is returned.
    /// </summary>
    protected UIButtonNavigation TryUseForNavigation(GameObject target)
    {
        if (target != null && target.active)
        {
            SpriteRoot spriteRoot = target.GetComponent<SpriteRoot>();
            if (spriteRoot != null && !spriteRoot.IsHidden())
            {
                foreach (UIButtonNavigation navigation in navButtonList)
                {
                    if (target == navigation.owner)
                    {
                        return navigation;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Checks only that the owner exists and is active; unlike FindNextNav it does not check
    /// whether the SpriteRoot is hidden.
    /// </summary>
    protected bool CanUseCurrentNav
    {
        get
        {
            if (currentNav != null && currentNav.owner != null && currentNav.owner.active)
            {
                return true;
            }
            return false;
        }
    }

    protected bool CanUseNav(UIButtonNavigation navItem)
    {
        if (navItem != null && navItem.owner != null && navItem.owner.active)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The first component found wins, in this order: UIButton, UISlider, UIStateToggleBtn. A
    /// slider's knob must be a child named "&lt;name&gt; - Knob", for example "VOLUME - Knob", or
    /// the lookup fails. Buttons also broadcast SetHover or SetNormal to the target and its
    /// children, and DontRequireReceiver keeps this from failing when nothing handles it.
    /// </summary>
    protected virtual void SetUIControlState(GameObject target, bool active)
    {
        UIButton button = target.GetComponent<UIButton>();
        UISlider slider = target.GetComponent<UISlider>();
        UIStateToggleBtn toggle = target.GetComponent<UIStateToggleBtn>();

        if (active)
        {
            if (button)
            {
                button.SetControlState(UIButton.CONTROL_STATE.OVER);
                target.BroadcastMessage("SetHover", SendMessageOptions.DontRequireReceiver);
            }
            else if (slider)
            {
                GameObject knob = target.transform.Find(target.name + " - Knob").gameObject;
                knob.GetComponent<UIScrollKnob>().SetControlState(UIButton.CONTROL_STATE.OVER);
            }
            else if (toggle)
            {
                toggle.SetToggleState("ON");
            }
            else
            {
                Debug.LogWarning("UIButton, UISlider and UIStateToggleBtn are handled only!");
            }
        }
        else
        {
            if (button)
            {
                button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                target.BroadcastMessage("SetNormal", SendMessageOptions.DontRequireReceiver);
            }
            else if (slider)
            {
                GameObject knob = target.transform.Find(target.name + " - Knob").gameObject;
                knob.GetComponent<UIScrollKnob>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
            }
            else if (toggle)
            {
                toggle.SetToggleState("OFF");
            }
            else
            {
                Debug.LogWarning("UIButton, UISlider and UIStateToggleBtn are handled only!");
            }
        }
    }

    private void SelectNavItem(UIButtonNavigation navItem)
    {
        if (CanUseNav(navItem))
        {
            if (navItem.selectionAction == NavigationAction.HighLightItem)
            {
                SetUIControlState(navItem.owner, true);
            }
            else if (navItem.selectionAction == NavigationAction.SelectItem)
            {
                SetUIControlState(navItem.owner, true);
                SendMessage(navItem.CallBack);
            }
        }
    }

    private void DeSelectNavItem(UIButtonNavigation navItem)
    {
        if (CanUseNav(navItem))
        {
            if (navItem.deSelectionAction == NavigationAction.HighLightItem)
            {
                SetUIControlState(navItem.owner, true);
            }
            else if (navItem.deSelectionAction == NavigationAction.SelectItem)
            {
                SetUIControlState(navItem.owner, true);
                SendMessage(navItem.CallBack);
            }
        }
    }

    /// <summary>
    /// Puts the hover state back on the current item; it does nothing when no current item is
    /// usable.
    /// </summary>
    protected virtual void OnXperiaUpdate()
    {
        if (CanUseCurrentNav)
        {
            SetUIControlState(currentNav.owner, true);
        }
    }

    protected virtual void OnGamePadClose()
    {
        ItemDeselect();
    }

    /// <summary>
    /// Only a usable current item is reset to normal and cleared; otherwise currentNav is left as
    /// it is.
    /// </summary>
    protected void ItemDeselect()
    {
        if (CanUseCurrentNav)
        {
            SetUIControlState(currentNav.owner, false);
            currentNav = null;
        }
    }

    /// <summary>
    /// Saves the current item on the stack and un-highlights it before moving focus. If newOwner is
    /// null or SetNavBy cannot select it, currentNav still points at the pushed item, now
    /// un-highlighted.
    /// </summary>
    protected void PushNavBy(GameObject newOwner)
    {
        if (CanUseCurrentNav)
        {
            m_pushedStack.Add(currentNav);
            SetUIControlState(currentNav.owner, false);
        }

        if (newOwner != null)
        {
            SetNavBy(newOwner);
        }
    }

    /// <summary>
    /// lastIndex is Count, so the top sits at Count - 1: with the stack [A, B], B is restored and
    /// highlighted and [A] remains. The restored item is highlighted without checking that it is
    /// still active. An empty stack falls back to the first visible entry.
    /// </summary>
    protected void PopNav()
    {
        if (m_pushedStack.Count > 0)
        {
            int lastIndex = m_pushedStack.Count;
            currentNav = (UIButtonNavigation)m_pushedStack[lastIndex - 1];
            m_pushedStack.RemoveAt(lastIndex - 1);
            SetUIControlState(currentNav.owner, true);
        }
        else
        {
            FindNextNav();
        }
    }

    /// <summary>
    /// Selects the first entry owned by obj that is active and visible. It does not un-highlight
    /// the previous current item, so callers do that first, as PushNavBy does.
    /// </summary>
    protected void SetNavBy(GameObject obj)
    {
        foreach (UIButtonNavigation button in navButtonList)
        {
            if (button.owner != null && button.owner.active)
            {
                if (button.owner == obj)
                {
                    SpriteRoot spriteRoot = button.owner.GetComponent<SpriteRoot>();

                    if (spriteRoot != null && !spriteRoot.IsHidden())
                    {
                        currentNav = button;
                        SetUIControlState(currentNav.owner, true);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks the first visible entry in insertion order, not the one next to the current item. The
    /// previous highlight is not cleared here.
    /// </summary>
    protected virtual void FindNextNav()
    {
        foreach (UIButtonNavigation button in navButtonList)
        {
            if (button.owner != null && button.owner.active)
            {
                SpriteRoot spriteRoot = button.owner.GetComponent<SpriteRoot>();

                if (spriteRoot != null && !spriteRoot.IsHidden())
                {
                    currentNav = button;
                    SetUIControlState(currentNav.owner, true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Navigation stays off while a popup is open, and also when no PopUpController exists.
    /// </summary>
    protected virtual bool CanBeActiveNav()
    {
        if (PopUpController.GetInstance() != null)
        {
            return !PopUpController.GetInstance().IsPopupActive();
        }

        return false;
    }

    /// <summary>
    /// Runs one queued step. Each step either calls this method again directly or names "NextPopup"
    /// as a popup callback, which makes the chain sequential. On an empty queue every call runs
    /// OnQueueComplete again.
    /// </summary>
    protected void NextPopup()
    {
        if (m_popupQueue.Count > 0)
        {
            Action popup = m_popupQueue.Dequeue();
            popup();
        }
        else
        {
            OnQueueComplete();
        }
    }

    /// <summary>
    /// The flag is set before the popup, so the tip is offered once per profile. On Google TV or
    /// Amazon TV it is skipped, but it still counts as shown.
    /// </summary>
    protected void CheckHasShownSessionInfo()
    {
        if (!currentProfile.HasShownSessionInfo)
        {
            currentProfile.HasShownSessionInfo = true;

            if (RREtcetera.IsGoogleTV() || RREtcetera.IsAmazonTV())
            {
                NextPopup();
            }
            else
            {
                PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get(EN_LANG.SESSION_INFO_TWITTER), Language.Get(EN_LANG.TIPS_TITLE), this, "NextPopup");
            }
        }
        else
        {
            NextPopup();
        }
    }

    /// <summary>
    /// This method passes itself by name as the callback. A positive reward is stored and the queue
    /// does not move on, so progress depends on that callback calling back in; the queue moves on
    /// only when the return is zero or less. The cast to int truncates.
    /// </summary>
    protected void CheckDailyReward()
    {
        int consumedReward = (int)SkateboardDailyReward.TryConsumeReward(this, "CheckDailyReward");
        if (consumedReward > 0)
        {
            bonusDailyRewardEXP = consumedReward;
        }
        else
        {
            NextPopup();
        }
    }


    protected void CheckNewHighScore()
    {
        // The flag is cleared before the popup, so each new high score is announced once; the
        // total score is passed along to the popup.
        if (currentProfile.HasNewScore)
        {
            currentProfile.HasNewScore = false;
            PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get("session_high_score_popup"), Language.Get("daily_reward_consume_title"), this, "NextPopup", SkatingScore.TOTAL_SCORE.Data);
        }
        else
        {
            NextPopup();
        }
    }

    /// <summary>
    /// The popup's callback is this method, so it loops one popup per queued achievement and then
    /// calls NextPopup. Example: queued Exp values 100 and 50 give two popups and raise
    /// achievementEXP by 150. Exp is shown with "N0" in the current language's culture, so 1500
    /// appears as "1,500" in English.
    /// </summary>
    protected void CheckAchievements()
    {
        currentProfile.ValidateAchievements(false);

        if (m_collectedAchievements.Count > 0)
        {
            SkateboardAchievement achievement = m_collectedAchievements.Dequeue();
            achievementEXP += achievement.Exp;
            string message = string.Format(Language.Get("results_popup_achievements_completed_desc"), achievement.LocalizedPopup, achievement.Exp.ToString("N0", Language.GetCultureForCurrentLanguage()));
            PopUpController.GetInstance().ShowSmallInfoPopup(message,
                Language.Get("daily_reward_consume_title"), this, "CheckAchievements", false);
        }
        else
        {
            m_collectedAchievements.Clear();

            NextPopup();
        }
    }


    protected void CheckCloudConflict()
    {
        // Needs cloud support on the platform, an implemented cloud plugin in FORK mode, and no
        // handler yet. When all hold, the prefab is hidden, a handler is added and the subclass is
        // told; the queue does not advance from here.
        if (PluginDatabase.Instance.CurrentPlatformDefinition.CloudEnabled && RRPlugins.GetInstance().Cloud.IsImplemented() && RRPlugins.GetInstance().Cloud.Mode == RRCloud.eRRCloudMode.FORK && m_cloudSaveHandler == null)
        {
            prefabGO.SetActive(false);
            m_cloudSaveHandler = gameObject.AddComponent<CloudSaveHandler>();
            OnUICloudConflict(true);
        }
        else
        {
            NextPopup();
        }
    }

    /// <summary>
    /// Asks only when location access is not yet granted. Unlike the Check steps, it never calls
    /// NextPopup.
    /// </summary>
    protected void CheckLocationPermission()
    {
        if (!RRPlugins.GetInstance().AppPermission.IsPermitted(RRAppPermissionType.LOCATION_ACCESS))
        {
            RRPlugins.GetInstance().AppPermission.AskPermission(RRAppPermissionType.LOCATION_ACCESS);
        }
    }

    protected virtual void OnUICloudConflict(bool aIsActive)
    {
    }

    /// <summary>
    /// Sends an analytics design event named after the upper-cased achievement name, with the
    /// completed session count as its value, then queues the achievement for CheckAchievements.
    /// </summary>
    protected void OnAchievementCollected(SkateboardAchievement aAchievement)
    {
        //STAT: ACHIEVEMENT
        GameAnalytics.NewDesignEvent("ACHIEVEMENT:" + aAchievement.name.ToUpper(), (float)currentProfile.CurrentCompletedSessions);
        m_collectedAchievements.Enqueue(aAchievement);
    }

    protected void OnObjectiveCollected(SkateboardObjectiveDefinition aObjective)
    {
        m_collectedObjectives.Add(aObjective);
    }

    /// <summary>
    /// Adds every collected ExpValue into objectiveEXP and counts the objectives. Example: three
    /// objectives worth 100, 200 and 300, with objectiveEXP starting at 0, pick the plural text
    /// with "3" and "600". The singular text shows objectiveEXP with plain ToString. The list is
    /// cleared after the popup is shown or NextPopup has returned.
    /// </summary>
    protected void CheckObjectives()
    {
        currentProfile.ValidateObjectives(false);
        int objCount = 0;

        Debug.Log(m_collectedObjectives.Count);
        if (m_collectedObjectives.Count > 0)
        {
            foreach (var objective in m_collectedObjectives)
            {
                objectiveEXP += objective.ExpValue;
                objCount++;
            }

            if (objCount == 1)
            {
                PopUpController.GetInstance().ShowInfoPopup(string.Format(Language.Get("session_objective_popup"), objectiveEXP.ToString()),
                Language.Get("daily_reward_consume_title"), this, "NextPopup", false);
            }
            else
            {
                PopUpController.GetInstance().ShowInfoPopup(string.Format(Language.Get("session_objectives_popup"), objCount.ToString(), objectiveEXP.ToString("N0", Language.GetCultureForCurrentLanguage())),
                 Language.Get("daily_reward_consume_title"), this, "NextPopup", false);
            }
        }
        else
        {
            NextPopup();
        }

        m_collectedObjectives.Clear();
    }

    protected void CheckSuperGreg()
    {
        // Shown once per profile, once CanUseCompleteStats is true; an analytics event with one
        // custom attribute is logged first.
        if (!currentProfile.HasShownSuperGregPopup && SkateboardPlayerProfileManager.Instance.CanUseCompleteStats())
        {
            Dictionary<string, string> customAttributes = new Dictionary<string, string>();
            customAttributes.Add("UnlockedSuperRider", "Unlocked");
            RRPlugins.GetInstance().Analytics.LogEventWithParameters("SuperRider", customAttributes);

            currentProfile.HasShownSuperGregPopup = true;
            PopUpController.GetInstance().ShowInfoPopup(Language.Get("session_special_rider_popup"), Language.Get("daily_reward_consume_title"), this, "NextPopup", false);
        }
        else
        {
            NextPopup();
        }
    }

    protected void CheckTrackUnlock()
    {
        // A pending track flag is cleared and announced with a count of 1. Only when there is no
        // flag does the full app unlock every level whose unlock is pending and not yet done, and
        // then move on.
        if (currentProfile.HasUnlockedNewTrack)
        {
            currentProfile.HasUnlockedNewTrack = false;
            PopUpController.GetInstance().ShowLargeInfoPopup(string.Format(Language.Get("session_new_track_popup"), 1), Language.Get("daily_reward_consume_title"), this, "NextPopup");
        }
        else
        {
            if (CONST.APP_TYPE == AppType.full)
            {
                for (int i = 0; i < SkateboardGameDatabase.Instance.LevelDefinitions.Count; i++)
                {
                    if (currentProfile.GetLevelProgress(i).isUnlockPending && !currentProfile.GetLevelProgress(i).isUnlocked)
                    {
                        currentProfile.UnlockLevel(i);
                    }
                }
            }
            NextPopup();
        }
    }

    protected void CheckNewItemUnlock()
    {
        // Picks the singular or plural text, then resets the counter so the same unlocks are not
        // announced again.
        if (currentProfile.UnlockedItemCount > 0)
        {
            if (currentProfile.UnlockedItemCount == 1)
            {
                PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get("session_new_item_popup"), Language.Get("daily_reward_consume_title"), this, "NextPopup");
            }
            else
            {
                PopUpController.GetInstance().ShowLargeInfoPopup(string.Format(Language.Get("session_new_items_popup"), currentProfile.UnlockedItemCount), Language.Get("daily_reward_consume_title"), this, "NextPopup");
            }
            currentProfile.UnlockedItemCount = 0;
        }
        else
        {
            NextPopup();
        }
    }

    protected void CheckVersion()
    {
        // The flag is cleared so the popup appears once. Its callback is GoToMarket, which opens
        // the store and then moves the queue on.
        if (PluginController.INSTANCE.showVersionPopup)
        {
            PluginController.INSTANCE.showVersionPopup = false;

            PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get(CONST.VersionPopup), Language.Get("popup_app_update"), this, "GoToMarket", -1L);
        }
        else
        {
            NextPopup();
        }
    }

    /// <summary>
    /// The popup's callback is this method, so it repeats until ConsumePendingReward returns zero
    /// or less. Each reward is converted by GetEXPAmount and then added to both the current EXP and
    /// the total EXP.
    /// </summary>
    protected void CheckPendingReward()
    {
        int pendingEXP = RRMediationController.INSTANCE.ConsumePendingReward();

        if (pendingEXP > 0)
        {
            pendingEXP = currentProfile.GetEXPAmount(pendingEXP);
            currentProfile.ProfileEXP += pendingEXP;
            currentProfile.ProfileTotalEXP += pendingEXP;
            Debug.Log("Received pendingreward of " + pendingEXP);
            PopUpController.GetInstance().ShowSmallInfoPopup(string.Format(Language.Get("popup_experience_points_text"), pendingEXP.ToString("N0", Language.GetCultureForCurrentLanguage())),
                Language.Get("popup_sucessful_title"), this, "CheckPendingReward");
        }
        else
        {
            NextPopup();
        }
    }

    private void GoToMarket()
    {
        RRPlugins.GetInstance().VersionCheck.GoToMarket();
        NextPopup();
    }

    /// <summary>
    /// Runs only the first time for a profile, filling in the default name. A local variable hides
    /// the currentProfile property here. If the default name is invalid, the name prompt opens with
    /// OnConfirmNameChange and CreateProfile as callbacks; otherwise the profile is saved and the
    /// queue moves on.
    /// </summary>
    protected void CreateProfile()
    {
        SkateboardPlayerProfile currentProfile = SkateboardPlayerProfileManager.Instance.GetCurrentProfile();

        if (!currentProfile.HasShownCreateProfile)
        {
            currentProfile.HasShownCreateProfile = true;
            currentProfile.ProfileName = SkateboardPlayerProfile.GetDefaultPlayerName();

            if (!Utils.IsValidPlayerName(currentProfile.ProfileName))
            {
                PopUpController.GetInstance().TakeUserName(string.Empty, this, "OnConfirmNameChange", "CreateProfile");
            }
            else
            {
                currentProfile.Save(Guid.NewGuid(), true);
                NextPopup();
            }
        }
        else
        {
            NextPopup();
        }
    }

    /// <summary>
    /// Called by name from the warning popup in OnConfirmNameChange to reopen the same name prompt.
    /// </summary>
    private void RetryName()
    {
        PopUpController.GetInstance().TakeUserName(string.Empty, this, "OnConfirmNameChange", "CreateProfile");
    }

    /// <summary>
    /// An invalid name shows a warning whose callback is RetryName. An empty valid name reopens the
    /// prompt and returns before ConfigProfile. A good name is saved under a new Guid and the queue
    /// moves on; ConfigProfile runs after both the invalid case and the saved case.
    /// </summary>
    public virtual void OnConfirmNameChange(string textInput)
    {
        textInput = Utils.ValidateName(textInput).ToUpper();

        if (!Utils.IsValidPlayerName(textInput))
        {
            PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get("popup_not_valid_text"), Language.Get(EN_LANG.WARNING_TEXT), this, "RetryName");
        }
        else
        {
            if (textInput.Length == 0)
            {
                PopUpController.GetInstance().TakeUserName(string.Empty, this, "OnConfirmNameChange", "CreateProfile");
                return;
            }
            else
            {
                SkateboardPlayerProfileManager.Instance.GetCurrentProfile().ProfileName = textInput;
                SkateboardPlayerProfileManager.Instance.GetCurrentProfile().Save(Guid.NewGuid(), true);

                NextPopup();
            }
        }

        ConfigProfile();
    }

    /// <summary>
    /// Hook called by NextPopup when the queue is empty.
    /// </summary>
    protected virtual void OnQueueComplete()
    {

    }

    /// <summary>
    /// Fills the NAME and PTS child texts, with PTS showing ProfileEXP in "N0" format, and hides
    /// the EXP child.
    /// </summary>
    protected void ConfigCommonProfileInfo(Transform aProfileInfoRoot)
    {
        Utils.TrySetChildText(aProfileInfoRoot, "NAME", string.Format(Language.Get("profile_name_text"), currentProfile.ProfileName));
        Utils.TrySetChildText(aProfileInfoRoot, "PTS", string.Format(Language.Get("profile_exp_text"), currentProfile.ProfileEXP.ToString("N0", Language.GetCultureForCurrentLanguage())));
        Utils.TrySetChildActive(aProfileInfoRoot.gameObject, "EXP", false, false);
    }


    protected void TryShowBannerAd(bool forceClose = false)
    {
        // Needs an implemented mediation controller, a valid mediation instance, and
        // AreAdsAvailable.
        if (RRPlugins.GetInstance().MediationController.IsImplemented() && RRMediationController.IsVaild() && AreAdsAvailable())
        {
            bool showLargeAd = false;
            bool showSmallAd = false;
            SkateboardUIDatabase.SkateboardUISettings settings = SkateboardUIDatabase.Instance.GetUISetting(RRApplication.activeSceneName);

            // The small banner depends on the per-scene setting for the current resolution text.
            // When the scene has no settings, the banner is shown. When the resolution matches no
            // case, showSmallAd stays false, so auto-update is locked and any banner is closed.
            if (settings != null)
            {
                switch (CONST.GetResolutionText())
                {
                    case "960":
                        showSmallAd = settings.SmallAdsAvailable960;
                        break;
                    case "1024":
                        showSmallAd = settings.SmallAdsAvailable1024;
                        showLargeAd = !settings.LargeAdsAvailable1024;
                        break;
                    case "1136":
                        showSmallAd = settings.SmallAdsAvailable1136;
                        break;
                    case "1280":
                        showSmallAd = settings.SmallAdsAvailable1280;
                        if (RREtcetera.isLargeDevice())
                        {
                            showLargeAd = settings.LargeAdsAvailable1280;
                        }
                        break;
                }
            }
            else
            {
                showSmallAd = true;
            }

            if (showSmallAd)
            {
                RRPlugins.GetInstance().MediationController.ShowBannerAd();
            }
            else
            {
                RRMediationController.INSTANCE.LockAutoUpdate();
                RRMediationController.INSTANCE.CloseBannerAd();
            }
        }
    }
}
