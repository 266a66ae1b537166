/*
 * Drives the cloud-save screen through a three-state machine: synchronizing, conflict and done.
 * While enabled it listens to the cloud controller's conflict, error and complete events and to
 * menu input. Start registers the states and calls InitCloud. In merge mode with a stored
 * conflict, InitCloud opens the conflict screen directly; otherwise it starts a download or
 * synchronize. While the cloud is operating, UpdateSynchronizing retries login, download or
 * synchronize every 2 seconds and gives up after 8. The conflict screen shows local and cloud save
 * details side by side. The player's confirmed choice either uploads the local save or overwrites
 * it with the cloud data. Finish then loads the main menu or raises OnConflictDone or OnCloudDone.
 */
using System;
using UnityEngine;
using RRPlugin;
using MiraTec = RRPlugin.MiraTec;

public class CloudSaveHandler : UIController 
{
	/// <summary>
	/// Seconds spent in the synchronizing state, measured by the state machine's active time, after
	/// which the screen gives up and finishes.
	/// </summary>
	public const float SYNCHRONIZE_TIMEOUT 		  = 8.0f;
	/// <summary>
	/// Minimum gap in unscaled seconds between two retries in UpdateSynchronizing.
	/// </summary>
	private const float SYNCHRONIZE_CHECK_TIMEOUT = 2.0f;
	public  const float SYNCHRONIZE_MIN_DISPLAY_TIME = 3.0f;
	
	#region events
	/// <summary>
	/// Raised by Finish outside the standalone scene; whether it is assigned is also what
	/// IsCloudSaveScene tests, so it must be set before Start by any caller that embeds this
	/// screen.
	/// </summary>
	public System.Action OnCloudDone;
	/// <summary>
	/// Raised after incoming conflict data has been stored and the conflict state set.
	/// </summary>
	public System.Action OnConflict;
	/// <summary>
	/// Raised by Finish when finishing from the conflict state outside the standalone scene.
	/// </summary>
	public System.Action OnConflictDone;
	#endregion
	
	/// <summary>
	/// Unscaled time of the last retry; InitCloud sets it, so the first retry comes 2 seconds after
	/// start.
	/// </summary>
	private float m_lastSyncCheckTime;
	/// <summary>
	/// Cloud save that conflicts with the local one; when it is null the cloud column shows N/A.
	/// </summary>
	private RRCloudSave m_conflictData = null;
	private Transform m_conflictRoot;

	private Transform m_cloudSaveBG;
	/// <summary>
	/// Background prefab, created only in the standalone scene.
	/// </summary>
	private GameObject cloudBG = null;
	
	private MiraTec.RRStateMachine<eCloudUIState> m_stateMachine = new MiraTec.RRStateMachine<eCloudUIState>();
	private enum eCloudUIState
	{
		synchronizing = 0, 
		conflict, 
		done, 
	}
	
	/// <summary>
	/// Each subscription here is removed in OnDisableImpl, so a disabled handler gets no cloud or
	/// input callbacks.
	/// </summary>
	protected override void OnEnableImpl()
	{
		MiraTec.RRSingleton<CloudController>.Instance.OnCloudSaveConflict += OnCloudSaveConflict;
		MiraTec.RRSingleton<CloudController>.Instance.OnCloudSaveError    += OnCloudSaveError;
		MiraTec.RRSingleton<CloudController>.Instance.OnCloudSaveComplete += OnCloudSaveComplete;

		RRInput.Instance.BindNavigateEvent(OnChangeNavigation);
		RRInput.Instance.BindOkEvent(OnItemSelect);
		RRInput.Instance.BindUpdateEvent(OnXperiaUpdate);
	}
	
	protected override void OnDisableImpl(){
		MiraTec.RRSingleton<CloudController>.Instance.OnCloudSaveConflict -= OnCloudSaveConflict;
		MiraTec.RRSingleton<CloudController>.Instance.OnCloudSaveError    -= OnCloudSaveError;
		MiraTec.RRSingleton<CloudController>.Instance.OnCloudSaveComplete -= OnCloudSaveComplete;
		
		RRInput.Instance.UnbindNavigateEvent(OnChangeNavigation);
		RRInput.Instance.UnbindOkEvent(OnItemSelect);
		RRInput.Instance.UnbindUpdateEvent(OnXperiaUpdate);
	}
	
