/*
 * Runs a seven-task skateboarding tutorial. Awake builds the tasks in a fixed order and queues
 * them, and StartTutorial dequeues the first one. The public handlers below are reached from the
 * task flow, popups and fades, and most of them move the current task on by calling
 * EndCurrentTaskStep. While a task is PERFORMING, ReceiveEngineCommand turns engine command
 * strings into per-task flags, and Update checks those flags against engine state every frame to
 * award EXP and mark success. When a task ends, OnEndTask either restarts it after a retry or
 * starts the next one. An empty queue adds the EXP to the profile, reports analytics and shows a
 * final popup whose close loads the previous scene.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class SkateboardTutorialController : MonoBehaviour 
{
    /// <summary>
    /// Only the first instance to run Awake is stored here; any later instance leaves it unchanged.
    /// </summary>
    public static SkateboardTutorialController Instance = null;

	/// <summary>
	/// Starts true and is set true on success, failure and restart; only OnTaskPopupClose sets it
	/// back to false.
	/// </summary>
	public bool 				 LockInput 				= true;

	/// <summary>
	/// Read for inAir, IsGrind, IsBalance and gTime, and restarted between tasks; it is never
	/// assigned in this class, so it must be set before a task starts performing.
	/// </summary>
	public SkatingEngine 		skateEngine;
	public SkateboardTutorialTask currentTask;
	
	/// <summary>
	/// Consumed by StartNextTask and never refilled, so moving forward visits each task once; a
	/// retry restarts currentTask without touching the queue.
	/// </summary>
	private Queue<SkateboardTutorialTask> tasks 		= new Queue<SkateboardTutorialTask>();
	/// <summary>
	/// Holds the tasks in the order they are queued, task1 through task7.
	/// </summary>
	private List<SkateboardTutorialTask> tutorialTasks  = new List<SkateboardTutorialTask>();

	private SkateboardTutorialTrigger task1Trigger 		= null;
	
	/// <summary>
	/// Grows by 100 the first time the profile completes a task and by 50 on repeats;
	/// TutorialComplete converts the total and adds it to the profile.
	/// </summary>
	private int tutorialEXP 							= 0;

	private SkateboardPlayerProfile currentProfile;

	/// <summary>
	/// Each task N from 2 to 7 uses three flags: ButtonPressed is set by a matching engine command,
	/// Invoked stops EndTaskNStep from being scheduled again while one is pending, and Complete is
	/// set when that one-second timer fires.
	/// </summary>
	private bool task2ButtonPressed 		            = false;
	private bool task2Invoked						    = false;
	private bool task2Complete							= false;

	private bool task3ButtonPressed						= false;
	private bool task3Invoked							= false;
	private bool task3Complete							= false;

	private bool task4ButtonPressed						= false;
	private bool task4Invoked							= false;
	private bool task4Complete							= false;

	private bool task5ButtonPressed						= false;
	private bool task5Invoked							= false;
	private bool task5Complete							= false;

	private bool task6ButtonPressed						= false;
	private bool task6Invoked							= false;
	private bool task6Complete							= false;

	private bool task7ButtonPressed						= false;
	private bool task7Invoked							= false;
	private bool task7Complete							= false;

	/// <summary>
	/// Set by OnTaskRetry and read once by OnEndTask, which clears it and restarts the same task
	/// instead of dequeuing the next.
	/// </summary>
	public  bool restartTask							= false;
	
	/// <summary>
	/// Guards LoadLevelByName so a second call does not start another load; it is never cleared
	/// here.
	/// </summary>
	private bool isLoading 								= false;

	// Awake method
	private void Awake()
	{
		if (SkateboardTutorialController.Instance == null) 
		{
			SkateboardTutorialController.Instance = this;
		}
		
		// Requires the profile manager and an object named TutorialNavGlow to exist when Awake
		// runs; the nav trigger stays hidden until OnBlackScreenFadeOut enables it for task1.
		currentProfile = SkateboardPlayerProfileManager.Instance.GetCurrentProfile();

		task1Trigger = GameObject.Find("TutorialNavGlow").GetComponent<SkateboardTutorialTrigger>();
		task1Trigger.gameObject.SetActive(false);
		
		// taskTime becomes the starting value of skateEngine.gTime whenever the task starts
		// performing, restarts or fades back in; taskSpawn is looked up by object name.
		SkateboardTutorialTask task1 = new SkateboardTutorialTask(this, eTutorialTasks.Task1Nav , false);
		task1.SetBarTaskLocalization("tutorial_task1_bar_desc");
		task1.SetTaskCompleteLocalization("tutorial_task1_tip_completed_desc" , null , "tutorial_task1_tip_completed_desc_keyboard");
		task1.SetTaskDescriptionLocalization("tutorial_task1_tip_desc" , null , "tutorial_task1_tip_desc_keyboard");
		task1.SetTaskTitleLocalization("tutorial_task1_tip_title");
		task1.taskTime 		= 45;
		task1.taskSpawn 	= GameObject.Find("taskPosition01");
		
		SkateboardTutorialTask task2 = new SkateboardTutorialTask(this, eTutorialTasks.Task2Kick , false);
		task2.SetBarTaskLocalization("tutorial_task2_bar_desc");
		task2.SetTaskCompleteLocalization("tutorial_task2_tip_completed_desc");
		task2.SetTaskDescriptionLocalization("tutorial_task2_tip_desc");
		task2.SetTaskTitleLocalization("tutorial_task2_tip_title");
		task2.taskTime 		= 20;
		task2.taskSpawn 	= GameObject.Find("taskPosition02");
		
		SkateboardTutorialTask task3 = new SkateboardTutorialTask(this, eTutorialTasks.Task3GroundGrab , false);
		task3.SetBarTaskLocalization("tutorial_task3_bar_desc");
		task3.SetTaskCompleteLocalization("tutorial_task3_tip_completed_desc" , null , "tutorial_task3_tip_completed_desc_keyboard");
		task3.SetTaskDescriptionLocalization("tutorial_task3_tip_desc");
		task3.SetTaskTitleLocalization("tutorial_task3_tip_title");
		task3.taskTime 		= 20;
		task3.taskSpawn 	= GameObject.Find("taskPosition03");
		
		SkateboardTutorialTask task4 = new SkateboardTutorialTask(this, eTutorialTasks.Task4AirGrab , false);
		task4.SetBarTaskLocalization("tutorial_task4_bar_desc");
		task4.SetTaskCompleteLocalization("tutorial_task4_tip_completed_desc");
		task4.SetTaskDescriptionLocalization("tutorial_task4_tip_desc");
		task4.SetTaskTitleLocalization("tutorial_task4_tip_title");
		task4.taskTime 		= 25;
		task4.taskSpawn 	= GameObject.Find("taskPosition04");
		// hasLargeCompletePopup is passed to the success and fail popups, while hasLargeInfoPopup
		// (task6) is passed to the instruction popups.
		task4.hasLargeCompletePopup = true;
		
		SkateboardTutorialTask task5 = new SkateboardTutorialTask(this, eTutorialTasks.Task5Grind , false);
		task5.SetBarTaskLocalization("tutorial_task5_bar_desc");
		task5.SetTaskCompleteLocalization("tutorial_task5_tip_completed_desc" , null, "tutorial_task5_tip_completed_desc_keyboard");
		task5.SetTaskDescriptionLocalization("tutorial_task5_tip_desc" , "tutorial_task5_tip_desc_controler" , "tutorial_task5_tip_desc_keyboard");
		task5.SetTaskTitleLocalization("tutorial_task5_tip_title");
		task5.taskTime 		= 30;
		task5.taskSpawn 	= GameObject.Find("taskPosition05");
		task5.hasLargeCompletePopup = true;
		
		SkateboardTutorialTask task6 = new SkateboardTutorialTask(this, eTutorialTasks.Task6Handplant , false);
		task6.SetBarTaskLocalization("tutorial_task6_bar_desc");
		task6.SetTaskCompleteLocalization("tutorial_task6_tip_completed_desc");
		task6.SetTaskDescriptionLocalization("tutorial_task6_tip_desc", "tutorial_task6_tip_desc_controler" , "tutorial_task6_tip_desc_keyboard");
		task6.SetTaskTitleLocalization("tutorial_task6_tip_title");
		task6.taskTime 		= 45;
		task6.taskSpawn 	= GameObject.Find("taskPosition06");
		task6.hasLargeInfoPopup = true;
		
		// Only the last task is built with true as its third argument.
		SkateboardTutorialTask task7 = new SkateboardTutorialTask(this, eTutorialTasks.Task7Manual , true);
		task7.SetBarTaskLocalization("tutorial_task7_bar_desc");
		task7.SetTaskCompleteLocalization("tutorial_task7_tip_completed_desc");
		task7.SetTaskDescriptionLocalization("tutorial_task7_tip_desc" , null , "tutorial_task7_tip_desc_keyboard");
		task7.SetTaskTitleLocalization("tutorial_task7_tip_title");
		task7.taskTime 		= 45;
		task7.taskSpawn 	= GameObject.Find("taskPosition07");
		
		tutorialTasks.Add(task1);
		tutorialTasks.Add(task2);
		tutorialTasks.Add(task3);
		tutorialTasks.Add(task4);
		tutorialTasks.Add(task5);
		tutorialTasks.Add(task6);
		tutorialTasks.Add(task7);
		
		// Enqueuing in list order makes Dequeue hand out task1 first and task7 last.
		for(int i = 0 ; i < tutorialTasks.Count ; i++)
		{
			tasks.Enqueue(tutorialTasks[i]);
		}
	}

	private void OnEnable()
	{
		// Subscribed here and removed in OnDisable, so the handler is not added twice when the
		// component is toggled; SkatingGUIHandler.INSTANCE must already exist at enable time.
		SkatingGUIHandler.INSTANCE.tutorialFadeInOut.onComplete += this.OnBlackScreenFadeComplete; 
	}

	private void OnDisable()
	{
		SkatingGUIHandler.INSTANCE.tutorialFadeInOut.onComplete -= this.OnBlackScreenFadeComplete;
	}

	/// <summary>
	/// Receives the engine command.
	/// Used to manage tasks from script SkatingEngine
	/// </summary>
	/// <param name="aEngineCommand">A engine command.</param>
	public void ReceiveEngineCommand(string aEngineCommand)
	{
		// Commands are ignored unless a task is PERFORMING. Task1 has no case because it completes
		// through the trigger in Update.
		if(currentTask != null && currentTask.currentStatus == eTaskStatus.PERFORMING)
		{
			switch(currentTask.ingameTask)
			{	
				case eTutorialTasks.Task2Kick:
					
					// Matching uses Contains, so any command whose text includes these words
					// counts.
					if(aEngineCommand.Contains("trick3") || aEngineCommand.Contains("ollie"))
					{
						task2ButtonPressed = true;
					}

					// A bail clears Pressed and Complete but not Invoked. A pending timer still
					// fires and sets Complete, but success fails because Pressed is false, and the
					// timer's reset of Invoked lets the next press schedule again.
					if(aEngineCommand.Contains("bail"))
					{
						task2ButtonPressed = false;
						task2Complete = false;
					}

					break;

				case eTutorialTasks.Task3GroundGrab:
					
					// Task3 only counts this command while on the ground, and task4 only counts it
					// in the air.
					if(aEngineCommand.Contains("trick1") && !skateEngine.inAir)
					{
						task3ButtonPressed = true;
					}
					
					if(aEngineCommand.Contains("bail"))
					{
						task3ButtonPressed = false;
						task3Complete = false;
					}
					
					break;

				case eTutorialTasks.Task4AirGrab:

					if(aEngineCommand.Contains("trick1") && skateEngine.inAir)
					{
						task4ButtonPressed = true;
					}
					
					if(aEngineCommand.Contains("bail"))
					{
						task4ButtonPressed = false;
						task4Complete = false;
					}
					
					break;

				case eTutorialTasks.Task5Grind:
					
					if(aEngineCommand.Contains("trick2"))
					{
						task5ButtonPressed = true;
					}
					
					if(aEngineCommand.Contains("bail"))
					{
						task5ButtonPressed = false;
						task5Complete = false;
					}
					
					break;
				
				case eTutorialTasks.Task6Handplant:
					
					if(aEngineCommand.Contains("trickBR") || aEngineCommand.Contains("trickBL"))
					{
						task6ButtonPressed = true;
					}
					
					if(aEngineCommand.Contains("bail"))
					{
						task6ButtonPressed = false;
						task6Complete = false;
					}
					
					break;

				case eTutorialTasks.Task7Manual:
					
					// Unlike the other tasks, task7 requires an exact match. A trick1 command
					// cancels progress just as a bail does.
					if(aEngineCommand.Equals("trickBU") || aEngineCommand.Equals("trickBD"))
					{
						task7ButtonPressed = true;
					}

					if(aEngineCommand.Contains("trick1"))
					{
						task7ButtonPressed = false;
						task7Complete = false;
					}

					if(aEngineCommand.Contains("bail"))
					{
						task7ButtonPressed = false;
						task7Complete = false;
					}
					
					break;

			
				default:
				
					break;
			}
		}
	}

	/// <summary>
	/// Ends the task2 step.
	/// </summary>
	private void EndTask2Step()
	{
		task2Complete = true;
		task2Invoked = false;
	}

	/// <summary>
	/// Ends the task3 step.
	/// </summary>
	private void EndTask3Step()
	{
		task3Complete = true;
		task3Invoked = false;
	}

	/// <summary>
	/// Ends the task4 step.
	/// </summary>
	private void EndTask4Step()
	{
		task4Complete = true;
		task4Invoked = false;
	}
	
	/// <summary>
	/// Ends the task5 step.
	/// </summary>
	private void EndTask5Step()
	{
		task5Complete = true;
		task5Invoked = false;
	}
	
	/// <summary>
	/// Ends the task6 step.
	/// </summary>
	private void EndTask6Step()
	{
		task6Complete = true;
		task6Invoked = false;
	}

	/// <summary>
	/// Ends the task7 step.
	/// </summary>
	private void EndTask7Step()
	{
		task7Complete = true;
		task7Invoked = false;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update() 
	{
		// Runs every frame but only acts while the current task is PERFORMING.
		if(currentTask != null && currentTask.currentStatus == eTaskStatus.PERFORMING)
		{
			switch(currentTask.ingameTask)
			{
				// Task: Nav
				case eTutorialTasks.Task1Nav:
					
					// cuando el jugador atraviesa el area -> final success
					if(task1Trigger != null && task1Trigger.isTriggerEntered)
					{
						// The profile flag separates a first completion (100 EXP, flag then set)
						// from a repeat (50 EXP).
						if(currentProfile.TutorialTask1Complete)
						{
							tutorialEXP += 50;
						}
						else
						{
							tutorialEXP += 100;
							currentProfile.TutorialTask1Complete = true;
						}

						// Input is locked and the status set to SUCCESS before the step ends, so
						// later frames and engine commands stop acting on this task.
						LockInput = true;

						currentTask.currentStatus = eTaskStatus.SUCCESS;
						currentTask.EndCurrentTaskStep();
					}
					break;

				// Task: Ollie / Kick	
				case eTutorialTasks.Task2Kick:

				    // Kick, then land after one second
					if(task2ButtonPressed && !task2Invoked)
					{
						task2Invoked = true;
						Invoke("EndTask2Step" , 1f);
					}
					
					// Success needs the timer to have fired, the skater grounded and the press
					// still standing. Otherwise Complete is cleared the same frame. For example, a
					// kick at t=0 sets Complete at t=1; if still airborne, Complete is cleared and
					// a new timer is scheduled, so the check repeats about every second.
					if(task2Complete && !skateEngine.inAir && task2ButtonPressed)
					{
						if(currentProfile.TutorialTask2Complete)
						{
							tutorialEXP += 50;
						}
						else
						{
							tutorialEXP += 100;
							currentProfile.TutorialTask2Complete = true;
						}

						LockInput = true;

						currentTask.currentStatus = eTaskStatus.SUCCESS;
						currentTask.EndCurrentTaskStep();
					}
					else
					{
						task2Complete = false;
					}

				break;
				
				// Task: Flip + Grab on Ground
				case eTutorialTasks.Task3GroundGrab:

				    // Grab on Ground
					if(task3ButtonPressed && !task3Invoked)
					{
						task3Invoked = true;
						Invoke("EndTask3Step" , 1f);
					}
					
					if(task3Complete && !skateEngine.inAir && task3ButtonPressed)
					{
						if(currentProfile.TutorialTask3Complete)
						{
							tutorialEXP += 50;
						}
						else
						{
							tutorialEXP += 100;
							currentProfile.TutorialTask3Complete = true;
						}

						LockInput = true;

						currentTask.currentStatus = eTaskStatus.SUCCESS;
						currentTask.EndCurrentTaskStep();
					}
					else
					{
						task3Complete = false;
					}
				break;

				// Task: Flip + Grab on Air
				case eTutorialTasks.Task4AirGrab:
					
					// Grab on Air
					if(task4ButtonPressed && !task4Invoked)
					{
						task4Invoked = true;
						Invoke("EndTask4Step" , 1f);
					}
					
					if(task4Complete && !skateEngine.inAir && task4ButtonPressed)
					{
						if(currentProfile.TutorialTask4Complete)
						{
							tutorialEXP += 50;
						}
						else
						{
							tutorialEXP += 100;
							currentProfile.TutorialTask4Complete = true;
						}

						LockInput = true;

						currentTask.currentStatus = eTaskStatus.SUCCESS;
						currentTask.EndCurrentTaskStep();
					}
					else
					{
						task4Complete = false;
					}
				break;
							
				// Task: Grind
				case eTutorialTasks.Task5Grind:

					if(task5ButtonPressed && !task5Invoked)
					{
						task5Invoked = true;
						Invoke("EndTask5Step" , 1f);
					}
					
					// The grind task also requires the grind to have ended and time to remain
					// (gTime above 0).
					if(task5Complete && !skateEngine.inAir && !skateEngine.IsGrind && task5ButtonPressed && skateEngine.gTime > 0)
					{
						if(currentProfile.TutorialTask5Complete)
						{
							tutorialEXP += 50;
						}
						else
						{
							tutorialEXP += 100;
							currentProfile.TutorialTask5Complete = true;
						}

						LockInput = true;

						currentTask.currentStatus = eTaskStatus.SUCCESS;
						currentTask.EndCurrentTaskStep();
					}
					else
					{
						task5Complete = false;
					}
				break;
							
				// Task: HandPlant
				case eTutorialTasks.Task6Handplant:

					if(task6ButtonPressed && !task6Invoked)
					{
						task6Invoked = true;
						Invoke("EndTask6Step" , 1f);
					}
					
					// The handplant task also requires the engine to be out of balance (IsBalance
					// false); task7 uses the same test.
					if(task6Complete && !skateEngine.inAir && !skateEngine.IsBalance && task6ButtonPressed)
					{
						if(currentProfile.TutorialTask6Complete)
						{
							tutorialEXP += 50;
						}
						else
						{
							tutorialEXP += 100;
							currentProfile.TutorialTask6Complete = true;
						}

						LockInput = true;

						currentTask.currentStatus = eTaskStatus.SUCCESS;
						currentTask.EndCurrentTaskStep();
					}
					else
					{
						task6Complete = false;
					}
				break;

				// Task: Manual
				case eTutorialTasks.Task7Manual:
					
					if(task7ButtonPressed && !task7Invoked)
					{
						task7Invoked = true;
						Invoke("EndTask7Step" , 1f);
					}
					
					if(task7Complete && !skateEngine.inAir && !skateEngine.IsBalance && task7ButtonPressed)
					{
						if(currentProfile.TutorialTask7Complete)
						{
							tutorialEXP += 50;
						}
						else
						{
							tutorialEXP += 100;
							currentProfile.TutorialTask7Complete = true;
						}

						LockInput = true;

						currentTask.currentStatus = eTaskStatus.SUCCESS;
						currentTask.EndCurrentTaskStep();
					}
					else
					{
						task7Complete = false;
					}
				break;

				default:
				
				break;
			}
		}
	}

	/// <summary>
	/// Starts the tutorial game
	/// </summary>
	public void StartTutorial()
	{
		this.StartNextTask();
	}

	/// <summary>
	/// Starts the next task.
	/// </summary>
	private void StartNextTask()
	{
		// Unsubscribes from the previous task before replacing it, so that task can no longer call
		// OnEndTask.
		if(currentTask != null)
		{
			currentTask.onEndTask -= new System.Action(this.OnEndTask);
		}

        var _tasksCount = tasks.Count;
		// With the queue empty, the tutorial finishes instead of starting a task.
		if(_tasksCount > 0)
		{
			currentTask = (SkateboardTutorialTask) tasks.Dequeue();
			currentTask.onEndTask += new System.Action(this.OnEndTask);
			currentTask.BeginTask();
		}
		else
		{
			this.TutorialComplete();
		}
	}

    /// <summary>
    /// Ons the end task.
    /// </summary>
    private void OnEndTask()
    {
        // Calls the task's own RestartTask, not this class's RestartTask, so the GUI and score
        // resets done there are not run on this path.
        if (restartTask)
        {
            restartTask = false;
            currentTask.RestartTask();
        }
        else
        {
            StartNextTask();
        }
    }

	/// <summary>
	/// Restarts the task.
	/// </summary>
	public void RestartTask()
	{
		// Clears the glow, tutorial bar, stick and score, and resets the timer to the task's
		// taskTime before restarting currentTask.
		if(SkatingGUIHandler.INSTANCE != null)
		{
			SkatingGUIHandler.INSTANCE.SetTutorialTaskGlow(eTutorialTasks.None);
			SkatingGUIHandler.INSTANCE.HideTutorialBar();
		}

		SkatingGUIHandler.INSTANCE.reset_stick();
		SkatingGUIHandler.INSTANCE.reset_values();

		LockInput = true;
		
		if(SkatingScoreHandler.INSTANCE != null)
		{
			SkatingScoreHandler.INSTANCE.TotalScore = 0;
			SkatingScoreHandler.INSTANCE.ResetTrick();
        }

		skateEngine.gTime = currentTask.taskTime;

		SkatingScoreHandler.INSTANCE.TimeText = Utils.getFormattedTime(skateEngine.gTime , false);
		
		currentTask.RestartTask();
	}

	/// <summary>
	/// Tutorials the complete.
	/// </summary>
	private void TutorialComplete()
	{
		// The running total passes through the profile's GetEXPAmount, and the returned value is
		// what the profile, analytics and popup receive.
		tutorialEXP                 = currentProfile.GetEXPAmount(tutorialEXP);

		currentProfile.ProfileEXP   = currentProfile.ProfileEXP + tutorialEXP;
		currentProfile.ProfileTotalEXP = currentProfile.ProfileTotalEXP + tutorialEXP;

		// Analytics NewEvent
		GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "EXP", tutorialEXP, "PROGRESS", "TUTORIAL");
		GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete , "Tutorial" , currentProfile.CurrentCompletedSessions);

		// The popup calls back OnQuitTutorial by name, so renaming that method breaks the return
		// path; the -1 is passed as it stands.
		PopUpController.GetInstance().ShowLargeInfoPopup(string.Format(Language.Get("tutorial_popup_desc_completed") , tutorialEXP.ToString()) , Language.Get("tutorial_popup_title_congrats") , this, "OnQuitTutorial" , -1);
	}

	/// <summary>
	/// Ons the quit tutorial.
	/// </summary>
	void OnQuitTutorial()
	{
		// When no scene was recorded before the tutorial, the previous scene is read from
		// PlayerPrefs, defaulting to CONST.OPTION_MENU.
		if(string.IsNullOrEmpty(TutorialHandler.sceneBeforeTutorial))
		{
			string _prevSceneLoadName         = PlayerPrefs.GetString(CONST.KEY_PREV_SCENE, CONST.OPTION_MENU);
			StartCoroutine(this.LoadLevelByName(_prevSceneLoadName));
		}
		else
		{
			StartCoroutine(this.LoadLevelByName(TutorialHandler.sceneBeforeTutorial));
		}
	}

	/// <summary>
	/// Ons the black screen fade out.
	/// </summary>
	public void OnBlackScreenFadeOut()
	{
		// The nav trigger is shown only for task1. The engine is restarted in game mode and the
		// timer reset before the black screen fades out over one second; that fade's completion
		// reaches OnBlackScreenFadeComplete.
		Resources.UnloadUnusedAssets();

		if(currentTask.ingameTask == eTutorialTasks.Task1Nav)
		{
			task1Trigger.gameObject.SetActive(true);
		}
		else
		{
			task1Trigger.gameObject.SetActive(false);
		}

		skateEngine.gMode 		= SkatingEngine.eGameMode.game;
		CONST.GAME_STATE = GameState.PLAYING;
		skateEngine.restart();
		skateEngine.isExiting = false;

		if(SkatingScoreHandler.INSTANCE != null)
		{
			SkatingScoreHandler.INSTANCE.TotalScore = 0;
			SkatingScoreHandler.INSTANCE.ResetTrick();
			skateEngine.gTime = currentTask.taskTime;
			SkatingScoreHandler.INSTANCE.TimeText = Utils.getFormattedTime(skateEngine.gTime , false);
        }

		if(SkatingGUIHandler.INSTANCE != null)
		{
			SkatingGUIHandler.INSTANCE.ChangeUIMode(eUIMode.normal);
			UIManager.isMultitouchEnabled = true;
			SkatingGUIHandler.INSTANCE.tutorialFadeInOut.SetFadeOut(1f);
		}
	}

	/// <summary>
	/// Ons the black screen fade complete.
	/// </summary>
	/// <param name="aFadeState">A fade state.</param>
	public void OnBlackScreenFadeComplete(eFadeState aFadeState)
	{
		// Every completed fade, in or out, ends the current task step.
		if(currentTask != null)
		{
			currentTask.EndCurrentTaskStep();
		}
	}

	/// <summary>
	/// Ons the task start popup.
	/// </summary>
	public void OnTaskStartPopup()
	{
		// Differs from ShowTaskPopup only in its callback: closing this popup runs OnTaskStart,
		// which also shows the bar and ends a task step.
		PopUpController.GetInstance().ShowTutorialInfoPopup(Language.Get(currentTask.PopupTaskDescriptionLocalizationKey) , Language.Get(currentTask.PopupTaskTitleLocalizationKey), this, "OnTaskStart" , currentTask.hasLargeInfoPopup);
		SkatingGUIHandler.INSTANCE.OnPauseGameTutorial();
	}

	/// <summary>
	/// Shows the task popup.
	/// invoked by the script SkateboardTutorialTrigger
	/// </summary>
	public void ShowTaskPopup()
	{
		// Closing this popup runs OnTaskPopupClose, which only unlocks input and resumes, without
		// ending a task step.
		PopUpController.GetInstance().ShowTutorialInfoPopup(Language.Get(currentTask.PopupTaskDescriptionLocalizationKey) , Language.Get(currentTask.PopupTaskTitleLocalizationKey), this, "OnTaskPopupClose" , currentTask.hasLargeInfoPopup);
		SkatingGUIHandler.INSTANCE.OnPauseGameTutorial();
	}

	/// <summary>
	/// Shows the task popup without pause.
	/// </summary>
	public void ShowTaskPopupWithoutPause()
	{
		// Passes no callback target or method, so nothing is paused here and nothing runs when the
		// popup closes.
		PopUpController.GetInstance().ShowTutorialInfoPopup(Language.Get(currentTask.PopupTaskDescriptionLocalizationKey) , Language.Get(currentTask.PopupTaskTitleLocalizationKey), null , null , currentTask.hasLargeInfoPopup);
	}

	/// <summary>
	/// Ons the task popup close.
	/// </summary>
	void OnTaskPopupClose()
	{
		LockInput = false;
		SkatingGUIHandler.INSTANCE.OnResumeGameTutorial();
	}

	/// <summary>
	/// Ons the task start.
	/// This method happens when the user sees the first popup with the instructions for the task
	/// </summary>
	public void OnTaskStart() 
	{
		// Unlocks input and resumes first, then shows the task bar and ends the step.
		OnTaskPopupClose();

		if(currentTask != null)
		{
			if(SkatingGUIHandler.INSTANCE != null) 
			{
				SkatingGUIHandler.INSTANCE.ShowTutorialBar(Language.Get(currentTask.BarTaskLocalizationKey));
			}

			currentTask.EndCurrentTaskStep();
		}
	}

	/// <summary>
	/// On start performing the current task.
	/// </summary>
	public void OnStartPerformingTask()
	{
		// PERFORMING is set last, after the glow and timer, and only from then on do Update and
		// ReceiveEngineCommand act on the task.
		if(currentTask != null)
		{
			if(SkatingGUIHandler.INSTANCE != null) 
			{
				SkatingGUIHandler.INSTANCE.SetTutorialTaskGlow(currentTask.ingameTask);
			}
			
			skateEngine.gTime = currentTask.taskTime;
            
			SkatingScoreHandler.INSTANCE.TimeText = Utils.getFormattedTime(skateEngine.gTime , false);
			
			currentTask.currentStatus = eTaskStatus.PERFORMING;
		}
	}

	/// <summary>
	/// Ons the task fail.
	/// </summary>
	public void OnTaskFail()
	{
		// FAIL stops Update and command handling. The round-end mode pauses play, and the flags
		// are cleared so a retry starts fresh.
		LockInput = true;	

		if(SkatingGUIHandler.INSTANCE != null)
		{	
			SkatingGUIHandler.INSTANCE.SetTutorialTaskGlow(eTutorialTasks.None);
			SkatingGUIHandler.INSTANCE.HideTutorialBar();	
		}

		if(SkatingScoreHandler.INSTANCE != null)
		{	
			SkatingScoreHandler.INSTANCE.MessageManager.QueueMessage(new SkateboardScoringMessage(Language.Get("tutorial_ingame_msg_taskfailed") , SkateboardScoringMessage.eMessageType.taskfail , 0 , SkateboardScoringMessage.eMessageEffect.pop_and_shake));
		}

		if(currentTask != null)
		{
			currentTask.currentStatus = eTaskStatus.FAIL;
		}
        
		// pauses game
		skateEngine.gMode = SkatingEngine.eGameMode.roundend;

		// Reset Task completion flags
		ResetTaskCompletionFlags();

		// Looked up by method name; after three seconds OnTaskFailComplete ends the step.
		base.Invoke("OnTaskFailComplete" , 3f);
	}

	/// <summary>
	/// On task fail complete.
	/// </summary>
	public void OnTaskFailComplete()
	{
		if(currentTask != null)
		{
			currentTask.EndCurrentTaskStep();
		}
	}

	/// <summary>
	/// On task fail show popup
	/// </summary>
	public void OnTaskFailPopup()
	{
		if(SkatingScoreHandler.INSTANCE != null)
		{	
			SkatingScoreHandler.INSTANCE.MessageManager.ClearAllMessages();
		}

		// Retry and skip map to OnTaskRetry and OnTaskSkip by name; the text reuses the task's
		// completion localization key.
		PopUpController.GetInstance().ShowTutorialFailPopup(Language.Get(currentTask.PopupTaskCompleteLocalizationKey) , Language.Get("popup_failed_title") , this, "OnTaskRetry" , "OnTaskSkip" , currentTask.hasLargeCompletePopup);
		SkatingGUIHandler.INSTANCE.OnPauseGameTutorial();
	}

	/// <summary>
	/// Ons the task retry.
	/// </summary>
	public void OnTaskRetry()
	{
		SkatingGUIHandler.INSTANCE.OnResumeGameTutorial();
		// Set before the step ends so that, if the task raises onEndTask, OnEndTask restarts this
		// task instead of dequeuing the next.
		restartTask = true;

		if(currentTask != null)
		{
			currentTask.EndCurrentTaskStep();
		}
	}

	/// <summary>
	/// Ons the task skip.
	/// </summary>
	public void OnTaskSkip()
	{
		// Leaves restartTask false, so when onEndTask is raised OnEndTask starts the next task.
		SkatingGUIHandler.INSTANCE.OnResumeGameTutorial();

		if(currentTask != null)
		{
			currentTask.EndCurrentTaskStep();
		}
	}

	/// <summary>
	/// Ons the task success.
	/// </summary>
	public void OnTaskSuccess() 
	{
		// Follows the same sequence as OnTaskFail but reports success; the nav trigger is hidden
		// once task1 is done.
		if(currentTask.ingameTask == eTutorialTasks.Task1Nav)
		{
			task1Trigger.gameObject.SetActive(false);
		}

		LockInput = true;	

		if(SkatingGUIHandler.INSTANCE != null)
		{	
			SkatingGUIHandler.INSTANCE.SetTutorialTaskGlow(eTutorialTasks.None);
			SkatingGUIHandler.INSTANCE.HideTutorialBar();	
		}

		if(SkatingScoreHandler.INSTANCE != null) 
		{	
			SkatingScoreHandler.INSTANCE.MessageManager.QueueMessage(new SkateboardScoringMessage(Language.Get("tutorial_ingame_msg_taskcompleted") , SkateboardScoringMessage.eMessageType.tasksuccess , 0 , SkateboardScoringMessage.eMessageEffect.pop_and_shake));
		}

		if(currentTask != null)
		{
			currentTask.currentStatus = eTaskStatus.SUCCESS;
		}

        // pauses game
        skateEngine.gMode = SkatingEngine.eGameMode.roundend;

        // Reset Task completion flags
        ResetTaskCompletionFlags();

		// After three seconds OnTaskSuccessComplete ends the step, giving the success message time
		// to show.
		base.Invoke("OnTaskSuccessComplete" , 3f);
	}

	/// <summary>
	/// Resets the task completion flags.
	/// </summary>
	public void ResetTaskCompletionFlags()
	{
        // Clears all three flags for every task, including Invoked, so the next task or retry
        // starts with no press recorded.
        task2ButtonPressed = false;
        task2Complete = false;
        task2Invoked = false;

        task3ButtonPressed = false;
        task3Complete = false;
        task3Invoked = false;

        task4ButtonPressed = false;
        task4Complete = false;
        task4Invoked = false;

        task5ButtonPressed = false;
        task5Complete = false;
        task5Invoked = false;

        task6ButtonPressed = false;
        task6Complete = false;
        task6Invoked = false;

        task7ButtonPressed = false;
        task7Complete = false;
        task7Invoked = false;
    }

    /// <summary>
    /// Ons the task success complete.
    /// </summary>
    public void OnTaskSuccessComplete()
	{
		if(currentTask != null)
		{
			currentTask.EndCurrentTaskStep();
		}
	}

	/// <summary>
	/// Ons the task success popup.
	/// </summary>
	public void OnTaskSuccessPopup()
	{
		if(SkatingScoreHandler.INSTANCE != null)
		{	
			SkatingScoreHandler.INSTANCE.MessageManager.ClearAllMessages();
		}

		// Both popup buttons run OnTaskContinue, so either choice resumes play and ends the step.
		PopUpController.GetInstance().ShowTutorialSuccessPopup(Language.Get(currentTask.PopupTaskCompleteLocalizationKey) , Language.Get("popup_sucessful_title") , this, "OnTaskContinue" , "OnTaskContinue" , currentTask.hasLargeCompletePopup);
		SkatingGUIHandler.INSTANCE.OnPauseGameTutorial();
	}

	/// <summary>
	/// Ons the task continue.
	/// </summary>
	public void OnTaskContinue()
	{
		SkatingGUIHandler.INSTANCE.OnResumeGameTutorial();
		
		if(currentTask != null)
		{
			currentTask.EndCurrentTaskStep();
		}
	}

	/// <summary>
	/// Ons the black screen fade in.
	/// </summary>
	public void OnBlackScreenFadeIn()
	{
		if(SkatingGUIHandler.INSTANCE != null)
		{
			// Fades the black screen in over one second; its completion also reaches
			// OnBlackScreenFadeComplete and ends a step.
			SkatingGUIHandler.INSTANCE.tutorialFadeInOut.SetFadeIn(1f);
		}
	}

    /// <summary>
    /// Loads the level by name.
    /// </summary>
    /// <param name="levelName">Level name.</param>
    public System.Collections.IEnumerator LoadLevelByName(string levelName)
    {
        // Only the first call does anything; isLoading stays true afterward.
        if (!isLoading)
        {
            isLoading = true;

            if (UIManager.Exists())
                UIManager.instance.LockInput();

            if (UIManager.Exists())
                UIManager.instance.LockInput();

            // The loading screen prefab path is built from the UI base path and the resolution
            // text, and its X scale is set to CONST.DELTA_RATIO.
            var loaderGame = Instantiate(Resources.Load(CONST.UI_PREFAB_BASE_PATH + "LOADING_SCREEN_" + CONST.GetResolutionText())) as GameObject;
            loaderGame.transform.localScale = new Vector3(CONST.DELTA_RATIO, 1f, 1f);

            // When the current scene is level selection, loading waits two extra seconds.
            if (RRPlugin.RRApplication.activeSceneName == CONST.LEVEL_SELECTION)
            {
                yield return new WaitForSeconds(2f);
            }

            // Saves the profile and records the current scene as the previous one, then collects
            // garbage and waits for unused assets to unload.
            currentProfile.Save(System.Guid.NewGuid(), true);
            PlayerPrefs.SetString(CONST.KEY_PREV_SCENE, RRPlugin.RRApplication.activeSceneName);
            System.GC.Collect();
            var _async = Resources.UnloadUnusedAssets();
            yield return _async;
            // The target scene is stored under KEY_CURRENT_SCENE before the dummy scene loads;
            // only that key carries the name onward.
            PlayerPrefs.SetString(CONST.KEY_CURRENT_SCENE, levelName);
            RRPlugin.RRApplication.LoadScene(CONST.DUMMY_SCENE);
        }
    }
}
