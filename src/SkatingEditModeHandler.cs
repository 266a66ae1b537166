/*
 * Lets the player move the on-screen analog stick and the four trick buttons (grab, grind, kick,
 * ollie) in an edit mode, and stores where they end up. InitializeEditMode finds the stick, glow
 * and button transforms under the gameplay root, wraps each one's UIButton in a GUI_INFO and
 * registers press/drag delegates. It then calls UpdateEditMode, which builds screen rectangles
 * from a 480x320 reference layout. The delegates only raise touched flags while the GUI handler's
 * mode is edit. UpdateUIForEditMode reads the touch position on each call, moves the flagged
 * element and saves its offset through PlayerPrefsX under CONST keys. The playing hand is kept on
 * the current player profile, and left-handed play mirrors the buttons with a negative x scale.
 */
using UnityEngine;




public class SkatingEditModeHandler : MonoBehaviour

{

	/// <summary>
	/// Cleared by UpdateEditMode and set again by the next UpdateUIForEditMode call, which then
	/// re-measures every element's center before restoring the saved offsets.
	/// </summary>
	public bool uiInitialized = false;

	/// <summary>
	/// Assigned in InitializeEditMode; it stays null until that method has run.
	/// </summary>
	public static SkatingEditModeHandler INSTANCE = null;

	/// <summary>
	/// Last touch position in screen pixels with the origin at the bottom left; when several
	/// fingers are down, the touch with the highest index wins.
	/// </summary>
	Vector3 inputPos;

	Transform stick;

	Transform stickBase;

	GUI_INFO stickBaseGuiInfo;

	GUI_INFO stickGuiInfo;

	/// <summary>
	/// Raised by the stick and stick-base delegates and cleared only in UpdateUIForEditMode when no
	/// finger is on the screen.
	/// </summary>
	bool isStickTouched = false;

	bool isTouched = false;

	/// <summary>
	/// Screen area taken by the button side; a stick drag whose touch falls inside it is ignored.
	/// </summary>
	Rect ButtonUIBlock;

	/// <summary>
	/// Button drags are applied only while the touch lies inside this narrower area on the button
	/// side.
	/// </summary>
	Rect ButtonEditBlock;

	/// <summary>
	/// Bottom strip where a stick drag is ignored.
	/// </summary>
	public Rect BottomUIBlock;

	/// <summary>
	/// Strip on the stick side, along the screen edge, where a stick drag is ignored.
	/// </summary>
	public Rect SideUIBlock;

	/// <summary>
	/// A stick drag must fall inside this rectangle to be applied.
	/// </summary>
	public Rect AllowedUIBlock;



	GUI_INFO grabButtonInfo;

	GUI_INFO grindButtonInfo;

	GUI_INFO kickButtonInfo;

	GUI_INFO ollieButtonInfo;

	Transform grabButtonObject;

	Transform grindButtonObject;

	Transform kickButtonObject;

	Transform ollieButtonObject;

	Transform upGlowObject;

	Transform downGlowObject;
	
	Transform leftGlowObject;
	
	Transform rightGlowObject;

	GUI_INFO upGlowGuiInfo;

	GUI_INFO downGlowGuiInfo;
	
	GUI_INFO leftGlowGuiInfo;
	
	GUI_INFO rightGlowGuiInfo;

	GUI_INFO grabGlowButtonInfo;

	GUI_INFO grindGlowButtonInfo;

	GUI_INFO kickGlowButtonInfo;

	GUI_INFO ollieGlowButtonInfo;

	Transform grabGlowButtonObject;

	Transform grindGlowButtonObject;

	Transform kickGlowButtonObject;

	Transform ollieGlowButtonObject;



	/// <summary>
	/// Button drag flags; UpdateUIForEditMode tests them in the order grab, grind, kick, ollie, so
	/// only the first raised flag moves its button.
	/// </summary>
	bool isGrabTouched = false;

	bool isGrindTouched = false;

	bool isKickTouched = false;

	bool isOllieTouched = false;

	

	/// <summary>
	/// Screen width divided by the 480-pixel reference width, set in InitializeEditMode; for
	/// example a 960-pixel-wide screen gives 2.0.
	/// </summary>
	float EDIT_WIDTH_RATIO = 1.0f;

	float EDIT_HEIGHT_RATIO = 1.0f;

	const int EDGE_RESTRICTION = 60;



	/// <summary>
	/// Layout indices accepted by SetLayout; each maps to the x factor with the matching letter
	/// below.
	/// </summary>
	private const int LAYOUT_A = 0;

	private const int LAYOUT_B = 1;

	private const int LAYOUT_C = 2;



	/// <summary>
	/// Offset scale per layout: layout A leaves the buttons at their default place, and B and C
	/// push them half and one full unit inward.
	/// </summary>
	private const float LAYOUT_A_FACTOR = 0.0f;

	private const float LAYOUT_B_FACTOR = 0.5f;

	private const float LAYOUT_C_FACTOR = 1.0f;



	/// <summary>
	/// Must run before any other instance method, because every element reference and GUI_INFO used
	/// elsewhere is created here.
	/// </summary>
	public void InitializeEditMode()

