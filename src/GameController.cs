/*
 * Sets up and runs one skating session scene. Awake claims the static INSTANCE, creates the
 * in-game music AudioSource, picks the level index for the game mode and logs the chosen loadout.
 * Start builds the local skater and attaches the engine, sound and rail handlers. In regular mode
 * it spawns the pickups not yet collected and the objectives not yet unlocked, and in multiplayer
 * it also builds the opponent model and a MultiplayerController. The game state goes from STARTING
 * to PLAYING half a second after StartGame, which GameIntroHandler.LaunchGame calls. Music plays
 * in a shuffled order kept in static fields, and a finished track chains to the next one until
 * end_game or a disconnect.
 */
using UnityEngine;
using System;

public class GameController : MonoBehaviour {
	/// <summary>
	/// Set only by the first instance to reach Awake; any later instance destroys its own game
	/// object.
	/// </summary>
	public static GameController INSTANCE = null;
	
	public LayerMask layer;
	private SkateboardPlayerProfile profile;
	
	private int levelIndex;
	
	/// <summary>
	/// Base physics step, replaced in Start by the project's Time.fixedDeltaTime. AdjustTimeScale
	/// always scales from this stored base, so repeated slow-motion calls do not compound.
	/// </summary>
	private float gameFixedDelta = 0.02f;
	
	/// <summary>
	/// The shuffled index array points into this list. Each name also builds the localization key
	/// "music_&lt;name&gt;_song" for the music bar.
	/// </summary>
	private string[] m_musicTracks = new string[] { "track02", "track03", "track04", "track05", "track06", "track07", "track08", "track09", "track10", "track11", "track12",
	    "track13", "track14", "track15", "track16", "track17", "track18" };
	private GameObject gameMusicGO;
	
	/// <summary>
	/// Static, so the play order and position carry over to later GameController instances. Null
	/// means no order exists yet, and Awake then shuffles once.
	/// </summary>
	private static int[] s_randomInGameMusicIndices = null;
	/// <summary>
	/// Start increments this before the first play. With 17 tracks the first session plays shuffled
	/// position 1; after position 16 the order is reshuffled and play restarts at 0.
	/// </summary>
	private static int s_inGameMusicIndex = 0;
	
	public AudioSource GameMusicAudio {
	    get {
	        // Looks the component up on every access. gameMusicGO is only created on the instance
	        // that became INSTANCE, and end_game destroys it.
	        return gameMusicGO.GetComponent<AudioSource>();
		}
	}
	
	public SkatingEngine engine;
    public SkatingMMPlayer remotePlayer;
    public MultiplayerController mmController;
		
	public int mmCharacterId = 0;
    public int mmCharacterOutfit = 0;
	public int mmBoardIndex = 0;
	public int mmTruckIndex = 0;
	public int mmWheelIndex = 0;
	public int mmShoeIndex = 0;
	
	private bool musicPausedByiPod;
	/// <summary>
	/// The first of the two disconnect handlers sets this flag. It then suppresses the other
	/// handler, stops music chaining, and allows the time freeze in OnApplicationFocus.
	/// </summary>
	private bool m_alreadyDisconnected = false;
	
