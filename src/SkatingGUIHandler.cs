/*
 * Builds the in-game skating HUD from a resolution-specific prefab and turns player input into
 * control fields on the SkatingEngine held in gScript. Init must run first, because it caches
 * every button, glow and bar the other methods toggle and registers the four touch action
 * delegates. Each update_UI call then routes to one of three paths: the edit-mode layout,
 * device_controls polling for gamepad and keyboard, or UpdateUIForNormalMode for the touch stick
 * and tilt. All three write steering, pressure and direction flags on gScript. Pause and resume
 * share the global CONST.GAME_STATE and Time.timeScale with other controllers, and a pause request
 * is finished one Update later by DelayedPause.
 */
using UnityEngine;


using RRPlugin;
using VideoRecordingQuality = eVideoRecordingSetting;

/// <summary>
/// Skating G.U.I. (Graphical User Interface) handler.
/// 
/// Note that a lot of functions in this file seem related to touch inputs, but they are in fact more general.
/// The Unity event system converts controller and keyboard inputs into pseudo-touch events and uses them to "press" any screen element under the position of the mouse cursor.
/// 
/// All graphical elements tagged with the UIButton component are "pressable" using any kind of input.
/// </summary>
public class SkatingGUIHandler :MonoBehaviour
{
    /// <summary>
    /// Engine that receives everything this class produces: action presses through apply_button1 to
    /// apply_button4, and steering through PressureX, PressureY, SpinX, vRot and the button_U/D/L/R
    /// flags. Nothing in this class assigns it, so it must be set before update_UI or any button
    /// delegate runs.
    /// </summary>
    public SkatingEngine gScript;
    /// <summary>
    /// Added to this GameObject by Init. It supplies the saved stick offset, the hand setting and
    /// the screen regions that limit where the floating stick may be recentred.
    /// </summary>
    public SkatingEditModeHandler editModeHandler;

    /// <summary>
    /// Changed only through ChangeUIMode. update_UI runs the edit-mode layout path only when this
    /// is edit and the game is paused.
    /// </summary>
    public eUIMode MODE = eUIMode.normal;

    //properties
    public float sRadius = 0;
    private float steeringSpeedfactor = 0;
    /// <summary>
    /// Held-button flags that UpdateButtonControl copies into gScript. Each is cleared once its
    /// matching gScript.last_n timestamp is older than that action's hold time, and every pause
    /// path clears all four.
    /// </summary>
    public bool p1 = false;
    public bool p2 = false;
    public bool p3 = false;
    public bool p4 = false;

    /// <summary>
    /// Set by Init, so it stays null until Init has run on an instance.
    /// </summary>
    public static SkatingGUIHandler INSTANCE = null;
    /// <summary>
    /// Set by pause_game and PauseGameForSnapWarning after time is frozen. The next Update consumes
    /// it and calls DelayedPause, so the options screen is built one frame after the pause itself.
    /// </summary>
    private bool doPause = false;
    public GameObject HUD_GO = null;

    /// <summary>
    /// Mirror of the profile's StickLock toggle, refreshed only by sync_stick_lock. While true, the
    /// stick base is never recentred under a tap.
    /// </summary>
    private bool isStickLock = false;
    /// <summary>
    /// True while the finger that owns the stick lies outside ButtonUIBlock. The floating-stick
    /// recentre in UpdateUIForNormalMode requires it.
    /// </summary>
    private bool isTouched = false;
    /// <summary>
    /// Cleared by ChangeUIMode so that the next update_UI reapplies the saved stick offsets and
    /// reloads the hand setting.
    /// </summary>
    private bool uiInitialized = false;

    //button definations
    private Rect UpperUI = new Rect(0, 270, 480, 50);
    /// <summary>
    /// Half of the screen that holds the action buttons, rebuilt by RefreshButtonUIBlock from the
    /// playing hand. A touch that begins inside it never becomes the stick finger.
    /// </summary>
    private Rect ButtonUIBlock = new Rect();


    //buttons
    /// <summary>
    /// first button
    /// </summary>
    private UIButton grabBTN = null;
    /// <summary>
    /// second button
    /// </summary>
    private UIButton grindBTN = null;
    /// <summary>
    /// third button
    /// </summary>
    private UIButton kickBTN = null;
    /// <summary>
    /// fourth button
    /// </summary>
    private UIButton ollieBTN = null;

    //gamepad buttons
    /// <summary>
    /// first gamepad button
    /// </summary>
    private UIButton grabGamepadBTN = null;
    /// <summary>
    /// second gamepad button
    /// </summary>
    private UIButton grindGamepadBTN = null;
    /// <summary>
    /// third gamepad button
    /// </summary>
    private UIButton kickGamepadBTN = null;
    /// <summary>
    /// fourth gamepad button
    /// </summary>
    private UIButton ollieGamepadBTN = null;

    /// <summary>
    /// Keyboard prompt buttons. Every use of these and of the keyboard glow buttons is guarded by a
    /// null check, unlike the touch and gamepad buttons.
    /// </summary>
    private UIButton grabKeyboardBTN = null;
    private UIButton grindKeyboardBTN = null;
    private UIButton kickKeyboardBTN = null;
    private UIButton ollieKeyboardBTN = null;
    private UIButton upKeyboardBTN = null;
    private UIButton downKeyboardBTN = null;
    private UIButton leftKeyboardBTN = null;
    private UIButton rightKeyboardBTN = null;

    //TUTORIAL - glow stuff
    private UIButton grabGlowBTN = null;
    private UIButton grindGlowBTN = null;
    private UIButton kickGlowBTN = null;
    private UIButton ollieGlowBTN = null;
    private UIButton grabGamepadGlowBTN = null;
    private UIButton grindGamepadGlowBTN = null;
    private UIButton kickGamepadGlowBTN = null;
    private UIButton ollieGamepadGlowBTN = null;
    private UIButton grabKeyboardGlowBTN = null;
    private UIButton grindKeyboardGlowBTN = null;
    private UIButton kickKeyboardGlowBTN = null;
    private UIButton ollieKeyboardGlowBTN = null;
    private UIButton upKeyboardGlowBTN = null;
    private UIButton downKeyboardGlowBTN = null;
    private UIButton leftKeyboardGlowBTN = null;
    private UIButton rightKeyboardGlowBTN = null;

    /// <summary>
    /// Direction glows around the on-screen stick. They receive the same offset as the stick base
    /// whenever the base is moved, reset or restored, so they stay centred on it.
    /// </summary>
    private UIButton upGlowBTN = null;
    private UIButton downGlowBTN = null;
    private UIButton leftGlowBTN = null;
    private UIButton rightGlowBTN = null;

    /// <summary>
    /// Gamepad stick prompt and its four direction glows, shown only in GAMEPAD input mode by the
    /// tutorial helpers.
    /// </summary>
    private UIButton stickBaseControllerBtn = null;
    private UIButton upGlowControllerBTN = null;
    private UIButton downGlowControllerBTN = null;
    private UIButton leftGlowControllerBTN = null;
    private UIButton rightGlowControllerBTN = null;

    //stick and pause buttons
    private UIButton stickBTN = null;
    private UIButton stickBaseBTN = null;
    /// <summary>
    /// Holds the stick base's centre point measured at zero offset in update_UI. Recentre offsets
    /// are computed relative to this fixed centre, not the base's current position.
    /// </summary>
    private GUI_INFO stickBaseGuiInfo;
    /// <summary>
    /// The top timer element doubles as the pause button. Init wires it to OnPauseGame and hides it
    /// on the TV platforms that RREtcetera detects.
    /// </summary>
    private UIButton pauseButton = null;

    //music and tutorial bars
    private GameObject hudMusicGO = null;
    private GameObject cinematicMusicGO = null;
    /// <summary>
    /// m_hudMusicBarController is attached once in Init and reused, while m_previewBarController is
    /// replaced by a newly added component on each ShowCinematicMusicBar call.
    /// </summary>
    private MusicBarController m_hudMusicBarController = null;
    private MusicBarController m_previewBarController = null;
    private GameObject tutorialBar = null;
    private TutorialBarController m_tutorialBarController = null;

    /// <summary>
    /// Init destroys exactly one of tutorialFadeInOut and cinematicFadeInOut depending on the game
    /// mode, so only the one for the current mode refers to a live object afterwards.
    /// </summary>
    public SkateboardTutorialHUDFadeInOut tutorialFadeInOut = null;
    public SkateboardTutorialHUDFadeInOut bailFadeInOut = null;
    public SkateboardTutorialHUDFadeInOut cinematicFadeInOut = null;

    //stick related variables
    private Vector2 CurrentInterpolatedJoystickPosition;
    /// <summary>
    /// Smoothed stick value that eases toward the raw stick each frame. It is zeroed whenever the
    /// stick finger is not held, so steering restarts from rest on the next grab.
    /// </summary>
    private Vector2 LastRawJoystickInput;
    private Vector2 LastCurvedRawNavigationInput;
    /// <summary>
    /// World-space centre of the stick base with x multiplied by CONST.DELTA_RATIO and z forced to
    /// -15. Touch vectors are measured from it.
    /// </summary>
    private Vector3 stickOrigin = Vector3.zero;
    private bool uiActive = false;
    public bool accelerometerLeft = false;
    public bool accelerometerRight = false;
    /// <summary>
    /// Counts consecutive frames the stick finger has been held. Once above zero, the finger stays
    /// captured wherever it drags. It is reset to zero in the branch where no touches are present.
    /// </summary>
    private int stickTouchHoldCount = 0;
    private float stickRadius = 0;
    /// <summary>
    /// Last processed stick axes, exposed by GetUIStickAxis. update_UI zeroes them on every call
    /// and only UpdateGameValue refills them, so they read zero on frames without stick input.
    /// </summary>
    private float m_percentageX = 0;
    private float m_percentageY = 0;
    private float m_rotation = 0;
    /// <summary>
    /// Smoothed tilt steering angle added to the camera yaw. It snaps to zero when the tilt changes
    /// side.
    /// </summary>
    private float m_tiltRotation = 0;
    /// <summary>
    /// Smoothed steering amounts for device controls. valueX eases toward a negative value for left
    /// and valueY toward a positive value for right, and each is zeroed when its direction is
    /// released.
    /// </summary>
    private float valueX = 0;
    private float valueY = 0;

    /// <summary>
    /// Created lazily by the first DelayedPause and reused afterwards. While it is null, the
    /// controller and device-back resume paths do nothing.
    /// </summary>
    private SkatingInGameOption ingameOption = null;
    /// <summary>
    /// Lower bound for the HUD's horizontal scale in OnScreenResize, which keeps the scale from
    /// reaching zero or going negative.
    /// </summary>
    protected float minWidthRatio = 0.01f;

    // Interaction related variables
    public ButtonInput activeButton = ButtonInput.NotActive;
    /// <summary>
    /// Finger id that owns the on-screen stick, or -1 when none does. activeButton, just above,
    /// lets only one touch action button act at a time until that button is released.
    /// </summary>
    private int currentFingerId = -1;

    /// <summary>
    /// Assigned from DEVICE.IsLarge in Start, so it reads false for any code that runs before
    /// Start, including Init's tablet layout check if Init is called first.
    /// </summary>
    bool isTablet = false;

    /// <summary>
    /// Layout root chosen in Init, either GAMEPLAY or GAMEPLAY_TABLET. All stick and button lookups
    /// are made under it.
    /// </summary>
    Transform m_gameplayRoot;
    public Transform GameplayRoot
    {
        get { return m_gameplayRoot; }
    }