	{

		INSTANCE = this;

		// Maps the 480x320 reference rectangles onto the real screen; for example 1024x768 gives
		// ratios of about 2.133 and 2.4.
		EDIT_WIDTH_RATIO = RRPlugin.RRScreen.Width / 480.0f;

		EDIT_HEIGHT_RATIO = RRPlugin.RRScreen.Height / 320.0f;

		// Default stick offset for left-handed play, which resetToDefaultHandPosition and
		// SyncStickWithHand use; large devices shift it one unit further.
		if( DEVICE.IsLarge() == true )

			CONST.LEFT_HAND_POSITION_OFFSET = new Vector3( 25.75f, 0.0f, 0.0f );

		else

			CONST.LEFT_HAND_POSITION_OFFSET = new Vector3( 24.75f, 0.0f, 0.0f );



		// FindChild returns null for a missing path, so the later GetComponent calls would throw
		// if the prefab layout changes.
		Transform gameplayRoot = SkatingGUIHandler.INSTANCE.GameplayRoot;

		stick = gameplayRoot.FindChild( "STICK/UI_analog_stick" );

		stickBase = gameplayRoot.FindChild( "STICK/UI_analog_stick_base" );

		upGlowObject = gameplayRoot.FindChild( "STICK/UP_GLOW" );

		downGlowObject = gameplayRoot.FindChild( "STICK/DOWN_GLOW" );

		leftGlowObject = gameplayRoot.FindChild( "STICK/LEFT_GLOW" );

		rightGlowObject = gameplayRoot.FindChild( "STICK/RIGHT_GLOW" );

		grabButtonObject = gameplayRoot.FindChild( "BUTTONS/UI_hud_grab" );

		grabButtonInfo = new GUI_INFO();

		grabButtonInfo.element = grabButtonObject.GetComponent<UIButton>();

		// A zero placeholder; the real center is measured with the offset cleared, in
		// UpdateUIForEditMode or resetToDefaultHandPosition.
		grabButtonInfo.centerPos = Vector3.zero;

		// Only the four main buttons, the stick and the stick base get input delegates; the glow
		// elements are only moved along with them.
		grabButtonInfo.element.AddInputDelegate(new EZInputDelegate(GrabButtonDelegate));

		grabGlowButtonObject = gameplayRoot.FindChild( "BUTTONS/UI_hud_grab_glow");

		grabGlowButtonInfo = new GUI_INFO();

		grabGlowButtonInfo.element = grabGlowButtonObject.GetComponent<UIButton>();

		grabGlowButtonInfo.centerPos = Vector3.zero;

		grindButtonObject = gameplayRoot.FindChild( "BUTTONS/UI_hud_grind" );

		grindButtonInfo = new GUI_INFO();

		grindButtonInfo.element = grindButtonObject.GetComponent<UIButton>();

		grindButtonInfo.centerPos = Vector3.zero;

		grindButtonInfo.element.AddInputDelegate(new EZInputDelegate(GrindButtonDelegate));

		grindGlowButtonObject = gameplayRoot.FindChild( "BUTTONS/UI_hud_grind_glow");

		grindGlowButtonInfo = new GUI_INFO();

		grindGlowButtonInfo.element = grindGlowButtonObject.GetComponent<UIButton>();

		grindGlowButtonInfo.centerPos = Vector3.zero;

		kickButtonObject = gameplayRoot.FindChild( "BUTTONS/UI_hud_kick" );

		kickButtonInfo = new GUI_INFO();

		kickButtonInfo.element = kickButtonObject.GetComponent<UIButton>();

		kickButtonInfo.centerPos = Vector3.zero;

		kickButtonInfo.element.AddInputDelegate(new EZInputDelegate(KickButtonDelegate));

		kickGlowButtonObject = gameplayRoot.FindChild( "BUTTONS/UI_hud_kick_glow");

		kickGlowButtonInfo = new GUI_INFO();

		kickGlowButtonInfo.element = kickGlowButtonObject.GetComponent<UIButton>();

		kickGlowButtonInfo.centerPos = Vector3.zero;

		ollieButtonObject = gameplayRoot.FindChild( "BUTTONS/UI_hud_ollie" );

		ollieButtonInfo = new GUI_INFO();

		ollieButtonInfo.element = ollieButtonObject.GetComponent<UIButton>();

		ollieButtonInfo.centerPos = Vector3.zero;

		ollieButtonInfo.element.AddInputDelegate(new EZInputDelegate(OllieButtonDelegate));

		ollieGlowButtonObject = gameplayRoot.FindChild("BUTTONS/UI_hud_ollie_glow");

		ollieGlowButtonInfo = new GUI_INFO();

		ollieGlowButtonInfo.element = ollieGlowButtonObject.GetComponent<UIButton>();

		ollieGlowButtonInfo.centerPos = Vector3.zero;



		stickBaseGuiInfo = new GUI_INFO();

		stickBaseGuiInfo.element = stickBase.GetComponent<UIButton>();

		stickBaseGuiInfo.centerPos = Vector3.zero;

		stickBaseGuiInfo.element.AddInputDelegate(new EZInputDelegate(stickBaseButtonDelegate));

		upGlowGuiInfo = new GUI_INFO();

		upGlowGuiInfo.element = upGlowObject.GetComponent<UIButton>();

		upGlowGuiInfo.centerPos = Vector3.zero;

		downGlowGuiInfo = new GUI_INFO();

		downGlowGuiInfo.element = downGlowObject.GetComponent<UIButton>();

		downGlowGuiInfo.centerPos = Vector3.zero;

		leftGlowGuiInfo = new GUI_INFO();

		leftGlowGuiInfo.element = leftGlowObject.GetComponent<UIButton>();

		leftGlowGuiInfo.centerPos = Vector3.zero;

		rightGlowGuiInfo = new GUI_INFO();

		rightGlowGuiInfo.element = rightGlowObject.GetComponent<UIButton>();

		rightGlowGuiInfo.centerPos = Vector3.zero;

		stickGuiInfo = new GUI_INFO();

		stickGuiInfo.element = stick.GetComponent<UIButton>();

		stickGuiInfo.centerPos = Vector3.zero;

		stickGuiInfo.element.AddInputDelegate(new EZInputDelegate(stickButtonDelegate));

		

		// Builds the hit rectangles and clears uiInitialized, so the first edit-mode update
		// measures centers and restores saved offsets.
		UpdateEditMode();

	}



	public void UpdateEditMode( )