	void Awake() {
		// Called before any CONST mode value is read below; its return value is not used.
		bool dummy = CONST.InitGlobal();
		
		gameObject.name = this.GetType().ToString();
		if (INSTANCE == null) {
			INSTANCE = this;
			
			gameMusicGO = new GameObject("InGameMusic");
			gameMusicGO.AddComponent<AudioSource>();
			
			if (s_randomInGameMusicIndices == null)
			    RandomizeIngameMusicOrder();
		} else {
			// Destroy takes effect at the end of the frame, so the remaining steps of Awake still
			// run on this object.
			Destroy(gameObject);
		}
		
		if (CONST.GAME_MODE != GameMode.Tutorial) {
			UISoundController.GetInstance().StopUIMusic(true);	
		}
		
		profile = SkateboardPlayerProfileManager.Instance.GetCurrentProfile();
		// Multiplayer keeps its own level index in the profile. levelIndex is used later only to
		// choose the character lightmap path.
		if(CONST.GAME_MODE == GameMode.MultiPlayer)
			levelIndex = profile.CurrentMultiplayerLevelIndex;
		else
			levelIndex = profile.CurrentLevelIndex;
		// A client takes the match length from the opponent's data; a host keeps its current
		// CONST.MM_GAME_TIME.
		if(CONST.GAME_MODE ==GameMode.MultiPlayer && CONST.SESSION_MODE == eNetworkMode.Client)
		{
			CONST.MM_GAME_TIME = OnlineConnectionManager.multiplayerOpponent.GameTime;
		}
		
		// Log Events
		Utils.LogEventWithParameter("CharacterSelect","CharacterName",SkateboardGameDatabase.Instance.CharacterDefinitions[SkateboardPlayerProfileManager.Instance.GetCurrentProfile().CurrentCharacterIndex].Name);
		// Each log indexes a database list with the profile's current index; an index outside the
		// list throws here, before Awake finishes.
		Utils.LogEventWithParameter("ShoeSelect", "ShoeName",SkateboardGameDatabase.Instance.ShoeDefinitions[SkateboardPlayerProfileManager.Instance.GetCurrentProfile().GetShoeByCharacter(SkateboardPlayerProfileManager.Instance.GetCurrentProfile().CurrentCharacterIndex)].Name);
		Utils.LogEventWithParameter("OutfitSelect","OutfitName",SkateboardGameDatabase.Instance.CharacterDefinitions[SkateboardPlayerProfileManager.Instance.GetCurrentProfile().CurrentCharacterIndex].OutfitDefinitions[SkateboardPlayerProfileManager.Instance.GetCurrentProfile().GetOutFitByCharacter(SkateboardPlayerProfileManager.Instance.GetCurrentProfile().CurrentCharacterIndex)].Name);
		// Uses the same per-mode level index that was chosen for levelIndex above.
		if(CONST.GAME_MODE == GameMode.MultiPlayer)		
			Utils.LogEventWithParameter("LocationSelect","LocationName",SkateboardGameDatabase.Instance.LevelDefinitions[SkateboardPlayerProfileManager.Instance.GetCurrentProfile().CurrentMultiplayerLevelIndex].Name);
		else
			Utils.LogEventWithParameter("LocationSelect","LocationName",SkateboardGameDatabase.Instance.LevelDefinitions[SkateboardPlayerProfileManager.Instance.GetCurrentProfile().CurrentLevelIndex].Name);			
		Utils.LogEventWithParameter("TrucksSelect", "TruckName",SkateboardGameDatabase.Instance.TruckDefinitions[SkateboardPlayerProfileManager.Instance.GetCurrentProfile().CurrentTruckIndex].Name);
		Utils.LogEventWithParameter("WheelSelect","WheelName",SkateboardGameDatabase.Instance.WheelDefinitions[SkateboardPlayerProfileManager.Instance.GetCurrentProfile().CurrentWheelIndex].Name);
		Utils.LogEventWithParameter("BoardSelect", "BoardName",SkateboardGameDatabase.Instance.BoardDefinitions[SkateboardPlayerProfileManager.Instance.GetCurrentProfile().CurrentBoardIndex].Name);
		
		Debug.Log("GameController -> Awake -> levelIndex: "+levelIndex);
		
	}
	