	private void OnItemSelect(ref eInputEvent evt){
		// Events already marked dirty are ignored, so one press is not handled twice.
		if(!evt.isDirty)
		{
			if(CanUseCurrentNav && CanBeActiveNav() )
			{
				// The focused button's callback name is sent by SendMessage, reaching
				// OnConflictUserSelectsLocalSave or OnConflictUserSelectsCloudSave.
				SendMessage(currentNav.CallBack);
			}
		}
	}
	
	private void OnChangeNavigation(RRInput.eInputNavigation direction, ref eInputEvent evt){
		if(CanUseCurrentNav && CanBeActiveNav() )
		{
			// The old control is unhighlighted before currentNav changes and the new one
			// highlighted after; with no neighbour in that direction focus stays put.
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
	
	public	override void Awake()
	{
		prefabName = "CLOUDSAVE_";
		base.Awake();
	}

	public override void Start()
	{
		// Only synchronizing has an update step and only conflict has enter and exit steps; the
		// states must be registered before InitCloud switches to one.
		m_stateMachine.AddState(eCloudUIState.synchronizing, new MiraTec.RRState(null, UpdateSynchronizing, null));
		m_stateMachine.AddState(eCloudUIState.conflict,      new MiraTec.RRState(InitConflict, null, FinalizeConflict));
		m_stateMachine.AddState(eCloudUIState.done,          new MiraTec.RRState(null, null, null));

		Debug.Log ("IsCloudSaveScene=" + IsCloudSaveScene ());
		// The background and profile info exist only in the standalone scene, that is when no
		// caller assigned OnCloudDone before Start.
		if(IsCloudSaveScene())
		{			
			cloudBG = CreatePrefabInstance("CLOUDSAVE_BG_");
			ConfigCommonProfileInfo(cloudBG.transform.FindChild("PROFILE_INFO"));
		}
		
		InitCloud();
	}
	

	
	
	public override void Update ()
	{
		base.Update();
		
		// Runs UpdateSynchronizing each frame while that state is active.
		m_stateMachine.UpdateState();
	}
		
	private void SetState(eCloudUIState aState)
	{
		Debug.Log ("CloudSaveHandler::SetState:" + aState);
		// The screen is built before switching, because the conflict state's enter step uses
		// m_conflictRoot.
		CreateScreen();
		m_stateMachine.SetState(aState);
	}
		
	private void UpdateSynchronizing()
	{
		// The timeout and retries are only checked while the cloud reports OPERATING.
		if(RRPlugins.GetInstance().Cloud.State == RRCloud.eRRCloudState.OPERATING)
		{
			// Entering at t = 0, retries fall at about 2, 4 and 6 seconds and Finish runs after 8.
			// Finish is called before the state becomes done, so it still sees synchronizing.
			if(m_stateMachine.StateActiveTime > SYNCHRONIZE_TIMEOUT)
			{
				Debug.LogWarning("CloudSaveHandler::UpdateSynchronizing::TIMEOUT");
				Finish();
				
				m_stateMachine.SetState(eCloudUIState.done);
			}
			else if(Time.unscaledTime >= m_lastSyncCheckTime + SYNCHRONIZE_CHECK_TIMEOUT)
			{
				m_lastSyncCheckTime = Time.unscaledTime;
				
				if(RRPlugins.GetInstance().GameNetwork.IsAuthenticated())
				{
					if(RRPlugins.GetInstance().Cloud.IsAvailable())
					{
						MiraTec.RRSingleton<CloudController>.Instance.DownloadCloudSave();
					}
					else
					{
						Debug.Log ("CloudSaveHandler::Cloud.Synchronize");
						RRPlugins.GetInstance().Cloud.Synchronize();
					}
				}
				else
				{
					// Login is attempted only while no login has failed, so after one failure the
					// screen just waits for the timeout.
					if(RRPlugins.GetInstance().GameNetwork.LoginFailedCount == 0)
					{
						Debug.Log ("CloudSaveHandler::GameNetwork.Login");
						RRPlugins.GetInstance().GameNetwork.Login();	
					}
				}
				
			}
		}
	}
	
	
	private void InitConflict()
	{
		// The enter step builds the screen itself if it is entered before CreateScreen has run.
		if(m_conflictRoot == null)
		{
			CreateScreen();
		}
		
		m_conflictRoot.gameObject.SetActive(true);
		
		// Local progress is divided by 100 because UpdateSaveInformation multiplies by 100 before
		// rounding; a progress of 45 becomes 0.45 and is shown as 45.
		UpdateSaveInformation(m_conflictRoot.FindChild("LOCAL_SAVE"), 
		                      currentProfile.Data.profileName,
		                      currentProfile.Data.cloudData.DeviceName,
		                      currentProfile.Data.cloudData.SomeDate,
		                      (float)currentProfile.Progress/100, 
		                      currentProfile.Data.cloudData.TotalSecondsPlayed);

		if(m_conflictData != null)
		{
			UpdateSaveInformation(m_conflictRoot.FindChild("CLOUD_SAVE"), 
			                      m_conflictData.PlayerName,
			                      m_conflictData.DeviceName,
			                      m_conflictData.SomeDate,
			                      m_conflictData.GameProgress, 
			                      m_conflictData.TotalSecondsPlayed);
		}
		else
		{
			// DateTime.MinValue is the marker UpdateSaveInformation renders as N/A.
			UpdateSaveInformation(m_conflictRoot.FindChild("CLOUD_SAVE"), 
			                      "N/A",
			                      "N/A",
			                      DateTime.MinValue,
			                      0.0f, 
			                      0.0f);
		}

		// A button gets focus only when a controller is active.
		if(RRInput.AnyActiveController()){
			FindNextNav();
		}
	}
	
	private void FinalizeConflict()
	{
		if(m_conflictRoot != null)
		{
			m_conflictRoot.gameObject.SetActive(false);
		}
	}
	
	private void CreateScreen()
	{
		// The screen prefab is created here through base.Start, not in Start, and only once,
		// guarded by prefabGO.
		if(prefabGO == null)
		{
			Debug.Log ("CloudSaveHandler::CreateScreen");
			base.Start();
			
			m_conflictRoot  = prefabGO.transform.FindChild("CONFLICT");
			Utils.TrySetButtonCallback(m_conflictRoot, "LOCAL_SAVE/BUTTON",  this, "OnConflictUserSelectsLocalSave");
			Utils.TrySetButtonCallback(m_conflictRoot, "CLOUD_SAVE/BUTTON",  this, "OnConflictUserSelectsCloudSave");
			
			
			// Hidden until the conflict state's enter step shows it.
			m_conflictRoot.gameObject.SetActive(false);
			
			GameObject butA = m_conflictRoot.FindChild("LOCAL_SAVE/BUTTON").gameObject;
			GameObject butB = m_conflictRoot.FindChild("CLOUD_SAVE/BUTTON").gameObject;
			
			// Each button lists the other as a navigation neighbour, so focus can move between the
			// two choices.
			AddNavButton(butA, new GameObject[]{butB}, null, null,  null,
			             "OnConflictUserSelectsLocalSave",
			             NavigationAction.HighLightItem, NavigationAction.HighLightItem);
			
			AddNavButton(butB, null, new GameObject[]{butA}, null, null,
			             "OnConflictUserSelectsCloudSave", 
			             NavigationAction.HighLightItem, NavigationAction.HighLightItem);
		}
	}
	
	private void UpdateSaveInformation(Transform aRoot, string aPlayerName, string aDeviceName, System.DateTime aDate, float aGameProgress, float aTotalSecondsPlayed)
	{
		// Progress is rounded to a whole percent: 0.456 becomes 46.
		string txtProgress = string.Format(Language.Get("cloud_conflict_game_progress"), Mathf.RoundToInt(aGameProgress*100).ToString());
		
		// Hours is the hours component only, so whole days drop out; 90061 seconds show as 1 hour
		// 1 minute. Zero hours add no hour text.
		System.TimeSpan timePlayed = new System.TimeSpan(0, 0, Mathf.RoundToInt(aTotalSecondsPlayed));
		string txtTimePlayed = "";
		
		if(timePlayed.Hours == 1)
			txtTimePlayed += string.Format(Language.Get("cloud_conflict_total_time_played_H"), timePlayed.Hours) + " ";
		else if(timePlayed.Hours > 1)
			txtTimePlayed += string.Format(Language.Get("cloud_conflict_total_time_played_Hs"), timePlayed.Hours) + " ";
		
		// Minutes are always shown, and zero uses the plural key.
		if(timePlayed.Minutes == 1)
			txtTimePlayed += string.Format(Language.Get("cloud_conflict_total_time_played_M"), timePlayed.Minutes);
		else
			txtTimePlayed += string.Format(Language.Get("cloud_conflict_total_time_played_Ms"), timePlayed.Minutes);
		
		string txtTimeStamp = "N/A";
		
		if(aDate != DateTime.MinValue)
		{
			txtTimeStamp = string.Format(Language.Get("cloud_conflict_date"), 
		                             		aDate.Year.ToString(),
		                             		aDate.Month.ToString(), 
		                             		aDate.Day.ToString(), 
			                             	(aDate.Hour % 12 == 0 ? 12 : aDate.Hour % 12).ToString(), 
		                             		aDate.Minute.ToString("D2"),
		                             		aDate.Hour < 12 ? "AM" : "PM");
		}
		
		Utils.TrySetChildText(aRoot, "PLAYER_NAME/VALUE",   aPlayerName);
		Utils.TrySetChildText(aRoot, "DEVICE_NAME/VALUE",   aDeviceName);
		Utils.TrySetChildText(aRoot, "LAST_MODIFIED/VALUE", txtTimeStamp);
		Utils.TrySetChildText(aRoot, "GAME_PROGRESS/VALUE", txtProgress);
		Utils.TrySetChildText(aRoot, "TOTAL_TIME_PLAYED/VALUE", txtTimePlayed);
		
	}
	
	private void OnConflictUserSelectsLocalSave()
	{
		PlaySoundById(UISound.CLICK_SOUND);
		
		// Nothing changes until the popup's Yes calls OnConflictUserSelectsLocalSaveYes.
		PopUpController.GetInstance().ShowLargeYesNoPopup(Language.Get("cloud_conflict_data_selection_merge_confirm_cloud"),
		                                                  Language.Get("popup_warning_title"), 
		                                                  this, "OnConflictUserSelectsLocalSaveYes");
	}
	
	private void OnConflictUserSelectsLocalSaveYes()
	{
		// The cloud mode is MERGE_YOU during the upload and save, then SYNCED afterwards.
		RRPlugins.GetInstance().Cloud.Mode = RRCloud.eRRCloudMode.MERGE_YOU;
		
		if(RRPlugins.GetInstance().Cloud.isDebug)
		{
			RRPlugins.GetInstance().Cloud.isDebug = false;
		}
		
		PlaySoundById(UISound.CLICK_SOUND);
		
		// Uploads the local save to the cloud, then saves locally under a new Guid.
		currentProfile.UploadSaveToCloud();
		currentProfile.Save(Guid.NewGuid());
		
		RRPlugins.GetInstance().Cloud.Mode = RRCloud.eRRCloudMode.SYNCED;
		
		Finish();
		
		// Finish runs while the state is still conflict, so outside the standalone scene it raises
		// OnConflictDone.
		m_stateMachine.SetState(eCloudUIState.done);
	}
	
	private void OnConflictUserSelectsCloudSave()
	{
		PlaySoundById(UISound.CLICK_SOUND);

		PopUpController.GetInstance().ShowLargeYesNoPopup(Language.Get("cloud_conflict_data_selection_merge_confirm_local"),
		                                                  Language.Get("popup_warning_title"), 
		                                                  this, "OnConflictUserSelectsCloudSaveYes");
	}
	
	private void OnConflictUserSelectsCloudSaveYes()
	{
		RRPlugins.GetInstance().Cloud.Mode = RRCloud.eRRCloudMode.MERGE_YOU;
		
		if(RRPlugins.GetInstance().Cloud.isDebug)
		{
			RRPlugins.GetInstance().Cloud.isDebug = false;
		}
		
		PlaySoundById(UISound.CLICK_SOUND);
		
		if(m_conflictData != null)
		{
			// The local data is replaced by the cloud XML and saved under a new Guid; without
			// conflict data only an error is logged and the flow still finishes.
			currentProfile.OverrideSaveData(m_conflictData.GameDataXML);
			currentProfile.Save(Guid.NewGuid());
		}
		else 
		{
			Debug.LogError("Conflict data is null but you want to override local save with cloud save!");
		}
			
		RRPlugins.GetInstance().Cloud.Mode = RRCloud.eRRCloudMode.SYNCED;
		
		Finish();
		
		m_stateMachine.SetState(eCloudUIState.done);
	}
	
	
	
	private void InitCloud()
	{
		Debug.Log ("CloudSaveHandler::InitCloud:Cloud.Mode" + RRPlugins.GetInstance().Cloud.Mode);
		MiraTec.RRSingleton<CloudController>.Instance.Init();

		// In MERGE mode a stored conflict opens the conflict screen; with none the mode becomes
		// MERGE_DEVICE and the screen finishes at once.
		if(RRPlugins.GetInstance().Cloud.Mode == RRCloud.eRRCloudMode.MERGE)
		{
			Debug.Log ("CloudSaveHandler::CloudController.Instance.LastConflict:" + 
			           RRPlugins.GetInstance().Cloud.LastCloudSaveConflict);
			
			if(RRPlugins.GetInstance().Cloud.LastCloudSaveConflict != null)
			{
				CreateScreen();
				m_conflictData = RRPlugins.GetInstance().Cloud.LastCloudSaveConflict;
				m_stateMachine.SetState(eCloudUIState.conflict);
			}
			else
			{
				RRPlugins.GetInstance().Cloud.Mode = RRCloud.eRRCloudMode.MERGE_DEVICE;
				Finish();
			}
		}
		else
		{
			// Without a screen yet, showing it is delayed 1 second through OnDownloadTimeout. A
			// conflict, error or completion before then cancels that invoke, so the synchronizing
			// screen is never shown.
			if(prefabGO == null)
			{
				Invoke("OnDownloadTimeout", 1.0f);
			}
			else
			{
				SetState(eCloudUIState.synchronizing);
			}
			
			m_lastSyncCheckTime = Time.unscaledTime;
			
			if(!RRPlugins.GetInstance().Cloud.IsAvailable())
			{
 				Debug.Log("CLOUD is unavailable!");
				RRPlugins.GetInstance().Cloud.Synchronize();
			}
			else
			{
				Debug.Log("CLOUD is available");
				MiraTec.RRSingleton<CloudController>.Instance.DownloadCloudSave();
			}
		}
	}

	private void OnDownloadTimeout(){
		SetState(eCloudUIState.synchronizing);
	}

	#region event handling
	private void OnCloudSaveConflict(RRCloudSave aCloudSave)
	{
		Debug.Log("CloudSaveHandler::OnCloudSaveConflict:" + aCloudSave);
		// Cancels the delayed synchronizing screen so it cannot replace the conflict screen.
		CancelInvoke("OnDownloadTimeout");
		m_conflictData = aCloudSave;
		SetState(eCloudUIState.conflict);
		
		if(OnConflict != null)
			OnConflict();
	}

	private void OnCloudSaveError(CloudController.eErrorType aErrorType)
	{
		Debug.Log("CloudSaveHandler::OnCloudSaveError:" + aErrorType);
		CancelInvoke("OnDownloadTimeout");
		
		// Show an 'Option' Popup
		PopUpController.GetInstance().ShowLargeInfoPopup(Language.Get("cloud_synchronizing_error_desc_option"),
		                                                 Language.Get("popup_warning_title"), 
		                                                 this, "Finish");
	}
	
	private void OnCloudSaveComplete()
	{
		Debug.Log("CloudSaveHandler::OnCloudSaveComplete");
		CancelInvoke("OnDownloadTimeout");
		// A completed download records the user's cloud choice as yes and marks the cloud as
		// synced before finishing.
		currentProfile.SetUserCloudSaveChoice(SkateboardPlayerProfile.SkateboardPlayerCloudData.eUserCloudSaveChoice.yes);
		
		RRPlugins.GetInstance().Cloud.Mode = RRCloud.eRRCloudMode.SYNCED;
		
		PopUpController.GetInstance().HidePopup();
		
		Finish();
		
		m_stateMachine.SetState(eCloudUIState.done);
	}
	#endregion
	
	private bool IsCloudSaveScene()
	{
		// True when no caller assigned OnCloudDone, which marks the standalone scene.
		return OnCloudDone == null;
	}
	
	private void Finish()
	{
		Debug.Log("CloudSaveHandler::Finish");
		
		if(RRPlugins.GetInstance().Cloud.isDebug)
		{
			RRPlugins.GetInstance().Cloud.isDebug = false;
		}
		
		// In the standalone scene the main menu is loaded whatever the state.
		if(IsCloudSaveScene())
		{
			RRApplication.LoadScene(CONST.MAIN_MENU);
		}
		else if(m_stateMachine.State == eCloudUIState.conflict)
		{
			if(OnConflictDone != null)
			{
				OnConflictDone();
			}
			else if(OnCloudDone != null)
			{
				Debug.LogError("OnConflictDone is NULL!");
				OnCloudDone();
			}
		}
		else
		{
			// Reaching this branch means IsCloudSaveScene was false, so OnCloudDone is non-null
			// here.
			OnCloudDone();
		}
	}
	
}
