/*
 * Strips multiplayer content from the running game as an RRUnityWorkaround subclass; the base
 * constructor asks for a state and runs PerformWorkaround only when that state is Active. The
 * patch hides the main-menu multiplayer button and rewires menu navigation around it, drops
 * tutorial pages and titles about multiplayer, disables multiplayer career achievements and
 * removes one loading tip. The static flags persist across instances, so the achievement and tip
 * edits happen once while the scene-object patches repeat on each run.
 */
using RRPlugin.MiraTec;
using UnityEngine;
using System.Collections.Generic;

public class RRSmartfoxCrashWorkaround : RRUnityWorkaround 
{
	public static bool s_bDidRun = false;
	/// <summary>
	/// Duration passed to iTween for the two buttons that slide into place after the multiplayer
	/// button is hidden.
	/// </summary>
	public static float s_fITweenDelay;
	public static bool s_bIsFullVersion = true;
	
	protected override RRUnityWorkaround.eWorkaroundState GetUnityWorkaroundState()
	{
		// Disabled makes the base constructor log a skip message and not call PerformWorkaround.
		return RRUnityWorkaround.eWorkaroundState.Disabled;
	}
	
	protected override void PerformWorkaround()
	{
		//achievements 
		PatchMultiplayerAchievements();
			
		// UI patches
		RemoveMainMenuMultiplayerButton();
		PatchTutorialMultiplayerElements();
		PatchTips();
	
		// Set last, so the guarded achievement and tip patches see false on the first run and
		// return early on later ones.
		s_bDidRun = true;
	}
	
	private void RemoveMainMenuMultiplayerButton()
	{
		MainMenuHandler t_menu = GameObject.FindObjectOfType<MainMenuHandler>();
		
		// Only the menu's existence is checked; each named button is assumed to be present once
		// the menu is.
		if (t_menu != null)
		{
		  GameObject t_oNormalSkateObject = GameObject.Find("FREE_SKATE");
      GameObject t_oStoreObject = GameObject.Find("RR_MORE");
      GameObject t_oCareerObject = GameObject.Find("CAREER");

      GameObject t_oMultiplayerObject = GameObject.Find("MULTIPLAYER");
      GameObject t_oSkateShopObject = GameObject.Find("BUY_POINT");
			
			GameObject t_oCreditsObject = GameObject.Find("EXTRAS");

			UIButton t_multiplayerButton = t_oMultiplayerObject.GetComponent<UIButton>(); 
			UIButton t_skateShopButton = t_oSkateShopObject.GetComponent<UIButton>();  
			
			Vector3 t_ShopMultiplayerDist = t_skateShopButton.GetCenterPoint() - t_multiplayerButton.GetCenterPoint();
			
	     
			t_multiplayerButton.gameObject.SetActive(false);
			
			// Stops any tween already running on the button so it cannot override the position set
			// next.
			iTween.Stop(t_skateShopButton.gameObject);
			
			// Each button is placed 20 units to the right of its final local x (20.27 to 0.27,
			// 20.29 to 0.29) and slides in linearly over s_fITweenDelay.
			t_skateShopButton.gameObject.transform.localPosition = new Vector3(20.27f, 1.74f, 0f);
			iTween.MoveTo(t_skateShopButton.gameObject, iTween.Hash("x", 0.27f, "islocal", true, "time", s_fITweenDelay, "easeType", "linear"));

			
			iTween.Stop(t_oCreditsObject.gameObject);
			
			t_oCreditsObject.gameObject.transform.localPosition = new Vector3(20.29f, 1.68f, 0f);
			iTween.MoveTo(t_oCreditsObject.gameObject, iTween.Hash("x", 0.29f, "islocal", true, "time", s_fITweenDelay, "easeType", "linear"));
			
			// The old entries are removed before re-adding so free skate and skate shop can point
			// at each other directly instead of through the hidden multiplayer button.
			t_menu.RemoveNavButton(t_oNormalSkateObject);
			t_menu.RemoveNavButton(t_oMultiplayerObject);
			t_menu.RemoveNavButton(t_oSkateShopObject);
			
			t_menu.AddNavButton(
				t_oNormalSkateObject,
				new GameObject[] { t_oStoreObject },
				null,
				new GameObject[] { t_oCareerObject },
				new GameObject[] { t_oSkateShopObject },
				"OnFreeSkate",
				NavigationAction.HighLightItem,
				NavigationAction.HighLightItem);
			
			t_menu.AddNavButton(
				t_oSkateShopObject,
				new GameObject[] { t_oStoreObject },
				null,
				new GameObject[] { t_oNormalSkateObject },
				new GameObject[] { t_oCreditsObject },
				"OnSkateShop",
				NavigationAction.HighLightItem,
				NavigationAction.HighLightItem);
		}
	}
	
	private void PatchTutorialMultiplayerElements()
	{
		TutorialHandler t_oTutorialHandler = GameObject.FindObjectOfType<TutorialHandler>();
		
		if(t_oTutorialHandler) {
			GameObject.Destroy(t_oTutorialHandler.PrefabGO.transform.FindChild("PAGES/2").gameObject);
			GameObject.Destroy(t_oTutorialHandler.PrefabGO.transform.FindChild("PAGES/3").gameObject);
			t_oTutorialHandler.PrefabGO.transform.transform.FindChild("PAGES/2_NO_MULTIPLAYER").name = "2";
			
			// Pages from 4 onward move down one number because two pages were destroyed and one
			// renamed into slot 2; e.g. 4 becomes 3, 4_KEY becomes 3_KEY, 5 becomes 4. The loop
			// stops at the first missing page number.
			int t_iCount = 4;
			
			Transform t_oNext = t_oTutorialHandler.PrefabGO.transform.FindChild("PAGES/" + t_iCount);
			
			while(t_oNext != null) {
				t_oNext.name = (t_iCount - 1).ToString();
				
				t_oNext = t_oTutorialHandler.PrefabGO.transform.FindChild("PAGES/" + t_iCount + "_KEY");
				if(t_oNext != null) {
					t_oNext.name = (t_iCount - 1).ToString() + "_KEY";
				}
				
				t_iCount ++;
				t_oNext = t_oTutorialHandler.PrefabGO.transform.FindChild("PAGES/" + t_iCount);
			}
			
			List<string> t_oResult = new List<string>();
			
			// Drops every title key containing "multiplay" and keeps the rest in their original
			// order.
			foreach(string t_sResult in t_oTutorialHandler.titlesKey) {
				if(!t_sResult.Contains("multiplay")) {
					t_oResult.Add(t_sResult);
				}
			}
			
			t_oTutorialHandler.titlesKey = t_oResult.ToArray();
		}
	}
	
	private void PatchMultiplayerAchievements()
	{
		if (s_bDidRun)
		{
			return;
		}
		
		List<SkateboardAchievement> t_oAchievements = SkateboardAchievementManager.Instance.Achievements;
		
		foreach (var t_oAchievement in t_oAchievements)
		{
			// Only career-mode achievements carry a game mode; achievements of other kinds are
			// left untouched.
			if (t_oAchievement is SkateboardAchievementCareerGameMode)
			{
                SkateboardAchievementCareerGameMode t_oCareerAchievement = t_oAchievement as SkateboardAchievementCareerGameMode;
				
			    if (t_oCareerAchievement.GameMode == GameMode.MultiPlayer)
				{
					t_oCareerAchievement.isAvailable = false;
				}
			} 
		}
	}
	
	private void PatchTips()
	{
		if(s_bDidRun) {
			return;
		}
		EN_LANG.TIPS_STRING.Remove("loading_tips2");
	}
}