	private void Start() {
		
		// Captured here, before any AdjustTimeScale call, so the base is the unscaled step.
		gameFixedDelta = Time.fixedDeltaTime;
		
		// The scene must contain an object with this exact name. Every ShaderLightMapProjection
		// added below finds it through listenForGameObjectNamed.
		GameObject charLMCGO = GameObject.Find("Char_Lmap_controller");
		ShaderLightMapData charLMData = charLMCGO.AddComponent<ShaderLightMapData>();
		charLMData.locatorStartName = "Loc_LMw_Start";
		charLMData.locatorEndName = "Loc_LMw_End";
		charLMData.texturePath = CONST.GetCharLMPath( levelIndex );
		
		Debug.Log("GameController -> : "+charLMData.texturePath);
		
		// A CharacterLighting value of 0 becomes false and any other value becomes true. The same
		// value 0 later decides whether projection components are added. The tutorial ignores the
		// profile and uses the fixed PLAYER_CONST loadout.
		GameObject playerGO = (CONST.GAME_MODE == GameMode.Tutorial) ?
			profile.GetTutorialCharacter( (((int)SkateboardQualitySettings.Instance.GetCurrentQuality().CharacterLighting.GetValue(CONST.GAME_MODE) == 0)? false : true),
				PLAYER_CONST.TUTORIAL_CHARACTER_INDEX,
				PLAYER_CONST.TUTORIAL_OUTFIT_INDEX,
				PLAYER_CONST.TUTORIAL_BOARD_INDEX,
				PLAYER_CONST.TUTORIAL_TRUCK_INDEX,
				PLAYER_CONST.TUTORIAL_WHEEL_INDEX,
				PLAYER_CONST.TUTORIAL_SHOE_INDEX) :
    			profile.GetProfileCharacter( (((int)SkateboardQualitySettings.Instance.GetCurrentQuality().CharacterLighting.GetValue(CONST.GAME_MODE) == 0)? false : true) );
		
		GameObject audioComponent = playerGO.FindChildByName("AudioComponent",false);
		audioComponent.AddComponent<SkatingSoundHandler>();

		playerGO.FindChildByName("skater_mesh",false).GetComponent<SkinnedMeshRenderer>().quality = SkateboardQualitySettings.Instance.GetCurrentQuality().PlayerSkinQuality.GetValue(CONST.GAME_MODE);
		
		playerGO.AddComponent<SkatingRailHandler>();
		// Other code reads this engine reference: StartGame, pause and resume, the disconnect
		// handlers, and GameIntroHandler's m_hasInitialized check.
		engine = playerGO.AddComponent<SkatingEngine>();
		
		if(CONST.GAME_MODE == GameMode.Tutorial)
		{
			SkateboardTutorialController mSkatingTutorialController = playerGO.AddComponent<SkateboardTutorialController>();
			mSkatingTutorialController.skateEngine = engine;
			// In the tutorial, engine commands are routed to the tutorial controller so it can
			// follow the player's actions.
			engine.BroadcastCommand = mSkatingTutorialController.ReceiveEngineCommand;
		}
		
		// This block reads profile.CurrentLevelIndex directly, which in regular mode is the same
		// value as levelIndex.
		if( CONST.GAME_MODE == GameMode.Regular)
		{				
    		// PICKUPS INSTANTIATE
			for(int i = 0; i < SkateboardGameDatabase.Instance.LevelDefinitions[profile.CurrentLevelIndex].PickupDefinitions.Count; ++i)
			{
				// Each spawned pickup receives the level index and its own position i, so it can
				// record its progress back into the profile.
				if(!profile.GetPickupProgress( profile.CurrentLevelIndex,  i).isPickedUp)
				{
                	GameObject go = (GameObject) Instantiate(SkateboardGameDatabase.Instance.LevelDefinitions[profile.CurrentLevelIndex].PickupDefinitions[i].Prefab);
					SkateboardPickupItem pickUp = go.GetComponent<SkateboardPickupItem>();
					pickUp.Initialize(engine,profile,profile.CurrentLevelIndex,i);
				}
			}
					
		    // OBJECTIVE INSTANTIATE
			for(int i = 0; i < SkateboardGameDatabase.Instance.LevelDefinitions[profile.CurrentLevelIndex].ObjectiveDefinitions.Count; ++i)
			{
				// Objectives are skipped once unlocked. As with pickups, each one gets its index
				// so it can update the profile.
				if(!profile.GetObjectiveProgress( profile.CurrentLevelIndex,  i).isUnlocked)
				{
                	GameObject go = (GameObject) Instantiate(SkateboardGameDatabase.Instance.LevelDefinitions[profile.CurrentLevelIndex].ObjectiveDefinitions[i].Prefab);
					SkateboardObjective objective = go.GetComponent<SkateboardObjective>();
					objective.Initialize(engine,profile,profile.CurrentLevelIndex,i);
				}
			}
		}
		ShaderLightMapProjection cLMP		= null;
		
		// Adds projections only at lighting value 0. The shoes mesh is optional; the skater,
		// board, trucks and wheels meshes are expected to exist.
		if((int)SkateboardQualitySettings.Instance.GetCurrentQuality().CharacterLighting.GetValue(CONST.GAME_MODE) == 0)
		{
			// skater_mesh
			cLMP = playerGO.FindChildByName("skater_mesh",false).AddComponent<ShaderLightMapProjection>();
			cLMP.listenForGameObjectNamed = "Char_Lmap_controller";
			cLMP.lightmapProjectionSize = CONST.CHAR_LM_PROJ;
			cLMP.updateFrameRate = CONST.CHAR_LM_UPDATE;
			// board_mesh
			cLMP = playerGO.FindChildByName("board_mesh",false).AddComponent<ShaderLightMapProjection>();
			cLMP.listenForGameObjectNamed = "Char_Lmap_controller";
			cLMP.lightmapProjectionSize = CONST.CHAR_LM_PROJ;
			cLMP.updateFrameRate = CONST.CHAR_LM_UPDATE;
			// shoes_mesh
			if(playerGO.FindChildByName("shoes_mesh",false) != null)
			{
				cLMP = playerGO.FindChildByName("shoes_mesh",false).AddComponent<ShaderLightMapProjection>();
				cLMP.listenForGameObjectNamed = "Char_Lmap_controller";
				cLMP.lightmapProjectionSize = CONST.CHAR_LM_PROJ;
				cLMP.updateFrameRate = CONST.CHAR_LM_UPDATE;
			}
			// trucks_mesh
			cLMP = playerGO.FindChildByName("trucks_mesh",false).AddComponent<ShaderLightMapProjection>();
			cLMP.listenForGameObjectNamed = "Char_Lmap_controller";
			cLMP.lightmapProjectionSize = CONST.CHAR_LM_PROJ;
			cLMP.updateFrameRate = CONST.CHAR_LM_UPDATE;
			// wheels_mesh
			cLMP = playerGO.FindChildByName("wheels_mesh",false).AddComponent<ShaderLightMapProjection>();
			cLMP.listenForGameObjectNamed = "Char_Lmap_controller";
			cLMP.lightmapProjectionSize = CONST.CHAR_LM_PROJ;
			cLMP.updateFrameRate = CONST.CHAR_LM_UPDATE;
		}
		
        if ( CONST.GAME_MODE == GameMode.MultiPlayer)
		{
			// Copies the opponent's loadout into the public mm fields. The model is then built
			// from these fields with a Regular stance.
			mmCharacterId	= OnlineConnectionManager.multiplayerOpponent.CharacterId;
			mmCharacterOutfit = OnlineConnectionManager.multiplayerOpponent.CharacterOutfit;
			mmBoardIndex	= OnlineConnectionManager.multiplayerOpponent.BoardIndex;
			mmTruckIndex	= OnlineConnectionManager.multiplayerOpponent.TruckIndex;
			mmWheelIndex	= OnlineConnectionManager.multiplayerOpponent.WheelIndex;
			mmShoeIndex		= OnlineConnectionManager.multiplayerOpponent.ShoeIndex;
		
			playerGO = PLAYER_CONST.CreateCharacterModel(mmCharacterId, mmCharacterOutfit, mmBoardIndex, mmTruckIndex, mmWheelIndex, mmShoeIndex, StanceType.Regular, CONST.GetCharLMPath(levelIndex), ((int)SkateboardQualitySettings.Instance.GetCurrentQuality().CharacterLighting.GetValue(CONST.GAME_MODE) == 0)? false : true );
			GameObject multiplayer_audioComponent = playerGO.FindChildByName("AudioComponent",false);
			multiplayer_audioComponent.AddComponent<SkatingMMSoundHandler>();
			playerGO.FindChildByName("skater_mesh",false).GetComponent<SkinnedMeshRenderer>().quality = SkateboardQualitySettings.Instance.GetCurrentQuality().PlayerSkinQuality.GetValue(CONST.GAME_MODE);
			// The opponent gets SkatingMMPlayer and SkatingMMSoundHandler instead of the local
			// engine and sound handler.
			remotePlayer = playerGO.AddComponent<SkatingMMPlayer>();
			
			// The controller lives on its own new object and is linked to the opponent through
			// remotePlayer.
			GameObject mmControllerGo = new GameObject("MultiplayerController");
			mmController = mmControllerGo.AddComponent<MultiplayerController>();
			mmController.remotePlayer = remotePlayer;
			
			if((int)SkateboardQualitySettings.Instance.GetCurrentQuality().CharacterLighting.GetValue(CONST.GAME_MODE) == 0)
			{
				cLMP = playerGO.FindChildByName("skater_mesh",false).AddComponent<ShaderLightMapProjection>();
				cLMP.listenForGameObjectNamed = "Char_Lmap_controller";
				cLMP.lightmapProjectionSize = CONST.CHAR_LM_PROJ;
				cLMP.updateFrameRate = CONST.CHAR_LM_UPDATE;
				cLMP = playerGO.FindChildByName("board_mesh",false).AddComponent<ShaderLightMapProjection>();
				cLMP.listenForGameObjectNamed = "Char_Lmap_controller";
				cLMP.lightmapProjectionSize = CONST.CHAR_LM_PROJ;
				cLMP.updateFrameRate = CONST.CHAR_LM_UPDATE;
				if(playerGO.FindChildByName("shoes_mesh",false) != null)
				{
					cLMP = playerGO.FindChildByName("shoes_mesh",false).AddComponent<ShaderLightMapProjection>();
					cLMP.listenForGameObjectNamed = "Char_Lmap_controller";
					cLMP.lightmapProjectionSize = CONST.CHAR_LM_PROJ;
					cLMP.updateFrameRate = CONST.CHAR_LM_UPDATE;
				}
				cLMP = playerGO.FindChildByName("trucks_mesh",false).AddComponent<ShaderLightMapProjection>();
				cLMP.listenForGameObjectNamed = "Char_Lmap_controller";
				cLMP.lightmapProjectionSize = CONST.CHAR_LM_PROJ;
				cLMP.updateFrameRate = CONST.CHAR_LM_UPDATE;
				cLMP = playerGO.FindChildByName("wheels_mesh",false).AddComponent<ShaderLightMapProjection>();
				cLMP.listenForGameObjectNamed = "Char_Lmap_controller";
				cLMP.lightmapProjectionSize = CONST.CHAR_LM_PROJ;
				cLMP.updateFrameRate = CONST.CHAR_LM_UPDATE;
			}
        }
		
        // Music starts only when the music level is nonzero, the own-music flag is 0 and the mode
        // is not tutorial. The index is advanced before play, which gives the first-session trace
        // on s_inGameMusicIndex.
        if ((int)SkateboardPlayerProfileManager.Instance.GetCurrentProfile().MusicLevel != 0 && (int)SkateboardPlayerProfileManager.Instance.GetCurrentProfile().IsUsingOwnMusic == 0 &&
            CONST.GAME_MODE != GameMode.Tutorial)
        {
            IncrementInGameMusicIndex();
            PlayMusic(false);
           
            // The opening track is announced in the cinematic bar; later tracks use the HUD bar
            // through PlayMusic(true).
            SkatingGUIHandler.INSTANCE.ShowCinematicMusicBar(Language.Get("music_" + m_musicTracks[s_randomInGameMusicIndices[s_inGameMusicIndex]] + "_song"));
		}
		
		// Stays STARTING until StartGame is called and its delayed ChangeGameState runs.
		CONST.GAME_STATE = GameState.STARTING;
	}
	