	{

		// Reads the hand from the profile, which overwrites any value set in CONST.PLAYING_HAND
		// directly.
		CONST.PLAYING_HAND = GetHandSettings();

		if (CONST.PLAYING_HAND == PlayingHand.RightHanded)

		{

			// Rectangles are in 480x320 reference units and are scaled below; right-handed puts
			// the buttons on the right (x 200 to 480, editable from 280) and the side strip on the
			// left 60 units.
			ButtonUIBlock = new Rect(200, 0, 280, 320);

			ButtonEditBlock = new Rect(280, 0, 200, 320);

			SideUIBlock = new Rect(0, 0, 60, 320);

		}

		else

		{

			// Mirror of the right-handed case: the buttons sit on the left and the side strip
			// covers x 420 to 480.
			ButtonUIBlock = new Rect(0, 0, 280, 320);

			ButtonEditBlock = new Rect(0, 0, 200, 320);

			SideUIBlock = new Rect(420, 0, 60, 320);

		}



		// Touch positions have y growing upward, so y 0 to 60 is the bottom of the screen.
		BottomUIBlock = new Rect(0, 0, 480, 60);

		// Only the width of this rectangle is scaled below, so its height stays 480 pixels
		// whatever the screen size.
		AllowedUIBlock = new Rect(0,0,480,480);

		// Example: right-handed on 960x640 gives ratios of 2, so ButtonEditBlock becomes (560, 0,
		// 400, 640).
		ButtonUIBlock.x *= EDIT_WIDTH_RATIO;

		ButtonUIBlock.y *= EDIT_HEIGHT_RATIO;

		ButtonUIBlock.width *= EDIT_WIDTH_RATIO;

		ButtonUIBlock.height *= EDIT_HEIGHT_RATIO;

		ButtonEditBlock.x *= EDIT_WIDTH_RATIO;

		ButtonEditBlock.y *= EDIT_HEIGHT_RATIO;

		ButtonEditBlock.width *= EDIT_WIDTH_RATIO;

		ButtonEditBlock.height *= EDIT_HEIGHT_RATIO;

		SideUIBlock.x *= EDIT_WIDTH_RATIO;

		SideUIBlock.y *= EDIT_HEIGHT_RATIO;

		SideUIBlock.width *= EDIT_WIDTH_RATIO;

		SideUIBlock.height *= EDIT_HEIGHT_RATIO;

		AllowedUIBlock.width *= EDIT_WIDTH_RATIO;

		// Forces UpdateUIForEditMode to re-measure centers and reapply saved offsets against the
		// new layout.
		uiInitialized = false;

	}

	

	/// <summary>
	/// Puts the buttons and the stick back at their defaults for the given hand, saves those
	/// defaults and the hand, then rebuilds the rectangles.
	/// </summary>
	public void resetToDefaultHandPosition( PlayingHand hand )

