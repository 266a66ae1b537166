/*
 * Runs the camera intro that plays before a session and then hands control to
 * GameController.StartGame. Outside the tutorial it takes the "intro_" children of "environment"
 * as camera points. It holds the main camera at each point for CONST.INTRO_CAM_TIME while turning
 * it, then moves to the next point. A touch skip and the end of the last camera both go through
 * StartGame, which fades first when a fade is available. LaunchGame is retried every LateUpdate
 * through m_hasPendingSkip until the GameController engine has initialized. The tutorial skips the
 * camera tour and launches as soon as the engine is ready.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameIntroHandler : MonoBehaviour {

	public static GameIntroHandler INSTANCE = null;
	private List<GameObject> introGOList = new List<GameObject>();
	
	private bool doSpin = false;
	private float timeLeft = 0;
	private int camIndex = 0;
	private TouchToSkip tSkip;
	
	private Vector3 initRot = Vector3.zero;
	
	private float oldFOV = 0;
	private int oldCullingMask = 0;
			
	private bool m_hasPendingSkip = false;
    private bool hasSkipped = false;
    private bool launched = false;

	void FindCameras()
	{
		GameObject environment = GameObject.Find( "environment" );
		for( int i = 0; i < environment.transform.childCount; ++i )
		{
			Transform fxChild = environment.transform.GetChild( i );
			if(fxChild.name.StartsWith("intro_"))
			{
				introGOList.Add(fxChild.gameObject);
			}
		}
	}
	
	void Awake()
	{
		INSTANCE = this;
		gameObject.name = this.GetType().ToString();
		
		// A touch sends the "StartGame" message to this object, which uses the same path as the
		// end of the last intro camera.
		tSkip = (TouchToSkip)gameObject.AddComponent(typeof(TouchToSkip));
		tSkip.targetListener = gameObject;
		tSkip.targetMessage = "StartGame";
		
		if( CONST.GAME_MODE != GameMode.Tutorial )
		{
			if(CONST.GAME_MODE == GameMode.MultiPlayer)
			    MultiplayerController.LocalState = MultiplayerController.eMultiplayerState.intro;
			
			FindCameras();
			doSpin = true;
		}
		timeLeft = CONST.INTRO_CAM_TIME;
		
		oldFOV = Camera.main.fieldOfView;
		Camera.main.fieldOfView = CONST.INTRO_CAM_FOV;
		
		// The saved field of view and culling mask are restored in LaunchGame.
		oldCullingMask = Camera.main.cullingMask;
		Camera.main.cullingMask = 25165828;
		
		if( CONST.GAME_MODE != GameMode.Tutorial )
		{
			// Needs at least one "intro_" child; with an empty list this index throws.
			initRot = introGOList[camIndex].transform.rotation.eulerAngles;
			// Called directly so the camera is placed at the first point before the first frame
			// renders.
			LateUpdate();
		}
		
		if( CONST.GAME_MODE == GameMode.Tutorial )
			m_hasPendingSkip  = true;
		
	}
	
	void LateUpdate()
	{
		if( CONST.GAME_MODE != GameMode.Tutorial )
		{
			if(doSpin)
			{
				timeLeft -= Time.deltaTime;
				if(timeLeft > 0)
				{
					Camera.main.transform.position = introGOList[camIndex].transform.position;
					Camera.main.transform.eulerAngles = initRot;
					// The turn angle is timeLeft * 0.1, so it shrinks as time runs out. For
					// example, 3 seconds left gives 0.3, and near 0 the camera settles on initRot.
					Camera.main.transform.RotateAround( -Vector3.up, timeLeft * 0.1f);
				}
				else
				{
		            SetNextCamera();
				}
				
				if( m_hasPendingSkip  )
					LaunchGame();
			}
		} else {
			if(m_hasPendingSkip  )
				LaunchGame();
		}
	}
	
	void SetNextCamera()
	{
        // Running past the last camera starts the game.
        if (++camIndex >= introGOList.Count) {
            StartGame();
        }
        else
        {
            timeLeft = CONST.INTRO_CAM_TIME;
            initRot = introGOList[camIndex].transform.rotation.eulerAngles;
            LateUpdate();
		}
	}
	
	public void StartGame()
	{
		if(!hasSkipped)
		{
			// Makes the touch skip and the camera run-out trigger the start only once.
			hasSkipped = true;

            if (SkatingGUIHandler.INSTANCE.cinematicFadeInOut != null) {
                // With a fade, OnFadeComplete sets introskip and launches once the fade finishes.
                SkatingGUIHandler.INSTANCE.cinematicFadeInOut.onComplete += OnFadeComplete;
                SkatingGUIHandler.INSTANCE.cinematicFadeInOut.SetFadeIn(0.75f); // note: launch Game from onFade to black
            }
            else
            {
                if(CONST.GAME_MODE == GameMode.MultiPlayer)
			        MultiplayerController.LocalState = MultiplayerController.eMultiplayerState.introskip;
                LaunchGame();
			}
		}
	}

    void LaunchGame()
    {
        // If the engine is not ready yet, the launch is marked pending and LateUpdate retries it
        // on each frame; launched keeps it to a single start.
        if (GameController.INSTANCE != null && GameController.INSTANCE.engine.m_hasInitialized && !launched)
        {

           launched = true;
            
			m_hasPendingSkip = false;
			
            Camera.main.fieldOfView = oldFOV;
            Camera.main.cullingMask = oldCullingMask;
			
			doSpin = false;

			Destroy(tSkip);
			
			GameController.INSTANCE.StartGame();
		} else {
			m_hasPendingSkip = true;
		}
    }

    void OnFadeComplete(eFadeState aFadeState) {	
		if(CONST.GAME_MODE == GameMode.MultiPlayer)
			MultiplayerController.LocalState = MultiplayerController.eMultiplayerState.introskip;
		
        LaunchGame();
    }
}