	void Update() {
	    // Once the local side has skipped the intro, it waits until the opponent's state is
	    // introskip or playing, then moves to playing. Outside multiplayer IsWaitingForOpponent is
	    // false, so this switch happens on the next frame.
	    if (MultiplayerController.LocalState == MultiplayerController.eMultiplayerState.introskip &&
            !IsWaitingForOpponent()) {
	        MultiplayerController.LocalState = MultiplayerController.eMultiplayerState.playing;
	    }
	}
	
	/// <summary>
	/// Fills 0..n-1 and then swaps each slot with a random slot. Range with int bounds excludes the
	/// maximum, so the slot is always in the array. The last entry of the previous order is the
	/// track that just played, because play runs up to position Length-1 before reshuffling.
	/// </summary>
	private void RandomizeIngameMusicOrder() {
	    int lastInGameMusic = -1;
        if (s_randomInGameMusicIndices != null)
	        lastInGameMusic = s_randomInGameMusicIndices[s_randomInGameMusicIndices.Length - 1];
        
        s_randomInGameMusicIndices = new int[m_musicTracks.Length];
        for (int i = 0; i < s_randomInGameMusicIndices.Length; ++i)
            s_randomInGameMusicIndices[i] = i;
        
        for (int i = 0; i < s_randomInGameMusicIndices.Length; ++i) {
            int temp = s_randomInGameMusicIndices[i];
            int randomIndex = UnityEngine.Random.Range(0, s_randomInGameMusicIndices.Length);
            s_randomInGameMusicIndices[i] = s_randomInGameMusicIndices[randomIndex];
            s_randomInGameMusicIndices[randomIndex] = temp;
        }
	    
        // We don't want the same music to repeat, just after we reset the list
        if (lastInGameMusic != -1 && s_randomInGameMusicIndices[0] == lastInGameMusic) {
            // Example: the previous order ended with 5 and the new order starts with 5, so 5 is
            // swapped with the new last entry and plays at the end instead.
            s_randomInGameMusicIndices[0] = s_randomInGameMusicIndices[s_randomInGameMusicIndices.Length - 1];
            s_randomInGameMusicIndices[s_randomInGameMusicIndices.Length - 1] = lastInGameMusic;    
        }
	}
	