	{

		CONST.PLAYING_HAND = hand;

		if( CONST.PLAYING_HAND == PlayingHand.RightHanded )

		{

			// Offsets are cleared before GetCenterPoint, so the stored centers are the default
			// positions that the drag math subtracts from.
			grabButtonInfo.element.SetOffset( Vector3.zero );

			grindButtonInfo.element.SetOffset( Vector3.zero );

			kickButtonInfo.element.SetOffset( Vector3.zero );

			ollieButtonInfo.element.SetOffset( Vector3.zero );

			grabGlowButtonInfo.element.SetOffset( Vector3.zero );

			grindGlowButtonInfo.element.SetOffset( Vector3.zero );

			kickGlowButtonInfo.element.SetOffset( Vector3.zero );

			ollieGlowButtonInfo.element.SetOffset( Vector3.zero );

			SaveUIData( CONST.KEY_KICK_BUTTON, Vector3.zero );

			SaveUIData( CONST.KEY_OLLIE_BUTTON, Vector3.zero );

			SaveUIData( CONST.KEY_GRIND_BUTTON, Vector3.zero );

			SaveUIData( CONST.KEY_GRAB_BUTTON, Vector3.zero );

			grabButtonInfo.centerPos = grabButtonInfo.element.GetCenterPoint();

			grindButtonInfo.centerPos = grindButtonInfo.element.GetCenterPoint();

			kickButtonInfo.centerPos = kickButtonInfo.element.GetCenterPoint();

			ollieButtonInfo.centerPos = ollieButtonInfo.element.GetCenterPoint();

			grabGlowButtonInfo.centerPos = grabGlowButtonInfo.element.GetCenterPoint();

			grindGlowButtonInfo.centerPos = grindGlowButtonInfo.element.GetCenterPoint();

			kickGlowButtonInfo.centerPos = kickGlowButtonInfo.element.GetCenterPoint();

			ollieGlowButtonInfo.centerPos = ollieGlowButtonInfo.element.GetCenterPoint();

			// A scale of 1 on x restores the unmirrored buttons; the left-handed branch uses -1 to
			// flip them.
			grabButtonObject.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

			grindButtonObject.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

			kickButtonObject.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

			ollieButtonObject.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

			grabGlowButtonObject.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

			grindGlowButtonObject.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

			kickGlowButtonObject.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

			ollieGlowButtonObject.localScale = new Vector3( 1.0f, 1.0f, 1.0f );



			// Defaults are saved first and then read back, so the elements use the same values the
			// restore step in UpdateUIForEditMode will load.
			SaveUIData( CONST.KEY_STICK_BASE_OFFSET, Vector3.zero );

			SaveUIData( CONST.KEY_STICK_OFFSET, Vector3.zero );

			stickBaseGuiInfo.element.SetOffset(  GetUIData( CONST.KEY_STICK_BASE_OFFSET ) );

			stickGuiInfo.element.SetOffset(  GetUIData( CONST.KEY_STICK_OFFSET ) );

			upGlowGuiInfo.element.SetOffset (  GetUIData( CONST.KEY_STICK_BASE_OFFSET ) );

			downGlowGuiInfo.element.SetOffset (  GetUIData( CONST.KEY_STICK_BASE_OFFSET ) );

			leftGlowGuiInfo.element.SetOffset (  GetUIData( CONST.KEY_STICK_BASE_OFFSET ) );

			rightGlowGuiInfo.element.SetOffset (  GetUIData( CONST.KEY_STICK_BASE_OFFSET ) );

			stickBaseGuiInfo.centerPos = stickBaseGuiInfo.element.GetCenterPoint();

			stickGuiInfo.centerPos = stickGuiInfo.element.GetCenterPoint();

			upGlowGuiInfo.centerPos = upGlowGuiInfo.element.GetCenterPoint();

			downGlowGuiInfo.centerPos = downGlowGuiInfo.element.GetCenterPoint();

			leftGlowGuiInfo.centerPos = leftGlowGuiInfo.element.GetCenterPoint();

			rightGlowGuiInfo.centerPos = rightGlowGuiInfo.element.GetCenterPoint();

		}

		else

		{

			grabButtonInfo.element.SetOffset( Vector3.zero );

			grindButtonInfo.element.SetOffset( Vector3.zero );

			kickButtonInfo.element.SetOffset( Vector3.zero );

			ollieButtonInfo.element.SetOffset( Vector3.zero );

			grabGlowButtonInfo.element.SetOffset( Vector3.zero );

			grindGlowButtonInfo.element.SetOffset( Vector3.zero );

			kickGlowButtonInfo.element.SetOffset( Vector3.zero );

			ollieGlowButtonInfo.element.SetOffset( Vector3.zero );

			SaveUIData( CONST.KEY_KICK_BUTTON, Vector3.zero );

			SaveUIData( CONST.KEY_OLLIE_BUTTON, Vector3.zero );

			SaveUIData( CONST.KEY_GRIND_BUTTON, Vector3.zero );

			SaveUIData( CONST.KEY_GRAB_BUTTON, Vector3.zero );

			// A negative x scale mirrors each button and its glow horizontally for left-handed
			// play.
			grabButtonObject.localScale = new Vector3( -1.0f, 1.0f, 1.0f );

			grindButtonObject.localScale = new Vector3( -1.0f, 1.0f, 1.0f );

			kickButtonObject.localScale = new Vector3( -1.0f, 1.0f, 1.0f );

			ollieButtonObject.localScale =  new Vector3( -1.0f, 1.0f, 1.0f );

			grabGlowButtonObject.localScale = new Vector3( -1.0f, 1.0f, 1.0f );

			grindGlowButtonObject.localScale = new Vector3( -1.0f, 1.0f, 1.0f );

			kickGlowButtonObject.localScale = new Vector3( -1.0f, 1.0f, 1.0f );

			ollieGlowButtonObject.localScale = new Vector3( -1.0f, 1.0f, 1.0f );

			// The stick is zeroed and its centers are measured before the left-hand offset is
			// applied, so centerPos holds the unshifted position.
			stickBaseGuiInfo.element.SetOffset( Vector3.zero );

			stickGuiInfo.element.SetOffset( Vector3.zero );

			stickBaseGuiInfo.centerPos = stickBaseGuiInfo.element.GetCenterPoint();

			stickGuiInfo.centerPos = stickGuiInfo.element.GetCenterPoint();

			upGlowGuiInfo.centerPos = upGlowGuiInfo.element.GetCenterPoint();

			downGlowGuiInfo.centerPos = downGlowGuiInfo.element.GetCenterPoint();

			leftGlowGuiInfo.centerPos = leftGlowGuiInfo.element.GetCenterPoint();

			rightGlowGuiInfo.centerPos = rightGlowGuiInfo.element.GetCenterPoint();



			// The left-handed default places the stick and base at LEFT_HAND_POSITION_OFFSET, for
			// example (24.75, 0, 0), or 25.75 on large devices.
			SaveUIData( CONST.KEY_STICK_BASE_OFFSET, CONST.LEFT_HAND_POSITION_OFFSET );

			SaveUIData( CONST.KEY_STICK_OFFSET, CONST.LEFT_HAND_POSITION_OFFSET );

			stickBaseGuiInfo.element.SetOffset(  GetUIData( CONST.KEY_STICK_BASE_OFFSET ) );

			stickGuiInfo.element.SetOffset(  GetUIData( CONST.KEY_STICK_OFFSET ) );

			upGlowGuiInfo.element.SetOffset (  GetUIData( CONST.KEY_STICK_BASE_OFFSET ) );

			downGlowGuiInfo.element.SetOffset (  GetUIData( CONST.KEY_STICK_BASE_OFFSET ) );

			leftGlowGuiInfo.element.SetOffset (  GetUIData( CONST.KEY_STICK_BASE_OFFSET ) );

			rightGlowGuiInfo.element.SetOffset (  GetUIData( CONST.KEY_STICK_BASE_OFFSET ) );

		}

		// The hand must reach the profile before UpdateEditMode, because that method reads it back
		// from there to choose the rectangles.
		SaveHandSettings( CONST.PLAYING_HAND );

		UpdateEditMode();

	}

	/// <summary>
	/// Switches the button mirroring for the hand, saves the hand and reapplies each button's saved
	/// offset; the stick is left where it is.
	/// </summary>
	public void setHandPosition( PlayingHand hand )