    //singleton accessing
    /// <summary>
    /// HUD (Heads-Up Display) initialization
    /// </summary>
    public void Init()
    {
        // Init must run before any other member is used. Every cached button, glow, bar and fade
        // is looked up here, and most later methods dereference them directly.
        INSTANCE = this;
        p1 = p2 = p3 = p4 = false;
        GameObject go = null;
        //show HUD view
        HUD_GO = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "HUD_" + CONST.GetResolutionText())) as GameObject;
        HUD_GO.transform.localScale = new Vector3(CONST.DELTA_RATIO, 1, 1);
        go = HUD_GO;
        go.name = "UI_INGAME_HUD";
        UIButton uiButton = null;

        //check if need to change resolution
        string resolutionText = "GAMEPLAY";
        string otherResolutionText = "GAMEPLAY_TABLET";
        // Only a 1280 layout on a tablet uses the tablet root. Every other case keeps GAMEPLAY.
        if (CONST.GetResolutionText() == "1280" && isTablet)
        {
            resolutionText = "GAMEPLAY_TABLET";
            otherResolutionText = "GAMEPLAY";
        }

        m_gameplayRoot = HUD_GO.transform.FindChild(resolutionText);

        // The other layout root is destroyed if present, leaving a single set of controls under
        // m_gameplayRoot.
        Transform go_temp = (HUD_GO.transform.FindChild(otherResolutionText));
        if (go_temp != null)
            Destroy(go_temp.gameObject);

        GameObject topGO = Utils.FindChildByName(HUD_GO, "TOP", false);
        // Displays with overscan get the UI camera resized and hide the standard header frame.
        // Other displays hide the TV header instead.
        if (RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan()) {
            AdaptElementsForTV();

            GameObject topHeaderGO = Utils.FindChildByName(topGO, "UI_header_frame", false);
            topHeaderGO.SetActive(false);
        } else {
            Utils.TrySetChildActive(topGO, "UI_header_frame_tv", false);
        }





        // The stick base is captured twice: as stickBaseBTN for offsets, and in stickBaseGuiInfo,
        // whose centre update_UI fills in later.
        GameObject analogStickBaseGO = m_gameplayRoot.FindChild("STICK/UI_analog_stick_base").gameObject;
        stickBaseGuiInfo = new GUI_INFO();
        stickBaseGuiInfo.element = analogStickBaseGO.GetComponent<UIButton>();
        stickBaseGuiInfo.centerPos = Vector3.zero;
        stickBTN = ((Transform)m_gameplayRoot.FindChild("STICK/UI_analog_stick")).GetComponent<UIButton>();
        stickBaseBTN = analogStickBaseGO.GetComponent<UIButton>();

        tutorialFadeInOut = HUD_GO.transform.FindChild("TUTORIAL_FADE_IN_OUT").GetComponent<SkateboardTutorialHUDFadeInOut>();
        // All three fades start fully faded out before one of them is destroyed below.
        tutorialFadeInOut.ForceFadeOut();

        bailFadeInOut = HUD_GO.transform.FindChild("BAIL_FADE_IN_OUT").GetComponent<SkateboardTutorialHUDFadeInOut>();
        bailFadeInOut.ForceFadeOut();

        cinematicFadeInOut = HUD_GO.transform.FindChild("CINEMATIC_FADE_IN_OUT").GetComponent<SkateboardTutorialHUDFadeInOut>();
        cinematicFadeInOut.ForceFadeOut();


        // Tutorial keeps only the tutorial fade, and every other mode keeps only the cinematic
        // fade.
        if (CONST.GAME_MODE != GameMode.Tutorial)
        {
            GameObject.Destroy(tutorialFadeInOut.gameObject);
        }
        else
        {
            GameObject.Destroy(cinematicFadeInOut.gameObject);
        }

        // Each action has touch, gamepad and keyboard variants plus a glow for each, all looked up
        // under BUTTONS in the chosen layout root.
        grabBTN = ((Transform)m_gameplayRoot.FindChild("BUTTONS/UI_hud_grab")).GetComponent<UIButton>();
        grabGlowBTN = ((Transform)m_gameplayRoot.transform.FindChild("BUTTONS/UI_hud_grab_glow")).GetComponent<UIButton>();
        grindBTN = ((Transform)m_gameplayRoot.FindChild("BUTTONS/UI_hud_grind")).GetComponent<UIButton>(); ;
        grindGlowBTN = ((Transform)m_gameplayRoot.transform.FindChild("BUTTONS/UI_hud_grind_glow")).GetComponent<UIButton>();
        kickBTN = ((Transform)m_gameplayRoot.FindChild("BUTTONS/UI_hud_kick")).GetComponent<UIButton>(); ;
        kickGlowBTN = ((Transform)m_gameplayRoot.transform.FindChild("BUTTONS/UI_hud_kick_glow")).GetComponent<UIButton>();
        ollieBTN = ((Transform)m_gameplayRoot.FindChild("BUTTONS/UI_hud_ollie")).GetComponent<UIButton>(); ;
        ollieGlowBTN = ((Transform)m_gameplayRoot.transform.FindChild("BUTTONS/UI_hud_ollie_glow")).GetComponent<UIButton>();


        grabGamepadBTN = ((Transform)m_gameplayRoot.FindChild("BUTTONS/UI_hud_grab_gamepad")).GetComponent<UIButton>();
        grabGamepadGlowBTN = ((Transform)m_gameplayRoot.transform.FindChild("BUTTONS/UI_hud_grab_gamepad_glow")).GetComponent<UIButton>();
        grindGamepadBTN = ((Transform)m_gameplayRoot.FindChild("BUTTONS/UI_hud_grind_gamepad")).GetComponent<UIButton>();
        grindGamepadGlowBTN = ((Transform)m_gameplayRoot.transform.FindChild("BUTTONS/UI_hud_grind_gamepad_glow")).GetComponent<UIButton>();
        kickGamepadBTN = ((Transform)m_gameplayRoot.FindChild("BUTTONS/UI_hud_kick_gamepad")).GetComponent<UIButton>();
        kickGamepadGlowBTN = ((Transform)m_gameplayRoot.transform.FindChild("BUTTONS/UI_hud_kick_gamepad_glow")).GetComponent<UIButton>();
        ollieGamepadBTN = ((Transform)m_gameplayRoot.FindChild("BUTTONS/UI_hud_ollie_gamepad")).GetComponent<UIButton>();
        ollieGamepadGlowBTN = ((Transform)m_gameplayRoot.transform.FindChild("BUTTONS/UI_hud_ollie_gamepad_glow")).GetComponent<UIButton>();

        grabKeyboardBTN = ((Transform)m_gameplayRoot.FindChild("BUTTONS/UI_hud_grab_keyboard")).GetComponent<UIButton>();
        grabKeyboardGlowBTN = ((Transform)m_gameplayRoot.transform.FindChild("BUTTONS/UI_hud_grab_keyboard_glow")).GetComponent<UIButton>();
        grindKeyboardBTN = ((Transform)m_gameplayRoot.FindChild("BUTTONS/UI_hud_grind_keyboard")).GetComponent<UIButton>();
        grindKeyboardGlowBTN = ((Transform)m_gameplayRoot.transform.FindChild("BUTTONS/UI_hud_grind_keyboard_glow")).GetComponent<UIButton>();
        kickKeyboardBTN = ((Transform)m_gameplayRoot.FindChild("BUTTONS/UI_hud_kick_keyboard")).GetComponent<UIButton>();
        kickKeyboardGlowBTN = ((Transform)m_gameplayRoot.transform.FindChild("BUTTONS/UI_hud_kick_keyboard_glow")).GetComponent<UIButton>();
        ollieKeyboardBTN = ((Transform)m_gameplayRoot.FindChild("BUTTONS/UI_hud_ollie_keyboard")).GetComponent<UIButton>();
        ollieKeyboardGlowBTN = ((Transform)m_gameplayRoot.transform.FindChild("BUTTONS/UI_hud_ollie_keyboard_glow")).GetComponent<UIButton>();
        upKeyboardBTN = ((Transform)m_gameplayRoot.FindChild("BUTTONS/UI_hud_up_keyboard")).GetComponent<UIButton>();
        upKeyboardGlowBTN = ((Transform)m_gameplayRoot.transform.FindChild("BUTTONS/UI_hud_up_keyboard_glow")).GetComponent<UIButton>();
        downKeyboardBTN = ((Transform)m_gameplayRoot.FindChild("BUTTONS/UI_hud_down_keyboard")).GetComponent<UIButton>();
        downKeyboardGlowBTN = ((Transform)m_gameplayRoot.transform.FindChild("BUTTONS/UI_hud_down_keyboard_glow")).GetComponent<UIButton>();
        leftKeyboardBTN = ((Transform)m_gameplayRoot.FindChild("BUTTONS/UI_hud_left_keyboard")).GetComponent<UIButton>();
        leftKeyboardGlowBTN = ((Transform)m_gameplayRoot.transform.FindChild("BUTTONS/UI_hud_left_keyboard_glow")).GetComponent<UIButton>();
        rightKeyboardBTN = ((Transform)m_gameplayRoot.FindChild("BUTTONS/UI_hud_right_keyboard")).GetComponent<UIButton>();
        rightKeyboardGlowBTN = ((Transform)m_gameplayRoot.transform.FindChild("BUTTONS/UI_hud_right_keyboard_glow")).GetComponent<UIButton>();

        upGlowBTN = ((Transform)m_gameplayRoot.transform.FindChild("STICK/UP_GLOW")).GetComponent<UIButton>();
        downGlowBTN = ((Transform)m_gameplayRoot.transform.FindChild("STICK/DOWN_GLOW")).GetComponent<UIButton>();
        leftGlowBTN = ((Transform)m_gameplayRoot.transform.FindChild("STICK/LEFT_GLOW")).GetComponent<UIButton>();
        rightGlowBTN = ((Transform)m_gameplayRoot.transform.FindChild("STICK/RIGHT_GLOW")).GetComponent<UIButton>();

        stickBaseControllerBtn = ((Transform)m_gameplayRoot.FindChild("STICK/UI_STICK_BASE_CONTROLLER")).GetComponent<UIButton>();
        upGlowControllerBTN = ((Transform)m_gameplayRoot.FindChild("STICK/UP_GLOW_CONTROLLER")).GetComponent<UIButton>();
        downGlowControllerBTN = ((Transform)m_gameplayRoot.FindChild("STICK/DOWN_GLOW_CONTROLLER")).GetComponent<UIButton>();
        leftGlowControllerBTN = ((Transform)m_gameplayRoot.FindChild("STICK/LEFT_GLOW_CONTROLLER")).GetComponent<UIButton>();
        rightGlowControllerBTN = ((Transform)m_gameplayRoot.FindChild("STICK/RIGHT_GLOW_CONTROLLER")).GetComponent<UIButton>();

        // Called here so that every touch control and glow starts hidden. SetUIActive at the end
        // of Init re-enables what the current input mode needs.
        SetTutorialTaskGlow(eTutorialTasks.None);





        // Only the touch buttons get input delegates. Gamepad and keyboard actions are polled in
        // device_controls instead.
        grindBTN.AddInputDelegate(grindButtonDelegate);
        grabBTN.AddInputDelegate(grabButtonDelegate);
        kickBTN.AddInputDelegate(kickButtonDelegate);
        ollieBTN.AddInputDelegate(ollieButtonDelegate);

        go = HUD_GO;
        // methodToInvoke is a method name string, so renaming OnPauseGame would silently
        // disconnect the pause button.
        uiButton = go.transform.FindChild("TOP/UI_timer_hud").GetComponent<UIButton>();
        uiButton.scriptWithMethodToInvoke = this;
        uiButton.methodToInvoke = "OnPauseGame";
        uiButton.touchScaleFactor = new Vector3(15.0f, 3.0f, 1.0f);
        pauseButton = uiButton;

        // Stick lock, opacity and steering type are read from the current profile so the HUD
        // matches saved options from the first frame.
        sync_stick_lock();
        OpacityLevel ocitem = SkateboardPlayerProfileManager.Instance.GetCurrentProfile().Opacity;
        set_opacity(ocitem);
        SteeringSystem temp_vItem =SkateboardPlayerProfileManager.Instance.GetCurrentProfile().SteeringSystem;
        CONST.STERRING_TYPE = temp_vItem;

        //check if pickups are visible
        if (SkatePartyLetterManager.IsAvailableForGameMode() == false)
        {
            SetPickupsVisible(false);
        }

        //center top
        UpperUI.x = 0;
        // A band one tenth of the screen tall, starting at 90 percent of its height. On a
        // 1920x1080 screen it becomes x 0, y 972, width 1920, height 108.
        UpperUI.y = RRScreen.Height * 0.9f;
        UpperUI.width = RRScreen.Width;
        UpperUI.height = RRScreen.Height * 0.1f;

        // Added here so the edit-mode handler exists before ChangeUIMode or update_UI call into
        // it.
        editModeHandler = (SkatingEditModeHandler)this.gameObject.AddComponent(typeof(SkatingEditModeHandler));
        editModeHandler.InitializeEditMode();

        //initialize radius at the beginning
        if (CONST.GetResolutionText() == "1024")
            sRadius = CONST.STICK_RADIUS_IPAD;
        else
            sRadius = CONST.STICK_RADIUS_IPHONE;

        // The HUD starts in cinematic view, and only CINEMATIC and its fade stay active until
        // StartGame switches visibility.
        SetCinematicVisible(true);

        // Pickup icons are made display-only. In this class, only OnItemPickup changes their
        // state.
        disable_input();

        // The music bars and the tutorial bar each exist in a TV and a standard variant. The
        // variant matching the overscan check is kept, and the other is deactivated.
        hudMusicGO = HUD_GO.transform.FindChild(RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan() ? "BOTTOM/HUD_MUSIC_TV" : "BOTTOM/HUD_MUSIC").gameObject;
        GameObject hudMusicExtraGO = HUD_GO.transform.FindChild(RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan() ? "BOTTOM/HUD_MUSIC" : "BOTTOM/HUD_MUSIC_TV").gameObject;
        if (hudMusicExtraGO != null) {
            hudMusicExtraGO.SetActive(false);
        }

        // The bar controller is attached to the HUD music bar once here and reused by
        // ShowHUDMusicBar.
        m_hudMusicBarController = hudMusicGO.AddComponent<MusicBarController>();

        cinematicMusicGO = HUD_GO.transform.FindChild(RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan() ? "CINEMATIC/UIMusic_TV" : "CINEMATIC/UIMusic").gameObject;
        GameObject cinematicMusicExtraGO = HUD_GO.transform.FindChild(RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan() ? "CINEMATIC/UIMusic" : "CINEMATIC/UIMusic_TV").gameObject;
        if (cinematicMusicExtraGO != null) {
            cinematicMusicExtraGO.SetActive(false);
        }


        // Both music bars stay hidden until a Show call activates them.
        hudMusicGO.SetActive(false);
        cinematicMusicGO.SetActive(false);

        if (RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan()) {
            // On overscan displays, the cinematic music bar is shifted 1.5 world units to the
            // left.
            cinematicMusicGO.transform.position = new Vector3(cinematicMusicGO.transform.position.x - 1.5f, cinematicMusicGO.transform.position.y, cinematicMusicGO.transform.position.z);
        }

        tutorialBar = HUD_GO.transform.FindChild(RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan() ? "BOTTOM/TUTORIAL_TIPS_TV" : "BOTTOM/TUTORIAL_TIPS").gameObject;
        GameObject tutorialBarExtraGO = HUD_GO.transform.FindChild(RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan() ? "BOTTOM/TUTORIAL_TIPS" : "BOTTOM/TUTORIAL_TIPS_TV").gameObject;
        if (tutorialBarExtraGO != null) {
            tutorialBarExtraGO.SetActive(false);
        }

        // The help element is looked up before the bar is deactivated. In Tutorial mode, tapping
        // it calls ShowTaskPopup by name.
        GameObject helpGO = tutorialBar.transform.FindChild("TutorialHelp").gameObject;
        m_tutorialBarController = tutorialBar.AddComponent<TutorialBarController>();
        tutorialBar.SetActive(false);

        if (CONST.GAME_MODE == GameMode.Tutorial)
        {
            UIButton helpUIButton = helpGO.GetComponent<UIButton>();
            helpUIButton.scriptWithMethodToInvoke = this;
            helpUIButton.methodToInvoke = "ShowTaskPopup";
        }

        // The TV platforms detected by RREtcetera hide the on-screen pause button. SetUIActive
        // repeats this every time it runs.
        if (RREtcetera.IsAmazonFireTV() || RREtcetera.IsGoogleTV())
        {
            pauseButton.Hide(true);
        }

        // Only TOUCH input shows the on-screen stick and action buttons at start. Every other mode
        // hides them.
        switch (CONST.GetInputMode())
        {
            case eUIInputMode.TOUCH:
                SetUIActive(true);
                break;
            case eUIInputMode.GAMEPAD:
                SetUIActive(false);
                break;
            case eUIInputMode.KEYBOARD:
                SetUIActive(false);
                break;
            default:
                SetUIActive(false);
                break;
        }
        // Builds ButtonUIBlock from CONST.PLAYING_HAND as it stands at this moment.
        RefreshButtonUIBlock();
    }

    /// <summary>
    /// Resizes the camera named UI_Camera to fit overscan. It expects that object to be present in
    /// the scene.
    /// </summary>
    private void AdaptElementsForTV()
    {
        Camera uiCamera = GameObject.Find("UI_Camera").GetComponent<Camera>();

        RROverscanHelper.ResizeCameraForOverscan(uiCamera);
    }

    /// <summary>
    /// Invoked by name from the tutorial help button. It does nothing when no tutorial controller
    /// exists.
    /// </summary>
    void ShowTaskPopup()
    {
        if (SkateboardTutorialController.Instance != null)
        {
            SkateboardTutorialController.Instance.ShowTaskPopup();
        }
    }

    /// <summary>
    /// Shows the controls and glows a tutorial task calls for. None hides the touch stick and
    /// action buttons, and any other task shows them in TOUCH mode only. The switch then sets each
    /// direction and action glow and the gamepad or keyboard prompt groups. For example, Task2Kick
    /// lights kick and ollie and shows action prompts but hides direction prompts. None and any
    /// unlisted task fall to the default, which turns every glow and prompt off.
    /// </summary>
    public void SetTutorialTaskGlow(eTutorialTasks aTask)
    {
        if (aTask == eTutorialTasks.None)
        {
            stickBaseBTN.gameObject.SetActive(false);
            stickBTN.gameObject.SetActive(false);
            grabBTN.gameObject.SetActive(false);
            grindBTN.gameObject.SetActive(false);
            kickBTN.gameObject.SetActive(false);
            ollieBTN.gameObject.SetActive(false);
        }
        else
        {
            switch (CONST.GetInputMode())
            {
                case eUIInputMode.TOUCH:
                    stickBaseBTN.gameObject.SetActive(true);
                    stickBTN.gameObject.SetActive(true);
                    grabBTN.gameObject.SetActive(true);
                    grindBTN.gameObject.SetActive(true);
                    kickBTN.gameObject.SetActive(true);
                    ollieBTN.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }

        switch (aTask)
        {
            case eTutorialTasks.Task1Nav:
                SetTutorialUpActive(true);
                SetTutorialDownActive(true);
                SetTutorialLeftActive(true);
                SetTutorialRightActive(true);
                SetTutorialKickActive(false);
                SetTutorialGrabActive(false);
                SetTutorialOllieActive(false);
                SetTutorialGrindActive(false);

                SetTutorialControlButtons(false);
                SetTutorialDirectionButtons(true);
                break;
            case eTutorialTasks.Task2Kick:
                SetTutorialUpActive(false);
                SetTutorialDownActive(false);
                SetTutorialLeftActive(false);
                SetTutorialRightActive(false);
                SetTutorialKickActive(true);
                SetTutorialGrabActive(false);
                SetTutorialOllieActive(true);
                SetTutorialGrindActive(false);

                SetTutorialControlButtons(true);
                SetTutorialDirectionButtons(false);
                break;
            case eTutorialTasks.Task3GroundGrab:
                SetTutorialUpActive(false);
                SetTutorialDownActive(false);
                SetTutorialLeftActive(false);
                SetTutorialRightActive(false);
                SetTutorialKickActive(false);
                SetTutorialGrabActive(true);
                SetTutorialOllieActive(false);
                SetTutorialGrindActive(false);

                SetTutorialControlButtons(true);
                SetTutorialDirectionButtons(false);
                break;
            case eTutorialTasks.Task4AirGrab:
                SetTutorialUpActive(false);
                SetTutorialDownActive(false);
                SetTutorialLeftActive(false);
                SetTutorialRightActive(false);
                SetTutorialKickActive(false);
                SetTutorialGrabActive(true);
                SetTutorialOllieActive(false);
                SetTutorialGrindActive(false);

                SetTutorialControlButtons(true);
                SetTutorialDirectionButtons(false);
                break;
            case eTutorialTasks.Task5Grind:
                SetTutorialUpActive(false);
                SetTutorialDownActive(false);
                SetTutorialLeftActive(false);
                SetTutorialRightActive(false);
                SetTutorialKickActive(false);
                SetTutorialGrabActive(false);
                SetTutorialOllieActive(false);
                SetTutorialGrindActive(true);

                SetTutorialControlButtons(true);
                SetTutorialDirectionButtons(false);
                break;
            case eTutorialTasks.Task6Handplant:
                SetTutorialUpActive(false);
                SetTutorialDownActive(false);
                SetTutorialLeftActive(true);
                SetTutorialRightActive(true);
                SetTutorialKickActive(false);
                SetTutorialGrabActive(false);
                SetTutorialOllieActive(false);
                SetTutorialGrindActive(false);

                SetTutorialControlButtons(false);
                SetTutorialDirectionButtons(true);
                break;
            case eTutorialTasks.Task7Manual:
                SetTutorialUpActive(true);
                SetTutorialDownActive(true);
                SetTutorialLeftActive(false);
                SetTutorialRightActive(false);
                SetTutorialKickActive(true);
                SetTutorialGrabActive(false);
                SetTutorialOllieActive(true);
                SetTutorialGrindActive(false);

                SetTutorialControlButtons(true);
                SetTutorialDirectionButtons(true);
                break;
            default:
                SetTutorialUpActive(false);
                SetTutorialDownActive(false);
                SetTutorialLeftActive(false);
                SetTutorialRightActive(false);
                SetTutorialKickActive(false);
                SetTutorialGrabActive(false);
                SetTutorialOllieActive(false);
                SetTutorialGrindActive(false);

                SetTutorialControlButtons(false);
                SetTutorialDirectionButtons(false);
                break;
        }
    }

    /// <summary>
    /// Hides all three up glows first, so a change of input mode never leaves a stale one lit, then
    /// shows only the glow for the current mode. The keyboard glow is skipped when null.
    /// </summary>
    private void SetTutorialUpActive(bool aIsActive)
    {
        upGlowBTN.gameObject.SetActive(false);
        upGlowControllerBTN.gameObject.SetActive(false);
        if (upKeyboardGlowBTN != null)
        {
            upKeyboardGlowBTN.gameObject.SetActive(false);
        }

        if (aIsActive)
        {
            switch (CONST.GetInputMode())
            {
                case eUIInputMode.GAMEPAD:
                    upGlowControllerBTN.gameObject.SetActive(true);
                    break;
                case eUIInputMode.KEYBOARD:
                    if (upKeyboardGlowBTN != null)
                    {
                        upKeyboardGlowBTN.gameObject.SetActive(true);
                    }
                    break;
                case eUIInputMode.TOUCH:
                    upGlowBTN.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Same pattern as SetTutorialUpActive, applied to the down glows.
    /// </summary>
    private void SetTutorialDownActive(bool aIsActive)
    {
        downGlowBTN.gameObject.SetActive(false);
        downGlowControllerBTN.gameObject.SetActive(false);
        if (downKeyboardGlowBTN != null)
        {
            downKeyboardGlowBTN.gameObject.SetActive(false);
        }

        if (aIsActive)
        {
            switch (CONST.GetInputMode())
            {
                case eUIInputMode.GAMEPAD:
                    downGlowControllerBTN.gameObject.SetActive(true);
                    break;
                case eUIInputMode.KEYBOARD:
                    if (downKeyboardGlowBTN != null)
                    {
                        downKeyboardGlowBTN.gameObject.SetActive(true);
                    }
                    break;
                case eUIInputMode.TOUCH:
                    downGlowBTN.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Same pattern as SetTutorialUpActive, applied to the left glows.
    /// </summary>
    private void SetTutorialLeftActive(bool aIsActive)
    {
        leftGlowBTN.gameObject.SetActive(false);
        leftGlowControllerBTN.gameObject.SetActive(false);
        if (leftKeyboardGlowBTN != null)
        {
            leftKeyboardGlowBTN.gameObject.SetActive(false);
        }

        if (aIsActive)
        {
            switch (CONST.GetInputMode())
            {
                case eUIInputMode.GAMEPAD:
                    leftGlowControllerBTN.gameObject.SetActive(true);
                    break;
                case eUIInputMode.KEYBOARD:
                    if (leftKeyboardGlowBTN != null)
                    {
                        leftKeyboardGlowBTN.gameObject.SetActive(true);
                    }
                    break;
                case eUIInputMode.TOUCH:
                    leftGlowBTN.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Same pattern as SetTutorialUpActive, applied to the right glows.
    /// </summary>
    private void SetTutorialRightActive(bool aIsActive)
    {
        rightGlowBTN.gameObject.SetActive(false);
        rightGlowControllerBTN.gameObject.SetActive(false);
        if (rightKeyboardGlowBTN != null)
        {
            rightKeyboardGlowBTN.gameObject.SetActive(false);
        }

        if (aIsActive)
        {
            switch (CONST.GetInputMode())
            {
                case eUIInputMode.GAMEPAD:
                    rightGlowControllerBTN.gameObject.SetActive(true);
                    break;
                case eUIInputMode.KEYBOARD:
                    if (rightKeyboardGlowBTN != null)
                    {
                        rightKeyboardGlowBTN.gameObject.SetActive(true);
                    }
                    break;
                case eUIInputMode.TOUCH:
                    rightGlowBTN.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Hides every kick glow, then passes aIsActive straight to the current mode's glow. The result
    /// matches the direction helpers, with all other variants off.
    /// </summary>
    private void SetTutorialKickActive(bool aIsActive)
    {
        kickGlowBTN.gameObject.SetActive(false);
        kickGamepadGlowBTN.gameObject.SetActive(false);
        if (kickKeyboardGlowBTN != null)
        {
            kickKeyboardGlowBTN.gameObject.SetActive(false);
        }

        switch (CONST.GetInputMode())
        {
            case eUIInputMode.TOUCH:
                kickGlowBTN.gameObject.SetActive(aIsActive);
                break;
            case eUIInputMode.KEYBOARD:
                if (kickKeyboardGlowBTN != null)
                {
                    kickKeyboardGlowBTN.gameObject.SetActive(aIsActive);
                }
                break;
            case eUIInputMode.GAMEPAD:
                kickGamepadGlowBTN.gameObject.SetActive(aIsActive);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Drives the gamepad and keyboard action prompts, not the touch buttons. Everything is hidden
    /// first. When active, KEYBOARD shows only the keyboard prompts, GAMEPAD only the gamepad ones,
    /// and TOUCH leaves all of them hidden.
    /// </summary>
    private void SetTutorialControlButtons(bool aIsActive)
    {
        grindGamepadBTN.gameObject.SetActive(false);
        ollieGamepadBTN.gameObject.SetActive(false);
        grabGamepadBTN.gameObject.SetActive(false);
        kickGamepadBTN.gameObject.SetActive(false);
        if (kickKeyboardBTN != null)
        {
            kickKeyboardBTN.gameObject.SetActive(false);
        }

        if (ollieKeyboardBTN != null)
        {
            ollieKeyboardBTN.gameObject.SetActive(false);
        }

        if (grabKeyboardBTN != null)
        {
            grabKeyboardBTN.gameObject.SetActive(false);
        }

        if (grindKeyboardBTN != null)
        {
            grindKeyboardBTN.gameObject.SetActive(false);
        }

        if (aIsActive)
        {
            switch (CONST.GetInputMode())
            {
                case eUIInputMode.KEYBOARD:
                    grindGamepadBTN.gameObject.SetActive(false);
                    ollieGamepadBTN.gameObject.SetActive(false);
                    grabGamepadBTN.gameObject.SetActive(false);
                    kickGamepadBTN.gameObject.SetActive(false);
                    if (kickKeyboardBTN != null)
                    {
                        kickKeyboardBTN.gameObject.SetActive(true);
                    }

                    if (ollieKeyboardBTN != null)
                    {
                        ollieKeyboardBTN.gameObject.SetActive(true);
                    }

                    if (grabKeyboardBTN != null)
                    {
                        grabKeyboardBTN.gameObject.SetActive(true);
                    }

                    if (grindKeyboardBTN != null)
                    {
                        grindKeyboardBTN.gameObject.SetActive(true);
                    }
                    break;
                case eUIInputMode.GAMEPAD:
                    grindGamepadBTN.gameObject.SetActive(true);
                    ollieGamepadBTN.gameObject.SetActive(true);
                    grabGamepadBTN.gameObject.SetActive(true);
                    kickGamepadBTN.gameObject.SetActive(true);
                    if (kickKeyboardBTN != null)
                    {
                        kickKeyboardBTN.gameObject.SetActive(false);
                    }

                    if (ollieKeyboardBTN != null)
                    {
                        ollieKeyboardBTN.gameObject.SetActive(false);
                    }

                    if (grabKeyboardBTN != null)
                    {
                        grabKeyboardBTN.gameObject.SetActive(false);
                    }

                    if (grindKeyboardBTN != null)
                    {
                        grindKeyboardBTN.gameObject.SetActive(false);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Same scheme for direction prompts: the keyboard arrows in KEYBOARD mode, the gamepad stick
    /// base in GAMEPAD mode, and nothing extra in TOUCH mode, where the on-screen stick and its
    /// glows serve instead.
    /// </summary>
    private void SetTutorialDirectionButtons(bool aIsActive)
    {
        if (upKeyboardBTN != null)
        {
            upKeyboardBTN.gameObject.SetActive(false);
        }

        if (downKeyboardBTN != null)
        {
            downKeyboardBTN.gameObject.SetActive(false);
        }

        if (leftKeyboardBTN != null)
        {
            leftKeyboardBTN.gameObject.SetActive(false);
        }

        if (rightKeyboardBTN != null)
        {
            rightKeyboardBTN.gameObject.SetActive(false);
        }

        if (stickBaseControllerBtn != null)
        {
            stickBaseControllerBtn.gameObject.SetActive(false);
        }

        if (aIsActive)
        {
            switch (CONST.GetInputMode())
            {
                case eUIInputMode.KEYBOARD:
                    if (stickBaseControllerBtn != null)
                    {
                        stickBaseControllerBtn.gameObject.SetActive(false);
                    }

                    if (upKeyboardBTN != null)
                    {
                        upKeyboardBTN.gameObject.SetActive(true);
                    }

                    if (downKeyboardBTN != null)
                    {
                        downKeyboardBTN.gameObject.SetActive(true);
                    }

                    if (leftKeyboardBTN != null)
                    {
                        leftKeyboardBTN.gameObject.SetActive(true);
                    }

                    if (rightKeyboardBTN != null)
                    {
                        rightKeyboardBTN.gameObject.SetActive(true);
                    }
                    break;
                case eUIInputMode.GAMEPAD:
                    if (stickBaseControllerBtn != null)
                    {
                        stickBaseControllerBtn.gameObject.SetActive(true);
                    }

                    if (upKeyboardBTN != null)
                    {
                        upKeyboardBTN.gameObject.SetActive(false);
                    }

                    if (downKeyboardBTN != null)
                    {
                        downKeyboardBTN.gameObject.SetActive(false);
                    }

                    if (leftKeyboardBTN != null)
                    {
                        leftKeyboardBTN.gameObject.SetActive(false);
                    }

                    if (rightKeyboardBTN != null)
                    {
                        rightKeyboardBTN.gameObject.SetActive(false);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Same pattern as SetTutorialKickActive, applied to the grab glows.
    /// </summary>
    private void SetTutorialGrabActive(bool aIsActive)
    {
        grabGlowBTN.gameObject.SetActive(false);
        grabGamepadGlowBTN.gameObject.SetActive(false);
        if (grabKeyboardGlowBTN != null)
        {
            grabKeyboardGlowBTN.gameObject.SetActive(false);
        }

        switch (CONST.GetInputMode())
        {
            case eUIInputMode.TOUCH:
                grabGlowBTN.gameObject.SetActive(aIsActive);
                break;
            case eUIInputMode.KEYBOARD:
                if (grabKeyboardGlowBTN != null)
                {
                    grabKeyboardGlowBTN.gameObject.SetActive(aIsActive);
                }
                break;
            case eUIInputMode.GAMEPAD:
                grabGamepadGlowBTN.gameObject.SetActive(aIsActive);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Same pattern as SetTutorialKickActive, applied to the grind glows.
    /// </summary>
    private void SetTutorialGrindActive(bool aIsActive)
    {
        grindGlowBTN.gameObject.SetActive(false);
        grindGamepadGlowBTN.gameObject.SetActive(false);
        if (grindKeyboardGlowBTN != null)
        {
            grindKeyboardGlowBTN.gameObject.SetActive(false);
        }

        switch (CONST.GetInputMode())
        {
            case eUIInputMode.TOUCH:
                grindGlowBTN.gameObject.SetActive(aIsActive);
                break;
            case eUIInputMode.KEYBOARD:
                if (grindKeyboardGlowBTN != null)
                {
                    grindKeyboardGlowBTN.gameObject.SetActive(aIsActive);
                }
                break;
            case eUIInputMode.GAMEPAD:
                grindGamepadGlowBTN.gameObject.SetActive(aIsActive);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Same pattern as SetTutorialKickActive, applied to the ollie glows.
    /// </summary>
    private void SetTutorialOllieActive(bool aIsActive)
    {
        ollieGlowBTN.gameObject.SetActive(false);
        ollieGamepadGlowBTN.gameObject.SetActive(false);
        if (ollieKeyboardGlowBTN != null)
        {
            ollieKeyboardGlowBTN.gameObject.SetActive(false);
        }

        switch (CONST.GetInputMode())
        {
            case eUIInputMode.TOUCH:
                ollieGlowBTN.gameObject.SetActive(aIsActive);
                break;
            case eUIInputMode.KEYBOARD:
                if (ollieKeyboardGlowBTN != null)
                {
                    ollieKeyboardGlowBTN.gameObject.SetActive(aIsActive);
                }
                break;
            case eUIInputMode.GAMEPAD:
                ollieGamepadGlowBTN.gameObject.SetActive(aIsActive);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Switches between the cinematic view and the gameplay HUD by walking the HUD's direct
    /// children by name. Visible keeps only CINEMATIC and CINEMATIC_FADE_IN_OUT active. Hidden
    /// activates every child except CINEMATIC, which also reactivates groups such as TOP that hold
    /// elements hidden earlier; StartGame therefore hides pickups again afterwards.
    /// </summary>
    private void SetCinematicVisible(bool isVisible)
    {
        for (int i = 0; i < HUD_GO.transform.childCount; ++i)
        {
            Transform childObject = (Transform)HUD_GO.transform.GetChild(i);
            if (isVisible)
            {
                childObject.gameObject.SetActive(
                    childObject.name == "CINEMATIC" || childObject.name == "CINEMATIC_FADE_IN_OUT");
            }
            else
            {
                childObject.gameObject.SetActive(childObject.name != "CINEMATIC");
            }
        }
    }
    /// <summary>
    /// Triggers the activity.
    /// </summary>
    void OnActivity(bool isActive)
    {
    }

    /// <summary>
    /// Triggers the touch feedback.
    /// </summary>
    void OnTouch()
    {

    }

    Vector2 GetStickDeadzone()
    {
        if (isTablet)
        {
            return SkateboardGameplayDatabase.Instance.RegularStickDeadzone;
        }
        return SkateboardGameplayDatabase.Instance.TabletStickDeadzone;
    }

    /// <summary>
    /// Applies the truck curve with the input's sign: the curve is evaluated at aValue, and the
    /// result is multiplied by Mathf.Sign(aValue). Mathf.Sign returns 1 for zero, so an input of 0
    /// yields the curve's own value at 0.
    /// </summary>
    float GetTruckCurveEvaluation(float aValue)
    {
        float sign = Mathf.Sign(aValue);
        return CurrentTruckCurve.Evaluate(aValue) * sign;
    }

    /// <summary>
    /// Picks the steering response curve for the profile's truck level, falling back to MEDIUM for
    /// any unlisted value. The level is read on each access, so a profile change applies at once.
    /// </summary>
    AnimationCurve CurrentTruckCurve
    {
        get
        {
            switch (SkateboardPlayerProfileManager.Instance.GetCurrentProfile().TruckLevel)
            {
                case TruckLevel.LOWEST:
                    return SkateboardGameplayDatabase.Instance.TruckCurveLowest;
                case TruckLevel.LOW:
                    return SkateboardGameplayDatabase.Instance.TruckCurveLow;
                case TruckLevel.MEDIUM:
                    return SkateboardGameplayDatabase.Instance.TruckCurveMedium;
                case TruckLevel.HIGH:
                    return SkateboardGameplayDatabase.Instance.TruckCurveHigh;
                case TruckLevel.MAX:
                    return SkateboardGameplayDatabase.Instance.TruckCurveMax;
                default:
                    return SkateboardGameplayDatabase.Instance.TruckCurveMedium;
            }
        }
    }

    float StickSteeringCurve
    {
        get
        {
            if (isTablet)
            {
                return SkateboardGameplayDatabase.Instance.TabletStickSteeringCurve;
            }
            return SkateboardGameplayDatabase.Instance.RegularStickSteeringCurve;
        }
    }

    /// <summary>
    /// Lerp rate for stick smoothing, chosen by truck level like CurrentTruckCurve. Callers
    /// multiply it by Time.deltaTime: a rate of 10 at 0.016 s per frame closes 16 percent of the
    /// remaining gap each frame.
    /// </summary>
    float StickSteeringInterpolationRate
    {
        get
        {
            switch (SkateboardPlayerProfileManager.Instance.GetCurrentProfile().TruckLevel)
            {
                case TruckLevel.LOWEST:
                    return SkateboardGameplayDatabase.Instance.StickInterpolationRateLowest;
                case TruckLevel.LOW:
                    return SkateboardGameplayDatabase.Instance.StickInterpolationRateLow;
                case TruckLevel.MEDIUM:
                    return SkateboardGameplayDatabase.Instance.StickInterpolationRateMedium;
                case TruckLevel.HIGH:
                    return SkateboardGameplayDatabase.Instance.StickInterpolationRateHigh;
                case TruckLevel.MAX:
                    return SkateboardGameplayDatabase.Instance.StickInterpolationRateMax;
                default:
                    return SkateboardGameplayDatabase.Instance.StickInterpolationRateMedium;
            }
        }
    }

    /// <summary>
    /// Cancel input can only resume, and only while paused with no popup showing and with the
    /// options screen allowing a controller resume. Unlike OnStart, it leaves evt.isDirty
    /// unchanged.
    /// </summary>
    void OnControllerBack(ref eInputEvent evt)
    {
        Debug.Log("OnControllerBack-->>> " + this.GetType().ToString() + " Event Type: " + evt.controllerType);
        if (!evt.isDirty && CONST.GAME_STATE == GameState.PAUSED &&
            PopUpController.GetInstance() != null && !PopUpController.GetInstance().IsPopupActive())
        {
            if (ingameOption != null && ingameOption.CanControllerResume())
            {
                resume_game();
            }
        }
    }

    /// <summary>
    /// Start toggles pause. While paused, it resumes under the same conditions as OnControllerBack;
    /// otherwise it requests a pause. evt.isDirty is set before acting to mark the event consumed,
    /// and every handler here ignores a dirty event.
    /// </summary>
    void OnStart(ref eInputEvent evt)
    {
        if (!evt.isDirty)
        {
            if (CONST.GAME_STATE == GameState.PAUSED)
            {
                if (PopUpController.GetInstance() != null && !PopUpController.GetInstance().IsPopupActive())
                {
                    if (ingameOption != null && ingameOption.CanControllerResume())
                    {
                        evt.isDirty = true;
                        resume_game();
                    }
                }
            }
            else
            {
                evt.isDirty = true;
                OnPauseGame();
            }
        }
    }

    /// <summary>
    /// Same logic as OnStart, applied to the device back button.
    /// </summary>
    void OnDeviceBack(ref eInputEvent evt)
    {
        if (!evt.isDirty)
        {
            if (CONST.GAME_STATE == GameState.PAUSED)
            {
                if (PopUpController.GetInstance() != null && !PopUpController.GetInstance().IsPopupActive())
                {
                    if (ingameOption != null && ingameOption.CanControllerResume())
                    {
                        evt.isDirty = true;
                        resume_game();
                    }
                }
            }
            else
            {
                evt.isDirty = true;
                OnPauseGame();
            }
        }
    }

    /// <summary>
    /// Entry point for pause requests from the timer button, Start, back and focus loss. In
    /// Tutorial mode it pauses only while the current task is PERFORMING and ignores the request
    /// otherwise.
    /// </summary>
    public void OnPauseGame()
    {
        if (CONST.GAME_MODE == GameMode.Tutorial)
        {
            if (SkateboardTutorialController.Instance != null &&
                SkateboardTutorialController.Instance.currentTask != null &&
                SkateboardTutorialController.Instance.currentTask.currentStatus == eTaskStatus.PERFORMING)
            {
                pause_game();
            }
        }
        else
        {
            pause_game();
        }
    }

    /// <summary>
    /// Called from game controller
    /// </summary>
    public void OnPauseGameTutorial()
    {
        // Freezes time and clears every button state on gScript and here, so no press survives the
        // pause, then hands off to GameController. Unlike pause_game, it opens no options screen
        // and leaves recording untouched.
        Time.timeScale = 0;
        CONST.GAME_STATE = GameState.PAUSED;
        gScript.button_1 = false;
        gScript.button_2 = false;
        gScript.button_3 = false;
        gScript.button_4 = false;
        gScript.last_1 = 0;
        gScript.last_2 = 0;
        gScript.last_3 = 0;
        gScript.last_4 = 0;
        p1 = p2 = p3 = p4 = false;
        activeButton = ButtonInput.NotActive;

        GameController.INSTANCE.PauseGame();
        SkatingSoundHandler.INSTANCE.mute_skatingFX(true);
    }

    /// <summary>
    /// Called from game controller
    /// </summary>
    public void OnResumeGameTutorial()
    {
        // Counterpart of OnPauseGameTutorial. ChangeUIMode(normal) also rebuilds ButtonUIBlock and
        // makes the next update_UI reapply stick offsets.
        Time.timeScale = 1;
        GameController.INSTANCE.ResumeGame();
        ChangeUIMode(eUIMode.normal);
        SkatingSoundHandler.INSTANCE.mute_skatingFX(false);
    }

    #region monobehaviour-functions

    //subscribe to input events
    protected void OnEnable()
    {
        // Each callback bound here is unbound in OnDisable with the same delegate, so a disabled
        // HUD receives no start, back or cancel events.
        RRInput.Instance.BindListenToActivity(OnActivity);
        RRInput.Instance.BindListenToTouch(OnTouch);
        RRInput.Instance.BindCancelEvent(OnControllerBack);
        RRInput.Instance.BindStartEvent(OnStart);
        RRInput.Instance.BindDeviceBackEvent(OnDeviceBack);
    }

    //unsubscribe from input events
    protected void OnDisable()
    {
        RRInput.Instance.UnbindListenToActivity(OnActivity);
        RRInput.Instance.UnbindListenToTouch(OnTouch);
        RRInput.Instance.UnbindCancelEvent(OnControllerBack);
        RRInput.Instance.UnbindStartEvent(OnStart);
        RRInput.Instance.UnbindDeviceBackEvent(OnDeviceBack);
    }

    /// <summary>
    /// Activates the bar and broadcasts Hide(false) to it and its children, where receivers are
    /// optional, then sets and shows the text.
    /// </summary>
    public void ShowHUDMusicBar(string text)
    {
        hudMusicGO.SetActive(true);
        hudMusicGO.BroadcastMessage("Hide", false, SendMessageOptions.DontRequireReceiver);
        m_hudMusicBarController.UpdateMusicText(text);
        m_hudMusicBarController.ShowText();
    }

    /// <summary>
    /// Same sequence as ShowHUDMusicBar, applied to the tutorial bar and its controller.
    /// </summary>
    public void ShowTutorialBar(string text)
    {
        tutorialBar.SetActive(true);
        tutorialBar.BroadcastMessage("Hide", false, SendMessageOptions.DontRequireReceiver);
        m_tutorialBarController.UpdateTutorialText(text);
        m_tutorialBarController.ShowText();
    }

    /// <summary>
    /// Asks the controller to hide its text. The bar GameObject itself stays active.
    /// </summary>
    public void HideTutorialBar()
    {
        m_tutorialBarController.HideText();
    }

    /// <summary>
    /// A newly added MusicBarController is configured with no animation delay and a hide timer of
    /// 20 before it shows the text.
    /// </summary>
    public void ShowCinematicMusicBar(string text)
    {
        cinematicMusicGO.SetActive(true);
        m_previewBarController = cinematicMusicGO.AddComponent<MusicBarController>();
        m_previewBarController.ANIM_TIMER = 0;
        m_previewBarController.HIDE_TIMER = 20;
        m_previewBarController.UpdateMusicText(text);
        m_previewBarController.ShowText();
    }

    void Start()
    {
        // Loading screens are cleared here. Recording starts only when the plugin and recorder
        // exist, the profile enables sharing, recording is enabled in the database, the recorder
        // is supported, and recording quality is not OFF.
        isTablet = DEVICE.IsLarge();

        LoadingScreenHandler.ClearLoadingScreens();

        if (RRPlugins.GetInstance() != null && RRPlugins.GetInstance().Recorder != null
            && SkateboardPlayerProfileManager.Instance.GetCurrentProfile().VideoSharing == ToggleValue.ON
            && PluginDatabase.Instance.RecordingEneabled
            && RRPlugins.GetInstance().Recorder.IsSupported()
            && SkateboardQualitySettings.Instance.GetCurrentQuality().VideoRecording.GetValue() != VideoRecordingQuality.OFF)
        {
            // Marks the new recording as not yet uploaded.
            SessionResultHandler.hasUploadedVideo = false;
            RRPlugins.GetInstance().Recorder.StartRecording();
        }

        // The matching removal is in OnDestroy.
        RRCore.Instance.onScreenResize += OnScreenResize;
    }
    #endregion

    /// <summary>
    /// Starts the game.
    /// </summary>
    public void StartGame()
    {
        // Leaves cinematic view and starts scoring. Pickups are hidden again here because
        // SetCinematicVisible(false) reactivated their parent group.
        SetCinematicVisible(false);
        SkatingScoreHandler.INSTANCE.StartGame();

        //check if pickups are visible
        if (SkatePartyLetterManager.IsAvailableForGameMode() == false)
        {
            SetPickupsVisible(false);
        }
    }

    #region public-functions
    /// <summary>
    /// Called from gameController restart command.
    /// </summary>
    public void restart_game()
    {
        // Stops the current recording under the same profile, database, support and quality
        // conditions used to start it.
        if (SkateboardPlayerProfileManager.Instance.GetCurrentProfile().VideoSharing == ToggleValue.ON
            && PluginDatabase.Instance.RecordingEneabled
            && RRPlugins.GetInstance().Recorder.IsSupported()
            && SkateboardQualitySettings.Instance.GetCurrentQuality().VideoRecording.GetValue() != VideoRecordingQuality.OFF)
        {
            RRPlugins.GetInstance().Recorder.StopRecording();
        }
    }

    /// <summary>
    /// Called from gameController endgame command.
    /// </summary>
    public void OnEndGame()
    {
        // In multiplayer, dismisses any popup still open when the session ends, such as the quit
        // prompt from pause_game.
        if (CONST.GAME_MODE == GameMode.MultiPlayer && PopUpController.GetInstance().IsPopupActive())
        {
            PopUpController.GetInstance().HidePopup();
        }
    }

    /// <summary>
    /// Called from gameController exit command.
    /// </summary>
    public void exit_game()
    {
        // Same conditions as restart_game, plus Recorder.Enabled, before stopping the recording.
        if (SkateboardPlayerProfileManager.Instance.GetCurrentProfile().VideoSharing == ToggleValue.ON
            && PluginDatabase.Instance.RecordingEneabled
            && RRPlugins.GetInstance().Recorder.Enabled
            && RRPlugins.GetInstance().Recorder.IsSupported()
            && SkateboardQualitySettings.Instance.GetCurrentQuality().VideoRecording.GetValue() != VideoRecordingQuality.OFF)
        {
            RRPlugins.GetInstance().Recorder.StopRecording();
        }
    }

    /// <summary>
    /// Touch handler for grind; the other three delegates follow the same pattern and are ignored
    /// while paused. A PRESS, or a DRAG that slides onto the button, claims activeButton only when
    /// no button holds it. NO_CHANGE or DRAG keeps applying the action while this button owns it,
    /// and RELEASE, RELEASE_OFF, TAP or MOVE_OFF gives ownership back. So pressing grind and
    /// sliding onto kick does nothing for kick until grind is released.
    /// </summary>
    void grindButtonDelegate(ref POINTER_INFO ptr)
    {
        if (CONST.GAME_STATE == GameState.PAUSED)
            return;

        if (((ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) || (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG))
            && (activeButton == ButtonInput.NotActive))
        {
            activeButton = ButtonInput.GrindButton;
            gScript.apply_button1();
        }
        else if ((ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE) || (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG))
        {
            if (activeButton == ButtonInput.GrindButton)
            {
                gScript.apply_button1();
            }
        }
        else if ((ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE) || (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) ||
                 (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) || (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF))
        {
            if (activeButton == ButtonInput.GrindButton)
            {
                activeButton = ButtonInput.NotActive;
            }
        }
    }

    /// <summary>
    /// Same pattern as grindButtonDelegate, except that a new grab is refused while gScript.MyStat
    /// is bail. A grab already held keeps applying.
    /// </summary>
    void grabButtonDelegate(ref POINTER_INFO ptr)
    {
        if (CONST.GAME_STATE == GameState.PAUSED)
            return;

        if (((ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) || (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG))
            && (activeButton == ButtonInput.NotActive) && gScript.MyStat != "bail")
        {
            activeButton = ButtonInput.GrabButton;
            gScript.apply_button2();
        }
        else if ((ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE) || (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG))
        {
            if (activeButton == ButtonInput.GrabButton)
            {
                gScript.apply_button2();
            }
        }
        else if ((ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE) || (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) ||
                 (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) || (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF))
        {
            if (activeButton == ButtonInput.GrabButton)
            {
                activeButton = ButtonInput.NotActive;
            }
        }
    }

    /// <summary>
    /// Same pattern as grindButtonDelegate, claiming KickButton and calling apply_button3.
    /// </summary>
    void kickButtonDelegate(ref POINTER_INFO ptr)
    {
        if (CONST.GAME_STATE == GameState.PAUSED)
            return;

        if (((ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) || (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG))
            && (activeButton == ButtonInput.NotActive))
        {
            activeButton = ButtonInput.KickButton;
            gScript.apply_button3();
        }
        else if ((ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE) || (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG))
        {
            if (activeButton == ButtonInput.KickButton)
            {
                gScript.apply_button3();
            }
        }
        else if ((ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE) || (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) ||
                 (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) || (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF))
        {
            if (activeButton == ButtonInput.KickButton)
            {
                activeButton = ButtonInput.NotActive;
            }
        }
    }

    /// <summary>
    /// Same pattern as grindButtonDelegate, claiming OllieButton and calling apply_button4.
    /// </summary>
    void ollieButtonDelegate(ref POINTER_INFO ptr)
    {
        if (CONST.GAME_STATE == GameState.PAUSED)
            return;

        if (((ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) || (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG))
            && (activeButton == ButtonInput.NotActive))
        {
            activeButton = ButtonInput.OllieButton;
            gScript.apply_button4();
        }
        else if ((ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE) || (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG))
        {
            if (activeButton == ButtonInput.OllieButton)
            {
                gScript.apply_button4();
            }
        }
        else if ((ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE) || (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) ||
                 (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) || (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF))
        {
            if (activeButton == ButtonInput.OllieButton)
            {
                activeButton = ButtonInput.NotActive;
            }
        }
    }

    /// <summary>
    /// Changes the UI mode.
    /// </summary>
    /// <param name='_mode'>The calling bools.</param>
    public void ChangeUIMode(eUIMode _mode)
    {
        // Normal mode rebuilds ButtonUIBlock, and any other mode lets the edit handler refresh its
        // layout. Either way, uiInitialized is cleared, so the next update_UI reapplies saved
        // offsets and the hand setting.
        MODE = _mode;
        if (MODE == eUIMode.normal)
        {
            RefreshButtonUIBlock();
        }
        else
        {
            editModeHandler.UpdateEditMode();
        }
        uiInitialized = false;
    }

    private void RefreshButtonUIBlock()
    {
        // Right-handed play blocks the right half of the screen, and anything else blocks the left
        // half. On a 1920x1080 right-handed screen this gives x 960, y 0, width 960, height 1080.
        if (CONST.PLAYING_HAND == PlayingHand.RightHanded)
        {
            //update block rect using right side
            ButtonUIBlock = new Rect(RRScreen.Width / 2f, 0, RRScreen.Width / 2f, RRScreen.Height);
        }
        else
        {
            //update block rect using left side
            ButtonUIBlock = new Rect(0, 0, RRScreen.Width / 2f, RRScreen.Height);
        }
    }

    /// <summary>
    /// Sets the UI active(look at bugzilla 1821, 1816)
    /// </summary>
    /// <param name='isActive'>Is active.</param>
    public void SetUIActive(bool isActive)
    {
        // Shows or hides the touch stick and action buttons and records the state in uiActive,
        // which update_UI checks to avoid toggling every frame. During a tutorial task it
        // reapplies the task glows, which in TOUCH mode can show touch controls again even when
        // isActive is false.
        uiActive = isActive;
        stickBaseBTN.gameObject.SetActive(isActive);
        stickBTN.gameObject.SetActive(isActive);
        grabBTN.gameObject.SetActive(isActive);
        grindBTN.gameObject.SetActive(isActive);
        kickBTN.gameObject.SetActive(isActive);
        ollieBTN.gameObject.SetActive(isActive);

        if (SkateboardTutorialController.Instance != null &&
            SkateboardTutorialController.Instance.currentTask != null)
        {
            if (SkateboardTutorialController.Instance.currentTask.currentStatus == eTaskStatus.PERFORMING)
            {
                SetTutorialTaskGlow(SkateboardTutorialController.Instance.currentTask.ingameTask);
            }
            else
            {
                SetTutorialTaskGlow(eTutorialTasks.None);
            }
        }

        if (RREtcetera.IsAmazonFireTV() || RREtcetera.IsGoogleTV())
        {
            pauseButton.Hide(true);
        }
    }



    /// <summary>
    /// Update some variables and values when skating game is running.
    /// </summary>
    public void update_UI()
    {
        // The first call after Init or ChangeUIMode measures the stick base centre at zero offset,
        // restores the saved stick offsets, zeroes the action button offsets and loads the hand
        // setting. Then edit mode while paused runs the layout editor. While playing, available
        // device input hides touch controls and calls device_controls, TV platforms hide touch
        // controls, and otherwise touch controls are shown and UpdateUIForNormalMode runs.
        if (!uiInitialized)
        {
            uiInitialized = true;

            // The offset is cleared before GetCenterPoint so the stored centre is the unshifted
            // position that recentre offsets are measured from.
            stickBaseGuiInfo.element.SetOffset(Vector3.zero);
            stickBaseGuiInfo.centerPos = stickBaseGuiInfo.element.GetCenterPoint();


            stickBaseBTN.SetOffset(SkatingEditModeHandler.GetUIData(CONST.KEY_STICK_BASE_OFFSET));
            stickBTN.SetOffset(SkatingEditModeHandler.GetUIData(CONST.KEY_STICK_BASE_OFFSET));
            upGlowBTN.SetOffset(SkatingEditModeHandler.GetUIData(CONST.KEY_STICK_BASE_OFFSET));
            downGlowBTN.SetOffset(SkatingEditModeHandler.GetUIData(CONST.KEY_STICK_BASE_OFFSET));
            leftGlowBTN.SetOffset(SkatingEditModeHandler.GetUIData(CONST.KEY_STICK_BASE_OFFSET));
            rightGlowBTN.SetOffset(SkatingEditModeHandler.GetUIData(CONST.KEY_STICK_BASE_OFFSET));

            grabBTN.SetOffset(Vector3.zero);
            grabGlowBTN.SetOffset(Vector3.zero);
            grindBTN.SetOffset(Vector3.zero);
            grindGlowBTN.SetOffset(Vector3.zero);
            kickBTN.SetOffset(Vector3.zero);
            kickGlowBTN.SetOffset(Vector3.zero);
            ollieBTN.SetOffset(Vector3.zero);
            ollieGlowBTN.SetOffset(Vector3.zero);

            CONST.PLAYING_HAND = SkatingEditModeHandler.GetHandSettings();

            editModeHandler.setHandPosition(CONST.PLAYING_HAND);
        }

        //update button offset
        m_percentageX = 0;
        m_percentageY = 0;

        if (MODE == eUIMode.edit && CONST.GAME_STATE == GameState.PAUSED)
        {
            if (!uiActive)
                SetUIActive(true);
            editModeHandler.UpdateUIForEditMode();
        }
        else if (CONST.GAME_STATE == GameState.PLAYING)
        {
            if (RRInput.Instance.IsInputAvailable())
            {
                if (uiActive)
                    SetUIActive(false);
                device_controls();
            }
            else
            {
                if (RREtcetera.IsAmazonFireTV() || RREtcetera.IsGoogleTV())
                {
                    if (uiActive)
                        SetUIActive(false);
                }
                else
                {
                    if (!uiActive)
                        SetUIActive(true);
                    UpdateUIForNormalMode();
                }
            }
        }
    }

    /// <summary>
    /// Returns the curve-processed touch stick axes from the last update_UI call, or zero when no
    /// stick input was applied.
    /// </summary>
    public Vector2 GetUIStickAxis() {
        return new Vector2(m_percentageX, m_percentageY);
    }

    /// <summary>
    /// Updates UI for normal mode.
    /// </summary>
    void UpdateUIForNormalMode()
    {
        // Kept false, so only real touches drive the stick. Setting it true would make mouse
        // button 0 act as finger 0.
        bool simulateTouchesWithMouse = false;

        // Touch stick path. Each call finds the single finger that owns the stick and turns its
        // position into a clipped, smoothed stick value for UpdateGameValue. When the finger is
        // outside the stick's reach, the stick may be moved under it instead. Button timeouts and
        // tilt steering run afterwards.
        if (RREtcetera.IsAmazonFireTV() || RREtcetera.IsGoogleTV())
            return;

        Vector3 singleTapPos = Vector3.zero;
        bool isFingerDown = false;

        int currentTouchFingerID = -1;
        Vector3 touchPos = Vector3.zero;
        // Operator precedence groups this as (not blocked and touchCount above zero) or the mouse
        // case.
        if (!RRInput.IsTouchBlocked() && Input.touchCount > 0 || ((simulateTouchesWithMouse) && Input.GetMouseButton(0)))
        {
            //Loop through touches and find one that is the same as the fingerId
            for (int i = 0; i < Input.touchCount || ((simulateTouchesWithMouse) && i < 1); i++)
            {
                Touch _singleTouch = new Touch();
                if ((simulateTouchesWithMouse))
                {
                    touchPos = Input.mousePosition;
                    currentTouchFingerID = 0;
                }
                else
                {
                    _singleTouch = Input.GetTouch(i);
                    touchPos = _singleTouch.position;
                    currentTouchFingerID = _singleTouch.fingerId;
                }

                // Began, Moved and Stationary count as a live touch. Ended and Canceled fall to
                // the release branch below.
                if ((simulateTouchesWithMouse) || (_singleTouch.phase == TouchPhase.Began || _singleTouch.phase == TouchPhase.Moved || _singleTouch.phase == TouchPhase.Stationary))
                {
                    //make sure fingerId is locked for the first couple of frames. This is to ensure no unintentionally fast or slow movements.
                    if (currentFingerId == -1)
                    {
                        // Only a touch in its Began phase can claim the stick, and only outside
                        // ButtonUIBlock. A finger that started on an action button therefore never
                        // steers, even if it slides over the stick.
                        if ((_singleTouch.phase == TouchPhase.Began) || (simulateTouchesWithMouse))
                        {
                            if (ButtonUIBlock.Contains(touchPos))
                            {
                                currentFingerId = -1;
                            }
                            else
                            {
                                currentFingerId = currentTouchFingerID;
                            }
                        }
                    }
                    //a finger has been registered so process the fingerId
                    if (currentFingerId == currentTouchFingerID)
                    {
                        singleTapPos = touchPos;
                        if (ButtonUIBlock.Contains(singleTapPos))
                        {
                            isTouched = false;
                        }
                        else
                        {
                            isTouched = true;
                        }

                        // The touch is projected into world space at depth 10 with the stick
                        // base's camera. The origin's x is multiplied by DELTA_RATIO to match the
                        // HUD's horizontal scale before the distance is taken.
                        Vector3 realTouchPos = stickBaseGuiInfo.element.renderCamera.ScreenToWorldPoint(new Vector3(singleTapPos.x, singleTapPos.y, 10));
                        stickOrigin = stickBaseBTN.GetCenterPoint();
                        stickOrigin.x = stickOrigin.x * CONST.DELTA_RATIO;
                        stickOrigin.z = -15;
                        Vector3 touchVector = realTouchPos - stickOrigin;
                        float magnitude = touchVector.magnitude;

                        // A finger within CONST.MAGNITUDE_FACTOR of the stick centre grabs the
                        // stick, and once the hold count is above zero it keeps steering wherever
                        // it moves. A finger farther out leaves isFingerDown false, which lets the
                        // recentre branch below move the stick base under it.
                        if (magnitude < CONST.MAGNITUDE_FACTOR || stickTouchHoldCount > 0)
                        {
                            isFingerDown = true;
                            stickTouchHoldCount++;
                        }
                        else
                        {
                            stickTouchHoldCount = 0;
                        }
                    }
                    //otherwise a 'wrong' finger has been enterd so ignore it
                }
                else
                {
                    //a touch has ended, update checks accordingly
                    if (currentTouchFingerID == currentFingerId)
                    {
                        // Releasing the owning finger frees the stick for the next Began touch.
                        currentFingerId = -1;
                        Debug.Log(_singleTouch.phase + " currentFingerId: " + currentTouchFingerID);
                    }
                }
            }

            // No owning finger remains after the loop, so the touch flags are cleared and the
            // stick and gScript direction inputs return to rest.
            if (currentFingerId == -1)
            {
                isTouched = false;
                isFingerDown = false;
                reset_stick();
            }
        }
        else
        {
            //no touches so reset the state of the checks
            isTouched = false;
            isFingerDown = false;
            reset_stick();
            currentFingerId = -1;
            // Clearing the hold count here means the next touch must again start within
            // MAGNITUDE_FACTOR to grab the stick.
            stickTouchHoldCount = 0;
        }

        if (isFingerDown)
        {
            if (isStickLock || stickTouchHoldCount > 0)
            {
                // The stick's reach is half the base width, in the same world units as the
                // projected touch.
                stickRadius = stickBaseBTN.width / 2;
                Vector3 realTouchPos = stickBaseGuiInfo.element.renderCamera.ScreenToWorldPoint(new Vector3(singleTapPos.x, singleTapPos.y, 10));

                //clip finger input to circular base
                Vector3 touchVector = realTouchPos - stickOrigin;
                float magnitude = touchVector.magnitude;
                Vector3 direction = Vector3.zero;

                if (magnitude > Mathf.Epsilon)
                {
                    direction = touchVector / magnitude;
                }

                // Clipping example, with the origin at zero: a radius of 1 and a touch offset of
                // (3, 4) give magnitude 5 and maximumTouch (0.6, 0.8). Both coordinates lie beyond
                // it, so the knob sits at (0.6, 0.8). A touch offset of (0.3, 0.4) is inside the
                // circle and is kept unchanged.
                Vector3 maximumTouch = touchVector * (stickRadius / magnitude);
                float clampedX = stickOrigin.x + maximumTouch.x;
                float clampedY = stickOrigin.y + maximumTouch.y;

                float touchX = realTouchPos.x;
                float touchY = realTouchPos.y;

                if ((touchX > stickOrigin.x && touchX >= clampedX) || (touchX < stickOrigin.x && touchX < clampedX))
                {
                    touchX = clampedX;
                }

                if ((touchY > stickOrigin.y && touchY >= clampedY)
                    || ((touchY < stickOrigin.y) && (touchY <= clampedY)))
                {
                    touchY = clampedY;
                }

                // Scene-view debug lines: grey to the raw touch, green to the clipped point.
                Debug.DrawLine(stickOrigin, realTouchPos, Color.grey);
                Debug.DrawLine(stickOrigin, new Vector3(touchX, touchY, realTouchPos.z + 1), Color.green);

                // Dividing by the radius maps the offset onto a unit disc. The knob offset
                // multiplies it back, so the knob is drawn at the clipped touch.
                Vector2 newStickPosition = new Vector2(touchX, touchY) - new Vector2(stickOrigin.x, stickOrigin.y);
                newStickPosition /= stickRadius;
                stickBTN.SetOffset(stickBaseBTN.offset +
                                   new Vector3(newStickPosition.x * stickRadius, newStickPosition.y * stickRadius, 0));

                // The square projection and axial deadzone apply only to the value sent to
                // gameplay, not to the drawn knob.
                newStickPosition = InputAdjustments.ProjectCircularToSquare(newStickPosition);
                newStickPosition = InputAdjustments.AxialDeadzone(newStickPosition, GetStickDeadzone());
                Vector2 rawJoystickPosition = newStickPosition;

                // Smooths toward the raw value. Only x then passes through the truck curve, while
                // y is forwarded smoothed but uncurved. The unsmoothed value goes to
                // UpdateGameValue as rawStick for spin, LastPressureY and the direction flags.
                CurrentInterpolatedJoystickPosition = Vector2.Lerp(
                    CurrentInterpolatedJoystickPosition, 
                    rawJoystickPosition, 
                    StickSteeringInterpolationRate * Time.deltaTime);
                Vector2 processedJoystickPosition = new Vector2(
                    GetTruckCurveEvaluation(CurrentInterpolatedJoystickPosition.x),
                    CurrentInterpolatedJoystickPosition.y);

                LastCurvedRawNavigationInput = rawJoystickPosition;
                LastRawJoystickInput = newStickPosition;
                UpdateGameValue(processedJoystickPosition.x, processedJoystickPosition.y, newStickPosition);
            }
        }
        else
        {
            // Floating stick: lock must be off and the touch outside the stick's reach but inside
            // the handler's allowed area and outside its side and bottom blocks. The base, glows
            // and knob then move so the base centre sits under the touch. On the next frame that
            // touch is within reach and grabs the stick.
            if ((!isStickLock) && stickTouchHoldCount <= 1 && isTouched &&
                (!editModeHandler.SideUIBlock.Contains(singleTapPos)
                 && !editModeHandler.BottomUIBlock.Contains(singleTapPos)
                 && editModeHandler.AllowedUIBlock.Contains(singleTapPos)))
            {
                Vector3 recenterPos = stickBaseBTN.renderCamera.ScreenToWorldPoint(
                    new Vector3(singleTapPos.x, singleTapPos.y, 10));
                stickBaseBTN.SetOffset(recenterPos - stickBaseGuiInfo.centerPos);
                upGlowBTN.SetOffset(recenterPos - stickBaseGuiInfo.centerPos);
                downGlowBTN.SetOffset(recenterPos - stickBaseGuiInfo.centerPos);
                leftGlowBTN.SetOffset(recenterPos - stickBaseGuiInfo.centerPos);
                rightGlowBTN.SetOffset(recenterPos - stickBaseGuiInfo.centerPos);
                stickBTN.SetOffset(stickBaseBTN.offset);
            }

            //again, no touches so reset the state of the checks
            m_rotation = 0;

            // With no stick input, the speed factor is refreshed and the target yaw is set to the
            // skater transform's current yaw.
            steeringSpeedfactor = gScript.MySpeed / SkateboardGameplayDatabase.Instance.GlobalMaxSpeed;
            gScript.vRot = gScript.m_trans.eulerAngles.y;

            CurrentInterpolatedJoystickPosition = Vector2.zero;
            LastRawJoystickInput = Vector2.zero;
        }

        // Button hold timeouts are applied on every call, whatever the stick state.
        UpdateButtonControl();

        // Tilt steering reads Input.acceleration.x each frame unless movement is locked. Beyond
        // plus or minus 0.5 it raises the matching accelerometer side flag.
        if (CONST.STERRING_TYPE == SteeringSystem.TILT) //for all devices
        {
            if (!gScript.isMoveingLock)
            {
                Vector3 accel = Input.acceleration;

                if (accel.x >= 0.5f)
                    accelerometerRight = true;
                else
                    accelerometerRight = false;

                if (accel.x <= -0.5f)
                    accelerometerLeft = true;
                else
                    accelerometerLeft = false;

                // A change of tilt side zeroes the accumulated angle, so turning reverses without
                // first easing back through the old side.
                if (Mathf.Sign(accel.x) < 0 && m_tiltRotation > 0)
                {
                    m_tiltRotation = 0;
                }
                else if (Mathf.Sign(accel.x) > 0 && m_tiltRotation < 0)
                {
                    m_tiltRotation = 0;
                }

                float rotationSmooth = CONST.LOW_SPEED_ROTATION_SMOOTH;

                float tiltRotation = CONST.MIN_ROTATION;
                float curveInput = GetTruckCurveEvaluation(Mathf.Abs(accel.x));

                // Inside the dead zone the target rotation is zero, so m_tiltRotation eases back
                // to zero.
                if (Mathf.Abs(accel.x) <= CONST.ACCEL_DEAD_ZONE)
                {
                    tiltRotation = 0;
                }
                else
                {
                    // Outside the dead zone, the target angle runs from MIN_ROTATION to
                    // MAX_ROTATION by the curved tilt, so a curve output of 0.5 gives their
                    // midpoint. m_tiltRotation then eases toward that angle, signed by the tilt,
                    // at LOW_SPEED_ROTATION_SMOOTH times deltaTime.
                    tiltRotation = Mathf.Lerp(CONST.MIN_ROTATION, CONST.MAX_ROTATION, curveInput);
                }
                m_tiltRotation = Mathf.Lerp(m_tiltRotation, Mathf.Sign(accel.x) * tiltRotation, Time.deltaTime * rotationSmooth);
                // This runs after UpdateGameValue, so in tilt mode it overrides any yaw set from
                // the stick. PressureX and PressureY come from the absolute accelerometer values.
                gScript.vRot = gScript.camSkate.CamboxRoot.transform.eulerAngles.y + m_tiltRotation;
                gScript.PressureX = Mathf.Abs(accel.x);
                gScript.PressureY = Mathf.Abs(accel.y);
            }
        }
    }

    /// <summary>
    /// Updates the game animation's values.
    /// </summary>
    /// <param name='stickX'>
    ///     The X axis movement that will be mapped.
    /// </param>
    /// <param name='stickY'>
    ///     The Y axis movement that will be mapped.
    /// </param>
    void UpdateGameValue(float stickX, float stickY, Vector2 rawStick)
    {
        // Writes the stick into gScript. The whole update is skipped while movement is locked or
        // the tutorial locks input, leaving the previous gScript values in place.
        if (gScript.isMoveingLock)
        {
            return;
        }

        if (SkateboardTutorialController.Instance != null && SkateboardTutorialController.Instance.LockInput)
        {
            return;
        }

        // The raw y is stored as LastPressureY, while PressureX uses the curved x and SpinX the
        // raw x.
        gScript.LastPressureY = rawStick.y;
        //update stick offset
        m_percentageX = stickX;
        m_percentageY = stickY;

        gScript.PressureX = Mathf.Abs(stickX);
        gScript.SpinX = Mathf.Abs(rawStick.x);

        // PressureY is taken from the stick only in BUTTON steering. In tilt mode the
        // accelerometer sets it later in the same frame.
        if (CONST.STERRING_TYPE == SteeringSystem.BUTTON)
        {
            gScript.PressureY = Mathf.Abs(stickY);
        }

        // Any forward deflection pushes the skater.
        if (stickY > 0)
        {
            gScript.push_skater();
        }

        steeringSpeedfactor = gScript.MySpeed / SkateboardGameplayDatabase.Instance.GlobalMaxSpeed;

        // In BUTTON steering with a non-zero x, while not bailing and free to move, the yaw target
        // is camera yaw plus x times MAX_ROTATION. For example, x of 0.5 with a MAX_ROTATION of 40
        // gives 20 degrees. Otherwise the target falls back to the skater's own yaw.
        if (!Mathf.Approximately(stickX, 0) && CONST.STERRING_TYPE == SteeringSystem.BUTTON &&
            gScript.MyStat != "bail" &&
            !gScript.isMoveingLock)
        {
            m_rotation = stickX * CONST.MAX_ROTATION;
            gScript.vRot = gScript.camSkate.CamboxRoot.transform.eulerAngles.y + m_rotation;
        }
        else
        {
            m_rotation = 0;
            gScript.vRot = gScript.m_trans.eulerAngles.y;
        }

        // The direction flags are cleared and rebuilt from the raw stick on each call. A dot
        // product with an axis is just that component: y above 0.5 sets up and below -0.5 sets
        // down, and x does the same for right and left. So (0.4, 0.9) sets only up, while (0.7,
        // 0.7) sets up and right. y below -0.75 also sets handplantRelease.
        gScript.button_U = false;
        gScript.button_D = false;
        gScript.button_L = false;
        gScript.button_R = false;
        gScript.handplantRelease = false;

        if (Vector2.Dot(rawStick, Vector2.up) > 0.5f)
        {
            gScript.button_U = true;
        }
        else if (Vector2.Dot(rawStick, Vector2.up) < -0.5f)
        {
            gScript.button_D = true;
        }

        if (Vector2.Dot(rawStick, Vector2.right) > 0.5f)
        {
            gScript.button_R = true;
        }
        else if (Vector2.Dot(rawStick, Vector2.right) < -0.5f)
        {
            gScript.button_L = true;
        }

        if (Vector2.Dot(rawStick, Vector2.up) < -0.75f)
        {
            gScript.handplantRelease = true;
        }
    }

    /// <summary>
    /// Updates the button control.
    /// </summary>
    void UpdateButtonControl()
    {
        // Each gScript.last_n is read as the time of the latest press. Once Time.time has passed
        // it by more than the matching hold constant, the local flag drops: a last_1 of 10.0 and a
        // GRAB_HOLD_TIME of 0.2 clear p1 just after 10.2. The flags are then copied into gScript,
        // with p1 feeding button_2 and p2 feeding button_1.
        float last_1 = Time.time - gScript.last_1;
        float last_2 = Time.time - gScript.last_2;
        float last_3 = Time.time - gScript.last_3;
        float last_4 = Time.time - gScript.last_4;

        //handle buttons state
        if (last_1 > CONST.GRAB_HOLD_TIME)
            p1 = false;

        if (last_2 > CONST.GRIND_HOLD_TIME)
            p2 = false;

        if (last_3 > CONST.KICK_HOLD_TIME)
            p3 = false;

        if (last_4 > CONST.OLLIE_HOLD_TIME)
            p4 = false;

        gScript.button_2 = p1;
        gScript.button_1 = p2;
        gScript.button_3 = p3;
        gScript.button_4 = p4;
    }
    #endregion

    #region device-controls-functions
    /// <summary>
    /// Devices the controls.
    /// </summary>
    void device_controls()
    {
        // Polls gamepad axes and mapped keys into the same gScript fields the touch stick uses.
        // Axis1 is vertical, with Action1 for up and Action3 for down. Axis0 is horizontal, with
        // Action0 for left and Action2 for right. The method returns early, leaving gScript
        // untouched, while the tutorial locks input.
        if (SkateboardTutorialController.Instance != null && SkateboardTutorialController.Instance.LockInput)
        {
            return;
        }
        // The previous frame's PressureY is kept before it is recomputed below.
        gScript.LastPressureY = gScript.PressureY;
        bool isButtonPressed = false;
        float new_curve_value = 0;
        if (RRInput.Instance.GetAxis(RRInput.eAxis.Axis1) > 0 || RRInput.Instance.GetKey(RRInput.eKey.Action1))
        {
            gScript.button_U = true;
        }
        else
        {
            gScript.button_U = false;
        }

        if (RRInput.Instance.GetAxis(RRInput.eAxis.Axis1) < 0 || RRInput.Instance.GetKey(RRInput.eKey.Action3))
        {
            gScript.button_D = true;
        }
        else
        {
            gScript.button_D = false;
        }

        // Full back below -0.75, or the down key, requests a handplant release, the same threshold
        // the touch stick uses.
        if (RRInput.Instance.GetAxis(RRInput.eAxis.Axis1) < -0.75f || RRInput.Instance.GetKey(RRInput.eKey.Action3))
        {
            gScript.handplantRelease = true;
        }
        else
        {
            gScript.handplantRelease = false;
        }

        // Left steering eases valueX toward the axis value, or toward -1 when only the key is
        // held, then curves it into m_rotation. If left and right are both held, the right block
        // runs later and its rotation wins.
        if (RRInput.Instance.GetAxis(RRInput.eAxis.Axis0) < 0 || RRInput.Instance.GetKey(RRInput.eKey.Action0))
        {
            if (RRInput.Instance.GetAxis(RRInput.eAxis.Axis0) < 0)
            {
                valueX = Mathf.Lerp(valueX, RRInput.Instance.GetAxis(RRInput.eAxis.Axis0), StickSteeringInterpolationRate * Time.deltaTime);
            }
            else if (RRInput.Instance.GetKey(RRInput.eKey.Action0))
            {
                valueX = Mathf.Lerp(valueX, -1, StickSteeringInterpolationRate * Time.deltaTime);
            }
            else
            {
                valueX = 0;
            }

            new_curve_value = GetTruckCurveEvaluation(valueX);
            m_rotation = new_curve_value * CONST.MAX_ROTATION;

            gScript.button_L = true;
        }
        else
        {
            // On release, the rotation is zeroed only on the frame when the flag was still set.
            if (gScript.button_L)
            {
                m_rotation = 0;
                steeringSpeedfactor = gScript.MySpeed / SkateboardGameplayDatabase.Instance.GlobalMaxSpeed;
            }
            gScript.button_L = false;
            valueX = 0;
        }

        if (RRInput.Instance.GetAxis(RRInput.eAxis.Axis0) > 0 || RRInput.Instance.GetKey(RRInput.eKey.Action2))
        {
            if (RRInput.Instance.GetAxis(RRInput.eAxis.Axis0) > 0)
            {
                valueY = Mathf.Lerp(valueY, RRInput.Instance.GetAxis(RRInput.eAxis.Axis0), StickSteeringInterpolationRate * Time.deltaTime);
            }
            else if (RRInput.Instance.GetKey(RRInput.eKey.Action2))
            {
                valueY = Mathf.Lerp(valueY, 1, StickSteeringInterpolationRate * Time.deltaTime);
            }
            else
            {
                valueY = 0;
            }

            new_curve_value = GetTruckCurveEvaluation(valueY);

            m_rotation = new_curve_value * CONST.MAX_ROTATION;
            gScript.button_R = true;
        }
        else
        {
            if (gScript.button_R)
            {
                m_rotation = 0;
                steeringSpeedfactor = gScript.MySpeed / SkateboardGameplayDatabase.Instance.GlobalMaxSpeed;
            }
            gScript.button_R = false;
            valueY = 0;
        }

        // Yaw target: the skater's own yaw with no steering, camera yaw plus m_rotation while
        // steering and free to move, and the skater's yaw again when locked or bailing.
        if (!gScript.button_L && !gScript.button_R)
        {
            gScript.vRot = gScript.m_trans.eulerAngles.y;
        }
        else if (!gScript.isMoveingLock && gScript.MyStat != "bail")
        {
            gScript.vRot = gScript.camSkate.CamboxRoot.transform.eulerAngles.y + m_rotation;
        }
        else
        {
            gScript.vRot = gScript.m_trans.eulerAngles.y;
        }

        // Any forward axis also pushes. The axis value sets PressureY directly; without it, the up
        // key gives 1 and the down key gives -1.
        if (RRInput.Instance.GetAxis(RRInput.eAxis.Axis1) != 0)
        {
            if (RRInput.Instance.GetAxis(RRInput.eAxis.Axis1) > 0)
                gScript.push_skater();

            gScript.PressureY = RRInput.Instance.GetAxis(RRInput.eAxis.Axis1);
        }
        else if (RRInput.Instance.GetKey(RRInput.eKey.Action1))
        {
            gScript.push_skater();
            gScript.PressureY = 1;
        }
        else if (RRInput.Instance.GetKey(RRInput.eKey.Action3))
        {
            gScript.PressureY = -1;
        }
        else
        {
            gScript.PressureY = 0;
        }

        // PressureX is the absolute horizontal axis, or 1 for a held steering key. The movement
        // lock zeroes both pressures, and SpinX copies the final PressureX.
        if (Mathf.Abs(RRInput.Instance.GetAxis(RRInput.eAxis.Axis0)) > 0)
        {
            gScript.PressureX = Mathf.Abs(RRInput.Instance.GetAxis(RRInput.eAxis.Axis0));
        }
        else if (RRInput.Instance.GetKey(RRInput.eKey.Action2) || RRInput.Instance.GetKey(RRInput.eKey.Action0))
        {
            gScript.PressureX = 1;
        }
        else
        {
            gScript.PressureX = 0;
        }

        if (gScript.isMoveingLock)
        {
            gScript.PressureX = 0;
            gScript.PressureY = 0;
        }

        gScript.SpinX = gScript.PressureX;

        // Action6 maps to grind, Space or Action4 to ollie, Action5 to grab and Action7 to kick,
        // matching the apply_button numbers the touch delegates use. When none is held,
        // activeButton is released so the touch buttons can claim again.
        if (RRInput.Instance.GetKey(RRInput.eKey.Action6))
        {
            isButtonPressed = true;
            gScript.apply_button1();
        }

        if (Input.GetKey(KeyCode.Space) || RRInput.Instance.GetKey(RRInput.eKey.Action4))
        {
            isButtonPressed = true;
            gScript.apply_button4();
        }

        if (RRInput.Instance.GetKey(RRInput.eKey.Action5))
        {
            isButtonPressed = true;
            gScript.apply_button2();
        }

        if (RRInput.Instance.GetKey(RRInput.eKey.Action7))
        {
            isButtonPressed = true;
            gScript.apply_button3();
        }

        if (!isButtonPressed)
        {
            activeButton = ButtonInput.NotActive;
        }
        UpdateButtonControl();
    }

    /// <summary>
    /// Resets all boolean values
    /// </summary>
    public void reset_values()
    {
        // Clears direction flags and pressures on gScript without moving the stick visuals.
        // reset_stick does both.
        gScript.button_U = false;
        gScript.button_D = false;
        gScript.button_L = false;
        gScript.button_R = false;
        gScript.handplantRelease = false;
        gScript.PressureX = 0;
        gScript.PressureY = 0;
        gScript.SpinX = 0;
    }

    /// <summary>
    /// Resync stick lock's setting.
    /// </summary>
    public void sync_stick_lock()
    {
        // Call after the profile's StickLock changes, because isStickLock is refreshed only here.
        ToggleValue toggle_item =SkateboardPlayerProfileManager.Instance.GetCurrentProfile().StickLock;
        if (toggle_item == ToggleValue.ON)
            isStickLock = true;
        else
            isStickLock = false;
    }

    /// <summary>
    /// Resets the steering analog stick.
    /// </summary>
    public void reset_stick()
    {
        // Returns the base, knob and glows to the saved edit-mode offset and re-reads stickOrigin
        // from the base centre. That value lacks the DELTA_RATIO scaling applied during touch
        // handling. The method then clears gScript's direction and pressure inputs.
        stickBaseBTN.SetOffset(SkatingEditModeHandler.GetUIData(CONST.KEY_STICK_BASE_OFFSET));
        stickBTN.SetOffset(SkatingEditModeHandler.GetUIData(CONST.KEY_STICK_BASE_OFFSET));
        stickOrigin = stickBaseBTN.GetCenterPoint();

        upGlowBTN.SetOffset(SkatingEditModeHandler.GetUIData(CONST.KEY_STICK_BASE_OFFSET));
        downGlowBTN.SetOffset(SkatingEditModeHandler.GetUIData(CONST.KEY_STICK_BASE_OFFSET));
        leftGlowBTN.SetOffset(SkatingEditModeHandler.GetUIData(CONST.KEY_STICK_BASE_OFFSET));
        rightGlowBTN.SetOffset(SkatingEditModeHandler.GetUIData(CONST.KEY_STICK_BASE_OFFSET));

        gScript.button_U = false;
        gScript.button_D = false;
        gScript.button_L = false;
        gScript.button_R = false;
        gScript.handplantRelease = false;
        gScript.PressureX = 0;
        gScript.PressureY = 0;
        gScript.SpinX = 0;
    }

    /// <summary>
    /// Pauses the game.
    /// </summary>
    public void pause_game()
    {
        // In multiplayer before any disconnect, pausing shows a quit prompt instead of the
        // pause menu; the state is set to PAUSED so gameplay input stops until a choice resets it
        // to PLAYING.
        if (CONST.GAME_MODE == GameMode.MultiPlayer &&
            SkatingScore.MULTIPLAYER_DISCONNECT_TYPE == SkatingScore.eMultiplayerQuitType.None)
        {
            // A popup already showing, or a game already ending, blocks a second prompt. The
            // answer arrives by name through OnMultiplayerQuit or OnMultiplayerNotQuit.
            if (!PopUpController.GetInstance().IsPopupActive() && CONST.GAME_STATE != GameState.ENDING)
            {
                CONST.GAME_STATE = GameState.PAUSED;
                PopUpController.GetInstance().ShowLargeYesNoPopup(
                    Language.Get("popup_quit_app_text"),
                    Language.Get("popup_warning_title"),
                    this,
                    "OnMultiplayerQuit",
                    "OnMultiplayerNotQuit",
                    false);
            }
        }
        else if (ingameOption == null || ingameOption.IsActive() == false)
        {
            // Outside that multiplayer case, pausing needs the options screen closed and the game
            // PLAYING, so repeated requests do nothing. Time is frozen first, and the options
            // screen opens through DelayedPause on the next Update.
            if (CONST.GAME_STATE == GameState.PLAYING)
            {
                Time.timeScale = 0;
                CONST.GAME_STATE = GameState.PAUSED;

                //Pause the recording when the game is set to pause mode
                if (RRPlugins.GetInstance() != null && RRPlugins.GetInstance().Recorder != null
                    && SkateboardPlayerProfileManager.Instance.GetCurrentProfile().VideoSharing == ToggleValue.ON
                    && PluginDatabase.Instance.RecordingEneabled
                    && RRPlugins.GetInstance().Recorder.IsSupported()
                    && SkateboardQualitySettings.Instance.GetCurrentQuality().VideoRecording.GetValue() != VideoRecordingQuality.OFF)
                {
                    RRPlugins.GetInstance().Recorder.PauseRecording();
                }

                // Button states and timestamps are cleared so no press is still held when play
                // resumes.
                m_nbDoPauseFrames = 0;
                doPause = true;
                gScript.button_1 = false;
                gScript.button_2 = false;
                gScript.button_3 = false;
                gScript.button_4 = false;
                gScript.last_1 = 0.0f;
                gScript.last_2 = 0.0f;
                gScript.last_3 = 0.0f;
                gScript.last_4 = 0.0f;
                p1 = p2 = p3 = p4 = false;
                activeButton = ButtonInput.NotActive;
            }
        }
    }

    /// <summary>
    /// Pauses the game (but keeps the overlays)
    /// </summary>
    public void PauseGameWithOverlay()
    {
        // Same tutorial gate as OnPauseGame, but it leads to PauseGameForSnapWarning.
        if (CONST.GAME_MODE == GameMode.Tutorial)
        {
            if (SkateboardTutorialController.Instance != null &&
                SkateboardTutorialController.Instance.currentTask != null &&
                SkateboardTutorialController.Instance.currentTask.currentStatus == eTaskStatus.PERFORMING)
            {
                PauseGameForSnapWarning();
            }
        }
        else
        {
            PauseGameForSnapWarning();
        }
    }

    public void PauseGameForSnapWarning()
    {
        // Same as the single-player path of pause_game, but button states are left as they are.
        // Multiplayer never pauses through this method.
        if (CONST.GAME_MODE != GameMode.MultiPlayer)
        {
            if (ingameOption == null || ingameOption.IsActive() == false)
            {
                if (CONST.GAME_STATE == GameState.PLAYING)
                {
                    Time.timeScale = 0;
                    CONST.GAME_STATE = GameState.PAUSED;

                    //Pause the recording when the game is set to pause mode
                    if (RRPlugins.GetInstance() != null && RRPlugins.GetInstance().Recorder != null
                        && SkateboardPlayerProfileManager.Instance.GetCurrentProfile().VideoSharing == ToggleValue.ON
                        && PluginDatabase.Instance.RecordingEneabled
                        && RRPlugins.GetInstance().Recorder.IsSupported()
                        && SkateboardQualitySettings.Instance.GetCurrentQuality().VideoRecording.GetValue() != VideoRecordingQuality.OFF)
                    {
                        RRPlugins.GetInstance().Recorder.PauseRecording();
                    }

                    m_nbDoPauseFrames = 0;
                    doPause = true;
                }
            }
        }
    }

    void OnApplicationFocus(bool aIsFocused)
    {
        // Losing focus runs the multiplayer quit check, then pauses if the game is not already
        // paused.
        if (!aIsFocused)
        {
            CheckMultiplayerQuit();
        }

        if (!aIsFocused && CONST.GAME_STATE != GameState.PAUSED)
        {
            OnPauseGame();
        }
    }

    void OnApplicationQuit()
    {
        CheckMultiplayerQuit();
    }

    void CheckMultiplayerQuit()
    {
        // Once LocalState is quitgame, later focus losses or quits do not repeat the disconnect.
        if (CONST.GAME_MODE == GameMode.MultiPlayer && MultiplayerController.LocalState != MultiplayerController.eMultiplayerState.quitgame)
        {
            OnMultiplayerQuit();
        }
    }

    void OnMultiplayerQuit()
    {
        // Marks the local player as quitting, restores PLAYING so the state set by the quit prompt
        // ends, disables multitouch, and tells the engine the local side disconnected.
        MultiplayerController.LocalState = MultiplayerController.eMultiplayerState.quitgame;
        CONST.GAME_STATE = GameState.PLAYING;
        UISoundController.GetInstance().PlaySoundById(UISound.CLICK_SOUND);
        UIManager.isMultitouchEnabled = false;
        gScript.OnLocalDisconnect();
    }

    void OnMultiplayerNotQuit()
    {
        // Declining returns to PLAYING. Time was never frozen by the multiplayer prompt, so
        // nothing else needs restoring.
        CONST.GAME_STATE = GameState.PLAYING;
        UISoundController.GetInstance().PlaySoundById(UISound.CLICK_SOUND);
    }


    private int m_nbDoPauseFrames = 0;
    /// <summary>
    /// Unity calls Update even while Time.timeScale is 0, which is what lets the deferred pause
    /// complete.
    /// </summary>
    void Update()
    {
        if (doPause)
        {
            DelayedPause();
        }
    }

    /// <summary>
    /// Delayeds the pause. DO these operations after timeScale is 0 in order to avoid a weired background frame when pause the game
    /// </summary>
    public void DelayedPause()
    {
        // The flag is cleared first, so the options screen opens once per pause request. The first
        // pause creates a new InGameOption object with its component, and later pauses reactivate
        // that same component.
        doPause = false;

        if (ingameOption == null)
        {
            // initialize an ingame option
            GameObject g = new GameObject("InGameOption");
            ingameOption = g.AddComponent<SkatingInGameOption>();
        }
        else
        {
            ingameOption.ActivateOption();
        }
    }

    /// <summary>
    /// The following function gets called when the cancel button in the pause screen is clicked. It resumes the game.
    /// </summary>
    public void resume_game()
    {
        // Time is restored, and recording resumes under the usual conditions, even when no options
        // screen exists. The GameController resume, normal UI mode and unmuting happen only once
        // ingameOption has been created.
        Time.timeScale = 1;
        //Resume the recording when the game is set to resume from pause mode
        if (RRPlugins.GetInstance() != null && RRPlugins.GetInstance().Recorder != null
            && SkateboardPlayerProfileManager.Instance.GetCurrentProfile().VideoSharing == ToggleValue.ON
            && PluginDatabase.Instance.RecordingEneabled
            && RRPlugins.GetInstance().Recorder.IsSupported()
            && SkateboardQualitySettings.Instance.GetCurrentQuality().VideoRecording.GetValue() != VideoRecordingQuality.OFF)
        {
            RRPlugins.GetInstance().Recorder.ResumeRecording();
        }

        Debug.Log("resume_game->");
        if (ingameOption != null)
        {
            ingameOption.DeActivateOption();
            GameController.INSTANCE.ResumeGame();
            ChangeUIMode(eUIMode.normal);
            SkatingSoundHandler.INSTANCE.mute_skatingFX(false);
        }
    }

    #endregion

    #region option-related-functions

    /// <summary>
    /// Sets the opacity.
    /// </summary>
    /// <param name='level'>
    /// Level.
    /// </param>
    public void set_opacity(OpacityLevel level)
    {
        // Saves the level to the profile and maps it to an alpha of (level + 1) / 4: an integer
        // value of 0 gives 0.25, and 3 gives 1.0. Only the four action buttons and the stick base
        // are tinted; the knob and glows keep their colour.
        SkateboardPlayerProfileManager.Instance.GetCurrentProfile().Opacity = level;

        float temp = (int)level + 1;
        float i = 4.0f;
        float opac_level = temp / i;

        grabBTN.SetColor(new Color(1f, 1f, 1f, opac_level));
        grindBTN.SetColor(new Color(1f, 1f, 1f, opac_level));
        kickBTN.SetColor(new Color(1f, 1f, 1f, opac_level));
        ollieBTN.SetColor(new Color(1f, 1f, 1f, opac_level));
        stickBaseBTN.SetColor(new Color(1f, 1f, 1f, opac_level));
    }

    /// <summary>
    /// Changes the steer.
    /// </summary>
    /// <param name='steer'>
    /// Steer.
    /// </param>
    public void change_steer(SteeringSystem steer)
    {
        // Updates both the global steering type, which the update paths read every frame, and the
        // saved profile value.
        CONST.STERRING_TYPE = steer;

        SkateboardPlayerProfileManager.Instance.GetCurrentProfile().SteeringSystem = steer;
    }
    #endregion

    #region UI-events
    /// <summary>
    /// Callback that is called when a pickup has been done
    /// </summary>
    public void OnItemPickup(int aPartyLetterIndex)
    {
        // The index is zero-based while element names start at 01, so index 0 toggles
        // UI_pickup_item01. A missing element is ignored.
        Transform trans = HUD_GO.transform.FindChild("TOP/PICKUPS/UI_pickup_item0" + (aPartyLetterIndex + 1));
        if (trans != null)
        {
            trans.GetComponent<UIStateToggleBtn>().SetToggleState(1);
        }
    }
    #endregion

    private void SetPickupsVisible(bool bIsVisible)
    {
        // Acts on the whole group only. Per-letter toggle states set by OnItemPickup are left as
        // they are.
        GameObject pickupsGroup = HUD_GO.transform.FindChild("TOP/PICKUPS").gameObject;
        pickupsGroup.SetActive(bIsVisible);
    }

    private void disable_input()
    {
        // Turns off input on the five pickup toggles, item01 to item05, so they only display
        // state.
        for (int iter = 0; iter < 5; iter++)
        {
            GameObject item = HUD_GO.transform.FindChild("TOP/PICKUPS/UI_pickup_item0" + (iter + 1)).gameObject;
            UIStateToggleBtn toggle = item.GetComponent<UIStateToggleBtn>();
            toggle.controlIsEnabled = false;
        }
    }

    public virtual void OnScreenResize()
    {
        // Recomputes the screen ratio, reapplies it as the HUD's x scale (never below
        // minWidthRatio) and rebuilds ButtonUIBlock for the new size. The null checks let it run
        // before Init has built the HUD.
        CONST.RefreshScreenRatio();

        if (HUD_GO != null && HUD_GO.transform != null)
        {
            HUD_GO.transform.localScale = new Vector3(Mathf.Max(minWidthRatio, CONST.DELTA_RATIO), 1, 1);
        }
        RefreshButtonUIBlock();
    }

    public void OnDestroy()
    {
        // Removes the resize handler added in Start, so the destroyed component is no longer
        // called.
        RRCore.Instance.onScreenResize -= OnScreenResize;
    }
}