	private void IncrementInGameMusicIndex() {
        // Pre-increment: with 17 tracks, moving from 16 to 17 triggers a reshuffle and resets the
        // position to 0.
        if (++s_inGameMusicIndex >= m_musicTracks.Length) {
            RandomizeIngameMusicOrder();
            s_inGameMusicIndex = 0;
        }
	}
	
	private float m_lastPlayMusicTime = -1f;
	
	/// <summary>
	/// showUI asks for a HUD music bar, but it is forced off when no game track is started.
	/// MusicLevel is not checked here, so callers check it first.
	/// </summary>
	private void PlayMusic(bool showUI)
	{
        UISoundController.GetInstance().AdjustUIMusicVolume(false);
        
        // To prevent loops if no or bad file paths
		m_lastPlayMusicTime = Time.unscaledTime;
		
		// With own music on or in the tutorial, no track starts and no bar is shown. The timestamp
		// above is still updated.
		if (SkateboardPlayerProfileManager.Instance.GetCurrentProfile().IsUsingOwnMusic == ToggleValue.ON ||
		    CONST.GAME_MODE == GameMode.Tutorial) {
            showUI = false;
		}
		else
        {
	       // The finish callback is what advances to the next track.
	       UISoundController.GetInstance().PlayGameMusic(m_musicTracks[s_randomInGameMusicIndices[s_inGameMusicIndex]], audioPlayerDidFinishPlayingEvent, false);
		}
	    
        if (showUI) {
            SkatingGUIHandler.INSTANCE.ShowHUDMusicBar(Language.Get("music_" + m_musicTracks[s_randomInGameMusicIndices[s_inGameMusicIndex]] + "_song"));   
        }
    }