	{

			CONST.PLAYING_HAND = hand;

		if( CONST.PLAYING_HAND == PlayingHand.RightHanded )

		{

			grabButtonObject.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

			grindButtonObject.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

			kickButtonObject.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

			ollieButtonObject.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

			grabGlowButtonObject.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

			grindGlowButtonObject.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

			kickGlowButtonObject.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

			ollieGlowButtonObject.localScale = new Vector3( 1.0f, 1.0f, 1.0f );



		}

		else

		{

			grabButtonObject.localScale = new Vector3( -1.0f, 1.0f, 1.0f );

			grindButtonObject.localScale = new Vector3( -1.0f, 1.0f, 1.0f );

			kickButtonObject.localScale = new Vector3( -1.0f, 1.0f, 1.0f );

			ollieButtonObject.localScale =  new Vector3( -1.0f, 1.0f, 1.0f );

			grabGlowButtonObject.localScale = new Vector3( -1.0f, 1.0f, 1.0f );

			grindGlowButtonObject.localScale = new Vector3( -1.0f, 1.0f, 1.0f );

			kickGlowButtonObject.localScale = new Vector3( -1.0f, 1.0f, 1.0f );

			ollieGlowButtonObject.localScale = new Vector3( -1.0f, 1.0f, 1.0f );

		}



		// Saved before UpdateEditMode for the same reason as in resetToDefaultHandPosition.
		SaveHandSettings( CONST.PLAYING_HAND );

		// Each glow reads the same key as its button, so the two stay stacked.
		grabButtonInfo.element.SetOffset( GetUIData( CONST.KEY_GRAB_BUTTON) );

		grindButtonInfo.element.SetOffset( GetUIData( CONST.KEY_GRIND_BUTTON) );

		kickButtonInfo.element.SetOffset( GetUIData( CONST.KEY_KICK_BUTTON) );

		ollieButtonInfo.element.SetOffset( GetUIData( CONST.KEY_OLLIE_BUTTON) );

		grabGlowButtonInfo.element.SetOffset( GetUIData( CONST.KEY_GRAB_BUTTON) );

		grindGlowButtonInfo.element.SetOffset( GetUIData( CONST.KEY_GRIND_BUTTON) );

		kickGlowButtonInfo.element.SetOffset( GetUIData( CONST.KEY_KICK_BUTTON) );

		ollieGlowButtonInfo.element.SetOffset( GetUIData( CONST.KEY_OLLIE_BUTTON) );

		UpdateEditMode();
		
	}
	
	/// <summary>
	/// Moves the stick to the other side by negating the x of its current offsets and adding
	/// LEFT_HAND_POSITION_OFFSET; for example an offset of (-5, 2, 0) with an offset constant of
	/// (24.75, 0, 0) becomes (29.75, 2, 0) in either branch.
	/// </summary>
	public void SyncStickWithHand( PlayingHand hand )
	{
		// Offsets are read before anything is changed, because the writes below replace them.
		Vector3 startStickBasePos = stickBaseGuiInfo.element.offset;

		Vector3 startStickPos = stickGuiInfo.element.offset;

		startStickBasePos.x *= -1;
		startStickPos.x *= -1;
		if( hand == PlayingHand.RightHanded )
		{
			startStickBasePos += CONST.LEFT_HAND_POSITION_OFFSET;
			startStickPos += CONST.LEFT_HAND_POSITION_OFFSET;
			stickBaseGuiInfo.element.SetOffset( Vector3.zero + startStickBasePos );
			stickGuiInfo.element.SetOffset( Vector3.zero + startStickPos );
			upGlowGuiInfo.element.SetOffset (  Vector3.zero + startStickBasePos );
			downGlowGuiInfo.element.SetOffset (  Vector3.zero + startStickBasePos );
			leftGlowGuiInfo.element.SetOffset (  Vector3.zero + startStickBasePos );
			rightGlowGuiInfo.element.SetOffset (  Vector3.zero + startStickBasePos );
		}
		else
		{
			stickBaseGuiInfo.element.SetOffset( CONST.LEFT_HAND_POSITION_OFFSET + startStickBasePos );
			stickGuiInfo.element.SetOffset( CONST.LEFT_HAND_POSITION_OFFSET + startStickPos );
			upGlowGuiInfo.element.SetOffset (  CONST.LEFT_HAND_POSITION_OFFSET + startStickBasePos );
			downGlowGuiInfo.element.SetOffset (  CONST.LEFT_HAND_POSITION_OFFSET + startStickBasePos );
			leftGlowGuiInfo.element.SetOffset (  CONST.LEFT_HAND_POSITION_OFFSET + startStickBasePos );
			rightGlowGuiInfo.element.SetOffset (  CONST.LEFT_HAND_POSITION_OFFSET + startStickBasePos );
		}

		// Centers are taken again after the move, and the final offsets are saved so a later
		// restore puts the stick back in the same place.
		stickBaseGuiInfo.centerPos = stickBaseGuiInfo.element.GetCenterPoint();
		stickGuiInfo.centerPos = stickGuiInfo.element.GetCenterPoint();
		upGlowGuiInfo.centerPos = upGlowGuiInfo.element.GetCenterPoint();
		downGlowGuiInfo.centerPos = downGlowGuiInfo.element.GetCenterPoint();
		leftGlowGuiInfo.centerPos = leftGlowGuiInfo.element.GetCenterPoint();
		rightGlowGuiInfo.centerPos = rightGlowGuiInfo.element.GetCenterPoint();
		SaveUIData( CONST.KEY_STICK_BASE_OFFSET, stickBaseGuiInfo.element.offset );
		SaveUIData( CONST.KEY_STICK_OFFSET, stickGuiInfo.element.offset );
	}

	/// <summary>
	/// Edit-mode step: on the first call after UpdateEditMode it re-measures and restores the
	/// layout, then on each call it moves the dragged element to the touch.
	/// </summary>
	public void UpdateUIForEditMode( )

