/*
 * Shows the congratulations screen with a single continue button and, on TV devices, adjusts it
 * for overscan. Start wires the button for touch and controller navigation, plays the UI music,
 * marks the profile and hides any banner ad. OnContinue stores the previous scene from player
 * prefs and falls back to the main menu when NEXT_SCENE is empty. It shows a banner when the next
 * scene is CHARA_MOD, then loads that scene. Disabling the screen unbinds input and shows the
 * banner again when ads are available.
 */
using System.Collections.Generic;
using UnityEngine;
using RRPlugin;

public class CongratsHandler : UIController {
	
	/// <summary>
	/// Filled from player prefs in OnContinue, with the main menu as default.
	/// </summary>
	public	static string PREV_SCENE = string.Empty;
	/// <summary>
	/// Scene loaded by OnContinue; empty means the main menu. OnContinue does not clear it, so a
	/// value set by a caller stays for later visits.
	/// </summary>
	public	static string NEXT_SCENE = string.Empty;

	public override void Awake()
	{
		// The game state is set to UI before base.Awake runs.
		CONST.GAME_STATE = GameState.UI;
		prefabName = "CONGRATS_";
		base.Awake();
	}

	public override void Start() {
		base.Start ();
		UIButton button;
		
		// TV adjustments run before the button is wired.
		if(RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan()){
			AdaptElementsForTV();
		}
		
		//BUTTON CONTINUE
		GameObject btnContinue = Utils.FindChildByName(prefabGO, "BTN_CONTINUE", false);
		button = btnContinue.GetComponent<UIButton>();
		button.scriptWithMethodToInvoke = this;
		button.methodToInvoke = "OnContinue";
		button.touchScaleFactor = CONST.BACK_CONTINUE_BUTTON_SCALE;
		
		// The single button has no neighbours, so navigation keeps focus on it and OK always calls
		// OnContinue.
		AddNavButton(btnContinue, null, null, null, null, "OnContinue", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		
		UISoundController.GetInstance().PlayUIMusic(false);
		currentProfile.CanShownCongratsScreen = true;
		
		if(RRInput.AnyActiveController()){
			// Focus is placed after 0.3 seconds, and only when a controller is active.
			Invoke("FindNextNav", 0.3f);
		}
		
		//Hide banner if it's active...
		if(AreAdsAvailable())
		{
			RRPlugins.GetInstance().MediationController.CloseBannerAd();
		}
	}
	
	private void AdaptElementsForTV(){
		Camera targetCamera = GameObject.Find("UI_Camera").GetComponent<Camera>();
		
		GameObject bottomText = Utils.FindChildByName(prefabGO, "BOTTOM_TEXT",     false);
		GameObject blackBottom = Utils.FindChildByName(prefabGO,    "BLACK_BOTTOM",     false);
		GameObject btnContinue = Utils.FindChildByName(prefabGO,    "BTN_CONTINUE",     false);
		
		// Move inside overscan
		List<Renderer> vMargin = new List<Renderer>(){blackBottom.GetComponent<Renderer>(), 
		                                               bottomText.GetComponent<Renderer>(), 
		                                               btnContinue.GetComponent<Renderer>()};
		List<Renderer> vCentered = new List<Renderer>(){btnContinue.GetComponent<Renderer>()};
		// Moves the bottom bar, text and button vertically as a group, with the button as the
		// centered element.
		RROverscanHelper.MoveRendererGroupInsideOverscan(targetCamera, vMargin, vCentered, eOverscanAxis.Y);
		
		List<Renderer> renderers = new List<Renderer>(){btnContinue.GetComponent<Renderer>()};
		
		//Center button horizontaly
		List<Renderer> vHCentered = new List<Renderer>(){btnContinue.GetComponent<Renderer>()};
		// The same helper on the X axis, with the button as both the moved group and the centered
		// element.
		RROverscanHelper.MoveRendererGroupInsideOverscan(targetCamera, renderers, vHCentered, eOverscanAxis.X);
		
		if(bottomText != null)
		{
			bottomText.transform.Translate(new Vector3(1.5f,0,0),Space.Self);
			SpriteText spt = bottomText.GetComponent<SpriteText>();
			if(spt != null)
			{
				spt.maxWidth = 28.3f;
			}
		}
		AdaptTitleForTV("UI_Camera");
	}
	
	private void OnContinue()
	{
		PlaySoundById(UISound.BACK_SOUND);
		
		// The previous scene is read each time Continue is pressed, defaulting to the main menu.
		PREV_SCENE = PlayerPrefs.GetString(CONST.KEY_PREV_SCENE, CONST.MAIN_MENU);		
		
		if(string.IsNullOrEmpty(NEXT_SCENE))
		{
			NEXT_SCENE = CONST.MAIN_MENU;
		}
		
		//Show banner...
		if(AreAdsAvailable() && NEXT_SCENE == CONST.CHARA_MOD)
		{
			if(CONST.GAME_UI == UIType.UIIpad || CONST.GAME_UI == UIType.UIIpadRetina)
			{
				RRPlugins.GetInstance().MediationController.ShowBannerAd();
				
			} else{
				RRPlugins.GetInstance().MediationController.ShowBannerAd();
			}
		} 

		
		// Loading runs as a coroutine started on this handler.
		StartCoroutine(LoadLevelByName(NEXT_SCENE));	
	}
	
	protected override void OnEnableImpl()
	{
		RRInput.Instance.BindNavigateEvent(OnChangeNavigation);
		RRInput.Instance.BindOkEvent(OnItemSelect);
	}
	
	protected override void OnDisableImpl()
	{
		RRInput.Instance.UnbindNavigateEvent(OnChangeNavigation);
		RRInput.Instance.UnbindOkEvent(OnItemSelect);
		
		//Show banner again...
		if(AreAdsAvailable())
		{
			// Restores the banner hidden in Start whenever this screen is disabled.
			RRPlugins.GetInstance().MediationController.ShowBannerAd();
		}
	}
	
	private void OnItemSelect(ref eInputEvent evt)
	{
		// Events already marked dirty are ignored, so one press is not handled twice.
		if(!evt.isDirty)
		{
			if(CanUseCurrentNav && CanBeActiveNav() )
			{
				SendMessage(currentNav.CallBack);
			}
		}
	}
	
	private void OnChangeNavigation(RRInput.eInputNavigation direction, ref eInputEvent evt){
		if(CanUseCurrentNav && CanBeActiveNav() )
		{
			// With no neighbour in that direction focus stays put and only a log line is written.
			UIButtonNavigation newNav = GetNavigationObject(currentNav.owner, direction);
			
			if(newNav != null){
				SetUIControlState(currentNav.owner, false);
				currentNav = newNav;
				SetUIControlState(currentNav.owner, true);
			}else{
				Debug.Log("OnChangeNavigation -> "+direction.ToString() + " no Nav!");
			}
		}
	}
	
}