    /// <summary>
    /// Order matters: the engine starts first, then the GUI, then all level effects. In lite builds
    /// that can show ads, the banner is closed here.
    /// </summary>
    public void StartGame() {
        engine.StartGame();
        SkatingGUIHandler.INSTANCE.StartGame();
	
        SkateLevelInfo.Instance.ApplyEffects(SkateLevelInfo.EffectInfo.eEffectBit.ALL);

        if (CONST.GAME_MODE != GameMode.Tutorial &&
            AreAdsAvailable()) {
            RRPlugin.RRPlugins.GetInstance().MediationController.CloseBannerAd();
        }

        CONST.GAME_STATE = GameState.STARTING;
        // Invoke finds the method by its string name, so renaming ChangeGameState would stop the
        // switch to PLAYING without an error.
        Invoke("ChangeGameState", 0.5f);
    }

    /// <summary>
    /// True only for lite builds whose plugin and mediation controller exist and are implemented,
    /// and only when the device is not Amazon TV or Google TV.
    /// </summary>
    bool AreAdsAvailable() {
        return (CONST.APP_VERSION_TYPE == AppType.lite &&
                RRPlugin.RRPlugins.GetInstance() != null &&
                RRPlugin.RRPlugins.GetInstance().MediationController != null &&
                RRPlugin.RRPlugins.GetInstance().MediationController.IsImplemented() &&
                false == (RRPlugin.RREtcetera.IsAmazonTV() || RRPlugin.RREtcetera.IsGoogleTV()) );
    }
    
    /// <summary>
    /// True only in multiplayer when the local side is at introskip and the opponent has reached
    /// neither introskip nor playing.
    /// </summary>
    public bool IsWaitingForOpponent() {
        return (CONST.GAME_MODE == GameMode.MultiPlayer && MultiplayerController.LocalState == MultiplayerController.eMultiplayerState.introskip && MultiplayerController.MultiplayerState != MultiplayerController.eMultiplayerState.introskip && MultiplayerController.MultiplayerState != MultiplayerController.eMultiplayerState.playing);
    }
	