	{

		// Offsets are cleared, centers measured, and only then are the saved offsets applied, so
		// centerPos is always the element's zero-offset position.
		if( uiInitialized == false )

		{

			uiInitialized = true;



			Debug.Log( "Edit Mode initialized called..." );

			stickBaseGuiInfo.element.SetOffset( Vector3.zero );

			stickGuiInfo.element.SetOffset( Vector3.zero );

			upGlowGuiInfo.element.SetOffset ( Vector3.zero );

			downGlowGuiInfo.element.SetOffset ( Vector3.zero );

			leftGlowGuiInfo.element.SetOffset ( Vector3.zero );

			rightGlowGuiInfo.element.SetOffset ( Vector3.zero );

			stickBaseGuiInfo.centerPos = stickBaseGuiInfo.element.GetCenterPoint();

			stickGuiInfo.centerPos = stickGuiInfo.element.GetCenterPoint();

			upGlowGuiInfo.centerPos = upGlowGuiInfo.element.GetCenterPoint();

			downGlowGuiInfo.centerPos = downGlowGuiInfo.element.GetCenterPoint();

			leftGlowGuiInfo.centerPos = leftGlowGuiInfo.element.GetCenterPoint();

			rightGlowGuiInfo.centerPos = rightGlowGuiInfo.element.GetCenterPoint();

			stickBaseGuiInfo.element.SetOffset(  GetUIData( CONST.KEY_STICK_BASE_OFFSET ) );

			stickGuiInfo.element.SetOffset(  GetUIData( CONST.KEY_STICK_OFFSET ) );

			upGlowGuiInfo.element.SetOffset (  GetUIData( CONST.KEY_STICK_BASE_OFFSET ) );

			downGlowGuiInfo.element.SetOffset (  GetUIData( CONST.KEY_STICK_BASE_OFFSET ) );

			leftGlowGuiInfo.element.SetOffset (  GetUIData( CONST.KEY_STICK_BASE_OFFSET ) );

			rightGlowGuiInfo.element.SetOffset (  GetUIData( CONST.KEY_STICK_BASE_OFFSET ) );

			grabButtonInfo.element.SetOffset( Vector3.zero );

			grindButtonInfo.element.SetOffset( Vector3.zero );

			kickButtonInfo.element.SetOffset( Vector3.zero );

			ollieButtonInfo.element.SetOffset( Vector3.zero );

			grabGlowButtonInfo.element.SetOffset( Vector3.zero );

			grindGlowButtonInfo.element.SetOffset( Vector3.zero );

			kickGlowButtonInfo.element.SetOffset( Vector3.zero );

			ollieGlowButtonInfo.element.SetOffset( Vector3.zero );

			grabButtonInfo.centerPos = grabButtonInfo.element.GetCenterPoint();

			grindButtonInfo.centerPos = grindButtonInfo.element.GetCenterPoint();

			kickButtonInfo.centerPos = kickButtonInfo.element.GetCenterPoint();

			ollieButtonInfo.centerPos = ollieButtonInfo.element.GetCenterPoint();

			grabGlowButtonInfo.centerPos = grabGlowButtonInfo.element.GetCenterPoint();

			grindGlowButtonInfo.centerPos = grindGlowButtonInfo.element.GetCenterPoint();

			kickGlowButtonInfo.centerPos = kickGlowButtonInfo.element.GetCenterPoint();

			ollieGlowButtonInfo.centerPos = ollieGlowButtonInfo.element.GetCenterPoint();

			grabButtonInfo.element.SetOffset( GetUIData( CONST.KEY_GRAB_BUTTON) );

			grindButtonInfo.element.SetOffset( GetUIData( CONST.KEY_GRIND_BUTTON) );

			kickButtonInfo.element.SetOffset( GetUIData( CONST.KEY_KICK_BUTTON) );

			ollieButtonInfo.element.SetOffset( GetUIData( CONST.KEY_OLLIE_BUTTON) );

			grabGlowButtonInfo.element.SetOffset( GetUIData( CONST.KEY_GRAB_BUTTON) );

			grindGlowButtonInfo.element.SetOffset( GetUIData( CONST.KEY_GRIND_BUTTON) );

			kickGlowButtonInfo.element.SetOffset( GetUIData( CONST.KEY_KICK_BUTTON) );

			ollieGlowButtonInfo.element.SetOffset( GetUIData( CONST.KEY_OLLIE_BUTTON) );

		}



		// Only the highest-index touch is kept; with two fingers down the second one drives the
		// drag.
		if( Input.touchCount > 0 )

		{

			for( int i=0;i<Input.touchCount;i++ )

			{

				inputPos = Input.GetTouch( i ).position;

				isTouched = true;

			}

		}

		else

		{

			// Flags raised by a press stay up through the drag and drop only when every finger is
			// lifted.
			isTouched = false;

			isStickTouched = false;

			isGrabTouched = false;

			isGrindTouched = false;

			isKickTouched = false;

			isOllieTouched = false;

		}



		// Drags count only in a vertical band from 7.5% to 80% of the screen height; on a
		// 640-pixel-tall screen, y must lie between 48 and 512.
		if( isTouched && (inputPos.y / Screen.height) < 0.8f  && ( inputPos.y / Screen.height ) > 0.075f)

		{

			// Button placement is tested first; a touch inside ButtonEditBlock never reaches the
			// stick branch, even when the stick flag is raised.
			if( ButtonEditBlock.Contains( inputPos ) )

			{

				if( isGrabTouched == true )

				{

					// Projects the touch onto a plane 10 units in front of the button's render
					// camera, giving a world point to compare with the stored center.
					Vector3 toWorldPos = grabButtonInfo.element.renderCamera.ScreenToWorldPoint( new Vector3( inputPos.x, inputPos.y, 10 ) );

					if( CONST.PLAYING_HAND == PlayingHand.RightHanded )

					{

						// The new offset is the touch point minus the zero-offset center; for
						// example a touch at (3, 1, 10) with a center of (4, -1, 0) gives (-1, 2,
						// 0) once z is zeroed.
						Vector3 finalPos = toWorldPos - grabButtonInfo.centerPos;

						finalPos.z = 0;

						grabButtonInfo.element.SetOffset( finalPos );

						grabGlowButtonInfo.element.SetOffset( finalPos );

						SaveUIData( CONST.KEY_GRAB_BUTTON, finalPos );

					}

					else

					{

						// For left-handed play the x of the world point is negated before
						// subtracting, so the saved offset is in the mirrored frame the flipped
						// button uses.
						Vector3 finalPos = new Vector3( -toWorldPos.x, toWorldPos.y, toWorldPos.z ) - grabButtonInfo.centerPos;

						finalPos.z = 0;

						grabButtonInfo.element.SetOffset( finalPos );

						grabGlowButtonInfo.element.SetOffset( finalPos );

						SaveUIData( CONST.KEY_GRAB_BUTTON, finalPos );

					}

				}

				else if( isGrindTouched == true )

				{

					Vector3 toWorldPos = grindButtonInfo.element.renderCamera.ScreenToWorldPoint( new Vector3( inputPos.x, inputPos.y, 10 ) );

					if( CONST.PLAYING_HAND == PlayingHand.RightHanded )

					{

						Vector3 finalPos = toWorldPos - grindButtonInfo.centerPos;

						finalPos.z = 0;

						grindButtonInfo.element.SetOffset( finalPos );

						grindGlowButtonInfo.element.SetOffset( finalPos );

						// Saved on every frame of the drag, so the last position reached is what
						// persists.
						SaveUIData( CONST.KEY_GRIND_BUTTON, finalPos );

					}

					else

					{

						Vector3 finalPos = new Vector3( -toWorldPos.x, toWorldPos.y, toWorldPos.z ) - grindButtonInfo.centerPos;

						finalPos.z = 0;

						grindButtonInfo.element.SetOffset( finalPos );

						grindGlowButtonInfo.element.SetOffset( finalPos );

						SaveUIData( CONST.KEY_GRIND_BUTTON, finalPos );

					}

				}

				else if( isKickTouched == true )

				{

					Vector3 toWorldPos = kickButtonInfo.element.renderCamera.ScreenToWorldPoint( new Vector3( inputPos.x, inputPos.y, 10 ) );

					if( CONST.PLAYING_HAND == PlayingHand.RightHanded )

					{

						Vector3 finalPos = toWorldPos - kickButtonInfo.centerPos;

						finalPos.z = 0;

						kickButtonInfo.element.SetOffset( finalPos );

						kickGlowButtonInfo.element.SetOffset( finalPos );

						SaveUIData( CONST.KEY_KICK_BUTTON, finalPos );

					}

					else

					{

						Vector3 finalPos = new Vector3( -toWorldPos.x, toWorldPos.y, toWorldPos.z ) - kickButtonInfo.centerPos;

						finalPos.z = 0;

						kickButtonInfo.element.SetOffset( finalPos );

						kickGlowButtonInfo.element.SetOffset( finalPos );

						SaveUIData( CONST.KEY_KICK_BUTTON, finalPos );

					}

				}

				else if( isOllieTouched == true )

				{

					Vector3 toWorldPos = ollieButtonInfo.element.renderCamera.ScreenToWorldPoint( new Vector3( inputPos.x, inputPos.y, 10 ) );

					if( CONST.PLAYING_HAND == PlayingHand.RightHanded )

					{

						Vector3 finalPos = toWorldPos - ollieButtonInfo.centerPos;

						finalPos.z = 0;

						ollieButtonInfo.element.SetOffset( finalPos );

						ollieGlowButtonInfo.element.SetOffset( finalPos );

						SaveUIData( CONST.KEY_OLLIE_BUTTON, finalPos );

					}

					else

					{

						Vector3 finalPos = new Vector3( -toWorldPos.x, toWorldPos.y, toWorldPos.z ) - ollieButtonInfo.centerPos;

						finalPos.z = 0;

						ollieButtonInfo.element.SetOffset( finalPos );

						ollieGlowButtonInfo.element.SetOffset( finalPos );

						SaveUIData( CONST.KEY_OLLIE_BUTTON, finalPos );

					}

				}

			}

			else if( isStickTouched == true && ( ButtonUIBlock.Contains( inputPos ) == false ) && ( SideUIBlock.Contains( inputPos ) == false ) &&( BottomUIBlock.Contains( inputPos ) == false) && (AllowedUIBlock.Contains( inputPos ) == true))

			{

				// The stick may only be placed on its own half of the screen; for example,
				// right-handed on a 960-wide screen the touch x must be under 480.
				if( (CONST.PLAYING_HAND == PlayingHand.LeftHanded && ( inputPos.x > Screen.width / 2.0f ) ) ||

				    ( CONST.PLAYING_HAND == PlayingHand.RightHanded && ( inputPos.x < Screen.width / 2.0f ) ) )

				{

					// The base center is used for the stick, the base and all four glows, so they
					// all move by one shared offset.
					Vector3 toWorldPos = stickBaseGuiInfo.element.renderCamera.ScreenToWorldPoint( new Vector3( inputPos.x, inputPos.y, 10 ) );

					Vector3 finalPos = toWorldPos - stickBaseGuiInfo.centerPos;

					finalPos.z = 0;

					stickBaseGuiInfo.element.SetOffset( finalPos );

					stickGuiInfo.element.SetOffset( finalPos );

					upGlowGuiInfo.element.SetOffset ( finalPos );

					downGlowGuiInfo.element.SetOffset ( finalPos );

					leftGlowGuiInfo.element.SetOffset ( finalPos );

					rightGlowGuiInfo.element.SetOffset ( finalPos );

					finalPos = toWorldPos - stickBaseGuiInfo.centerPos;

					finalPos.z = 0;

					// Both stick keys get the same value, so the knob and the base reload in the
					// same place.
					SaveUIData( CONST.KEY_STICK_BASE_OFFSET, finalPos );

					SaveUIData( CONST.KEY_STICK_OFFSET, finalPos );

				}

			}



		}

	}