	private void ChangeGameState() {
		CONST.GAME_STATE = GameState.PLAYING;
	}
	
	public void PauseGame()
	{
		UISoundController.GetInstance().PauseUIMusic(false);
		CONST.GAME_STATE = GameState.PAUSED;
		engine.pause_game();
	}
	public void ResumeGame()
	{
		// Restarts the current shuffled track under the same conditions used in Start; the
		// position does not advance.
		if ((int)SkateboardPlayerProfileManager.Instance.GetCurrentProfile().MusicLevel != 0 && (int)SkateboardPlayerProfileManager.Instance.GetCurrentProfile().IsUsingOwnMusic == 0 &&
		    CONST.GAME_MODE != GameMode.Tutorial)
        {
			UISoundController.GetInstance().PlayGameMusic(m_musicTracks[s_randomInGameMusicIndices[s_inGameMusicIndex]], audioPlayerDidFinishPlayingEvent, false);
		}
		
		CONST.GAME_STATE = GameState.PLAYING;
		engine.pause_game();
	}
	// adjust slowMo here
	
	public void AdjustTimeScale(float timeScale) {
		Time.timeScale = timeScale;
		Time.fixedDeltaTime = gameFixedDelta*timeScale;
	}
	
    /// <summary>
    /// The events are static, so every subscription here is paired with a removal in OnDisable;
    /// otherwise a disabled controller would still receive callbacks.
    /// </summary>
    public void OnEnable() {
    	MultiplayerController.OnConnectionLost += OnConnectionLost;
		MultiplayerController.OnOpponentDisconnect += OnOpponentDisconnect;
 	}
    
    public void OnDisable() {
    	MultiplayerController.OnConnectionLost -= OnConnectionLost;
		MultiplayerController.OnOpponentDisconnect -= OnOpponentDisconnect;
    }
    
	public void onPeerDisconnect(string peerId) {
	}
	
	/// <summary>
	/// Only the first of the connection-lost and opponent-disconnect events reaches the engine.
	/// </summary>
	void OnConnectionLost()
	{
	    if (!m_alreadyDisconnected) {
            m_alreadyDisconnected = true;
	        engine.OnConnectionLost();
	    }
	}
	
    void OnOpponentDisconnect()
    {
        if (!m_alreadyDisconnected) {
            m_alreadyDisconnected = true;
            engine.OnOpponentDisconnect();
        }
    }
    
	/// <summary>
	/// Set by end_game so a late finish callback does not start a track after the music object is
	/// destroyed.
	/// </summary>
	private bool m_didEndGame = false;

	public void end_game() {
        UISoundController.GetInstance().StopUIMusic(true);
	    Destroy(gameMusicGO);
	   	m_didEndGame = true;
	}
	
    /// <summary>
    /// Ignored after the game ends or after a disconnect. If the callback fires in the same
    /// unscaled instant as the last PlayMusic, the track is taken to have failed at once: an error
    /// is logged and nothing new starts, so there is no endless retry. Otherwise the music settings
    /// are rechecked and play advances to the next track.
    /// </summary>
    private void audioPlayerDidFinishPlayingEvent() {
		if (!m_didEndGame && !m_alreadyDisconnected) {
            Debug.Log("audioPlayerDidFinishPlayingEvent");
            
            // Check if there is any music path (therefore player finished) or if we need to keep playing forever   
            if (m_lastPlayMusicTime != Time.unscaledTime) {
                if ((int)SkateboardPlayerProfileManager.Instance.GetCurrentProfile().MusicLevel != 0 &&
                    (int)SkateboardPlayerProfileManager.Instance.GetCurrentProfile().IsUsingOwnMusic == 0)
                {
                    IncrementInGameMusicIndex();
                    PlayMusic(true);
                }
            } else 
                Debug.LogError("The last PlayMusic was exactly at this time! Bad music path?");
	    }
	}
	
	/// <summary>
	/// Only after a multiplayer disconnect, losing focus freezes time, fixed step included, through
	/// AdjustTimeScale(0).
	/// </summary>
	void OnApplicationFocus(bool aFocused) {
		if(!aFocused && CONST.GAME_MODE == GameMode.MultiPlayer && m_alreadyDisconnected )
		{
			AdjustTimeScale(0f);
		}
	}
}