	/// <summary>
	/// Applies one of three preset button layouts: it first resets to the defaults, then pushes
	/// grab, grind and kick inward by the layout factor, saves each offset and records the index on
	/// the profile.
	/// </summary>
	public void SetLayout( int index )
	{
		Debug.Log( "set layout index" + index );
			float xFactor = LAYOUT_A_FACTOR;

			// The hand comes from the profile, and the reset also rewrites the stick position and
			// the saved stick offsets.
			PlayingHand hand = GetHandSettings();

			resetToDefaultHandPosition( hand );

			// An unknown index keeps the factor at 0, which leaves grab, grind and kick at their
			// reset positions.
			if( index == LAYOUT_A )

			{

				xFactor = LAYOUT_A_FACTOR;
			}

			else if( index == LAYOUT_B )

			{

				xFactor = LAYOUT_B_FACTOR;

			}

			else if( index == LAYOUT_C )

			{

				xFactor = LAYOUT_C_FACTOR;

			}

			// Example with layout B (factor 0.5): grab gets (-0.5, 0, 0), grind about (-0.333,
			// 0.333, 0) and kick (0, 0.5, 0); ollie keeps its zero offset from the reset.
			Vector3 pos = new Vector3( -xFactor, 0f, 0f );

			grabButtonInfo.element.SetOffset( pos );

			grabGlowButtonInfo.element.SetOffset( pos );

			SaveUIData( CONST.KEY_GRAB_BUTTON, pos );



			pos = new Vector3( -xFactor * 2.0f/3.0f, xFactor * 2.0f/3.0f, 0f );

			grindButtonInfo.element.SetOffset( pos );

			grindGlowButtonInfo.element.SetOffset( pos );

			SaveUIData( CONST.KEY_GRIND_BUTTON, pos );



			pos = new Vector3( 0f, xFactor, 0f );

			kickButtonInfo.element.SetOffset( pos );

			kickGlowButtonInfo.element.SetOffset( pos );

			SaveUIData( CONST.KEY_KICK_BUTTON, pos );



			// The index is stored on the current profile; the offsets themselves are held through
			// PlayerPrefsX.
			SkateboardPlayerProfileManager.Instance.GetCurrentProfile().UILayoutIndex = index;

	}



	/// <summary>
	/// Ignored outside edit mode; a press or drag on the stick base raises the stick flag, and any
	/// other event leaves it unchanged.
	/// </summary>
	void stickBaseButtonDelegate( ref POINTER_INFO ptr )

	{

		if( SkatingGUIHandler.INSTANCE.MODE != eUIMode.edit )

			return;

		if( ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG )

		{

			isStickTouched = true;

		}

		else if( ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS )

		{

			isStickTouched = true;

		}

	}



	/// <summary>
	/// Same handling as the base delegate, so grabbing either the knob or the base starts a stick
	/// drag.
	/// </summary>
	void stickButtonDelegate( ref POINTER_INFO ptr )

	{

		if( SkatingGUIHandler.INSTANCE.MODE != eUIMode.edit )

			return;

		if( ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG )

		{

			isStickTouched = true;

		}

		else if( ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS )

		{

			isStickTouched = true;

		}

	}



	/// <summary>
	/// Stores a position through PlayerPrefsX under the given key; it is static and works without
	/// an instance.
	/// </summary>
	public static void SaveUIData( string key, Vector3 pos )

	{

		PlayerPrefsX.SetVector3(key, pos);

	}



	/// <summary>
	/// Reads back a position that SaveUIData stored under the same key.
	/// </summary>
	public static Vector3 GetUIData( string key )

	{

		return PlayerPrefsX.GetVector3( key );

	}



	/// <summary>
	/// The hand lives on the current player profile rather than in PlayerPrefsX, unlike the element
	/// offsets.
	/// </summary>
	public static void SaveHandSettings( PlayingHand value )

	{

		SkateboardPlayerProfileManager.Instance.GetCurrentProfile().PlayingHand = value;

	}



	public static PlayingHand GetHandSettings( )

	{

		return SkateboardPlayerProfileManager.Instance.GetCurrentProfile().PlayingHand;

	}



	/// <summary>
	/// Ignored outside edit mode; a press or drag on the grab button raises its flag, which stays
	/// up until every finger is lifted.
	/// </summary>
	void GrabButtonDelegate( ref POINTER_INFO ptr )

	{

		if( SkatingGUIHandler.INSTANCE.MODE != eUIMode.edit )

			return;

		if( ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG )

		{

			isGrabTouched = true;

		}

		else if( ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS )

		{

			isGrabTouched = true;

		}

	}



	/// <summary>
	/// Same pattern for the grind button.
	/// </summary>
	void GrindButtonDelegate( ref POINTER_INFO ptr )

	{

		if( SkatingGUIHandler.INSTANCE.MODE != eUIMode.edit )

			return;

		if( ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG )

		{

			isGrindTouched = true;

		}

		else if( ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS )

		{

			isGrindTouched = true;

		}

	}



	/// <summary>
	/// Same pattern for the kick button.
	/// </summary>
	void KickButtonDelegate( ref POINTER_INFO ptr )

	{

		if( SkatingGUIHandler.INSTANCE.MODE != eUIMode.edit )

			return;

		if( ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG )

		{

			isKickTouched = true;

		}

		else if( ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS )

		{

			isKickTouched = true;

		}

	}



	/// <summary>
	/// Same pattern for the ollie button; ollie has the lowest priority of the four when several
	/// flags are up.
	/// </summary>
	void OllieButtonDelegate( ref POINTER_INFO ptr )

	{

		if( SkatingGUIHandler.INSTANCE.MODE != eUIMode.edit )

			return;

		if( ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG )

		{

			isOllieTouched = true;

		}

		else if( ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS )

		{

			isOllieTouched = true;

		}

	}

}
