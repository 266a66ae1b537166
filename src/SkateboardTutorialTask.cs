/*
 * Runs one tutorial task as a chain of steps, each calling one controller callback and then
 * waiting until something ends it. BeginTask builds three step lists (main, success, fail), copies
 * them into queues and starts the first main step. Every ended step triggers StartNextTaskStep,
 * which picks the queue that matches currentStatus. SucceedTask and FailTask set that status and
 * end the running step, so the rest of the main queue is skipped. When the chosen queue is empty,
 * onEndTask fires.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkateboardTutorialTask
{
	public GameObject taskSpawn = null;
	public SkateboardTutorialController tutorialController = null;

	/// <summary>
	/// Invoked when the queue selected by currentStatus runs out of steps; if left null, the task
	/// ends silently.
	/// </summary>
	public Action onEndTask = null;

	/// <summary>
	/// Chooses the queue StartNextTaskStep draws from: SUCCESS and FAIL pick their own queues, and
	/// any other value picks the main queue.
	/// </summary>
	public eTaskStatus currentStatus = eTaskStatus.NONE;
	public eTutorialTasks ingameTask = eTutorialTasks.None;
	public int taskTime = 0;

	/// <summary>
	/// Blueprints rebuilt by every BeginTask; the active queues are copies of these, so dequeuing
	/// never shrinks the lists.
	/// </summary>
	public List<SkateboardTutorialTaskStep> taskSteps = new List<SkateboardTutorialTaskStep>();
	public List<SkateboardTutorialTaskStep> taskSuccessSteps = new List<SkateboardTutorialTaskStep>();
	public List<SkateboardTutorialTaskStep> taskFailSteps = new List<SkateboardTutorialTaskStep>();

	/// <summary>
	/// The step whose end will advance the task; OnTaskStepEnd is subscribed to it while it runs.
	/// </summary>
	private SkateboardTutorialTaskStep currentTaskStep = null;

	public bool isLastTask = false;
	public bool hasLargeCompletePopup = false;
	public bool hasLargeInfoPopup = false;

	/// <summary>
	/// Each text has a touch/default, a gamepad and a keyboard key, filled by the matching
	/// Set...Localization method.
	/// </summary>
	string popupTaskTitleLocalizationKey = string.Empty;
	string popupTaskTitleGamepadLocalizationKey = string.Empty;
	string popupTaskTitleKeyboardLocalizationKey = string.Empty;

	string popupTaskDescLocalizationKey = string.Empty;
	string popupTaskDescGamepadLocalizationKey = string.Empty;
	string popupTaskDescKeyboardLocalizationKey = string.Empty;

	string barTaskLocalizationKey = string.Empty;
	string barTaskGamepadLocalizationKey = string.Empty;
	string barTaskKeyboardLocalizationKey = string.Empty;

	string popupTaskCompleteLocalizationKey = string.Empty;
	string popupTaskCompleteGamepadLocalizationKey = string.Empty;
	string popupTaskCompleteKeyboardLocalizationKey = string.Empty;


	public SkateboardTutorialTask(SkateboardTutorialController aTutorialController, eTutorialTasks aTutorialTask, bool aIsLastTask)
	{
		this.isLastTask = aIsLastTask;
		this.tutorialController = aTutorialController;
		this.ingameTask = aTutorialTask;
	}

	/// <summary>
	/// Non-generic queues that only ever receive SkateboardTutorialTaskStep entries, so
	/// StartNextTaskStep casts each dequeued item back.
	/// </summary>
	public Queue activeTaskSteps = new Queue();
	public Queue activeTaskSuccessSteps = new Queue();
	public Queue activeTaskFailSteps = new Queue();

	/// <summary>
	/// Any input mode other than GAMEPAD or KEYBOARD gets the touch key; the three properties below
	/// use the same switch.
	/// </summary>
	public string PopupTaskTitleLocalizationKey
	{
		get
		{
			switch (CONST.GetInputMode())
		    {
				case eUIInputMode.GAMEPAD:
					return popupTaskTitleGamepadLocalizationKey;
				case eUIInputMode.KEYBOARD:
					return popupTaskTitleKeyboardLocalizationKey;
				default:
					return popupTaskTitleLocalizationKey;
			}
		}
	}
	public string PopupTaskDescriptionLocalizationKey
	{
		get
		{
			switch (CONST.GetInputMode())
		    {
				case eUIInputMode.GAMEPAD:
					return popupTaskDescGamepadLocalizationKey;
				case eUIInputMode.KEYBOARD:
					return popupTaskDescKeyboardLocalizationKey;
				default:
					return popupTaskDescLocalizationKey;
			}
		}
	}
	public string BarTaskLocalizationKey
	{
		get
		{
			switch (CONST.GetInputMode())
		    {
				case eUIInputMode.GAMEPAD:
					return barTaskGamepadLocalizationKey;
				case eUIInputMode.KEYBOARD:
					return barTaskKeyboardLocalizationKey;
				default:
					return barTaskLocalizationKey;
			}
		}
	}
	public string PopupTaskCompleteLocalizationKey
	{
		get
		{
			switch (CONST.GetInputMode())
		    {
				case eUIInputMode.GAMEPAD:
					return popupTaskCompleteGamepadLocalizationKey;
				case eUIInputMode.KEYBOARD:
					return popupTaskCompleteKeyboardLocalizationKey;
				default:
					return popupTaskCompleteLocalizationKey;
			}
		}
	}

	/// <summary>
	/// A null or empty gamepad or keyboard key falls back to the touch key, so
	/// SetBarTaskLocalization("K") makes BarTaskLocalizationKey return "K" in every mode. The three
	/// setters below follow the same rule.
	/// </summary>
	public void SetBarTaskLocalization(string aTouchKey, string aGamepadKey = null, string aKeyboardKey = null)
	{
		barTaskLocalizationKey = aTouchKey;

		if (string.IsNullOrEmpty(aGamepadKey) == true)
			barTaskGamepadLocalizationKey = aTouchKey;
		else
			barTaskGamepadLocalizationKey = aGamepadKey;

		if (string.IsNullOrEmpty(aKeyboardKey) == true)
			barTaskKeyboardLocalizationKey = aTouchKey;
		else
			barTaskKeyboardLocalizationKey = aKeyboardKey;
	}

	public void SetTaskTitleLocalization(string aTouchKey, string aGamepadKey = null, string aKeyboardKey = null)
	{
		popupTaskTitleLocalizationKey = aTouchKey;

		if (string.IsNullOrEmpty(aGamepadKey) == true)
			popupTaskTitleGamepadLocalizationKey = aTouchKey;
		else
			popupTaskTitleGamepadLocalizationKey = aGamepadKey;

		if (string.IsNullOrEmpty(aKeyboardKey) == true)
			popupTaskTitleKeyboardLocalizationKey = aTouchKey;
		else
			popupTaskTitleKeyboardLocalizationKey = aKeyboardKey;
	}

	public void SetTaskDescriptionLocalization(string aTouchKey, string aGamepadKey = null, string aKeyboardKey = null)
	{
		popupTaskDescLocalizationKey = aTouchKey;

		if (string.IsNullOrEmpty(aGamepadKey) == true)
			popupTaskDescGamepadLocalizationKey = aTouchKey;
		else
			popupTaskDescGamepadLocalizationKey = aGamepadKey;

		if (string.IsNullOrEmpty(aKeyboardKey) == true)
			popupTaskDescKeyboardLocalizationKey = aTouchKey;
		else
			popupTaskDescKeyboardLocalizationKey = aKeyboardKey;
	}

	public void SetTaskCompleteLocalization(string aTouchKey, string aGamepadKey = null, string aKeyboardKey = null)
	{
		popupTaskCompleteLocalizationKey = aTouchKey;

		if (string.IsNullOrEmpty(aGamepadKey) == true)
			popupTaskCompleteGamepadLocalizationKey = aTouchKey;
		else
			popupTaskCompleteGamepadLocalizationKey = aGamepadKey;

		if (string.IsNullOrEmpty(aKeyboardKey) == true)
			popupTaskCompleteKeyboardLocalizationKey = aTouchKey;
		else
			popupTaskCompleteKeyboardLocalizationKey = aKeyboardKey;
	}

	/// <summary>
	/// BeginTask leaves currentStatus unchanged, so it only starts at the main steps when the
	/// status is neither SUCCESS nor FAIL.
	/// </summary>
	public void BeginTask()
	{
		if (activeTaskSteps != null)
			activeTaskSteps.Clear();

		if (activeTaskSuccessSteps != null)
			activeTaskSuccessSteps.Clear();

		if (activeTaskFailSteps != null)
			activeTaskFailSteps.Clear();

		if (taskSteps != null)
			taskSteps.Clear();

		if (taskSuccessSteps != null)
			taskSuccessSteps.Clear();

		if (taskFailSteps != null)
			taskFailSteps.Clear();

		if (currentTaskStep != null)
			currentTaskStep = null;

		taskSteps.Add(new SkateboardTutorialTaskStep(this, tutorialController.OnBlackScreenFadeOut));
		taskSteps.Add(new SkateboardTutorialTaskStep(this, tutorialController.OnTaskStartPopup));
		taskSteps.Add(new SkateboardTutorialTaskStep(this, tutorialController.OnStartPerformingTask));


		taskSuccessSteps.Add(new SkateboardTutorialTaskStep(this, tutorialController.OnTaskSuccess));
		taskSuccessSteps.Add(new SkateboardTutorialTaskStep(this, tutorialController.OnTaskSuccessPopup));
		// With isLastTask false the success and fail queues hold three steps each and end on
		// OnBlackScreenFadeIn; with it true they hold two, and onEndTask follows the popup
		// directly.
		if (isLastTask == false)
			taskSuccessSteps.Add(new SkateboardTutorialTaskStep(this, tutorialController.OnBlackScreenFadeIn));

		taskFailSteps.Add(new SkateboardTutorialTaskStep(this, tutorialController.OnTaskFail));
		taskFailSteps.Add(new SkateboardTutorialTaskStep(this, tutorialController.OnTaskFailPopup));
		if (isLastTask == false)
			taskFailSteps.Add(new SkateboardTutorialTaskStep(this, tutorialController.OnBlackScreenFadeIn));

		activeTaskSteps = new Queue(taskSteps);
		activeTaskSuccessSteps = new Queue(taskSuccessSteps);
		activeTaskFailSteps = new Queue(taskFailSteps);

        StartNextTaskStep();
	}

	/// <summary>
	/// Force end of the currently active step (If it exists).
	/// </summary>
	public void EndCurrentTaskStep()
	{
		//This may not get called at the right step / currentTaskStep may be not initialized!
		if (currentTaskStep != null)
			currentTaskStep.EndStep();
	}

	public void RestartTask()
	{
		// Without this reset, StartNextTaskStep would begin from the previous run's success or
		// fail queue instead of the main steps.
		this.currentStatus = eTaskStatus.NONE;

		// Repeat the last task again
		 BeginTask();
	}

	public void FailTask()
	{
		// The status must be set before the step ends, because ending it calls StartNextTaskStep
		// at once, and that method reads the status to switch to the fail queue.
		this.currentStatus = eTaskStatus.FAIL;

		EndCurrentTaskStep();
	}

	public void SucceedTask()
	{
		this.currentStatus = eTaskStatus.SUCCESS;

		EndCurrentTaskStep();
	}


	/// <summary>
	/// Runs at the start and each time a step ends. Detaching from the finished step first means a
	/// later EndStep on that step can no longer advance this task.
	/// </summary>
	private void StartNextTaskStep()
	{
		if (currentTaskStep != null) {
			currentTaskStep.onEndStep -= OnTaskStepEnd;
		}

		// Example for a task that isn't the last: SucceedTask during OnStartPerformingTask starts
		// OnTaskSuccess. The next two step ends start OnTaskSuccessPopup and OnBlackScreenFadeIn,
		// and the third fires onEndTask.
		if (this.currentStatus == eTaskStatus.SUCCESS)
		{
			if (this.activeTaskSuccessSteps.Count > 0)
			{
				currentTaskStep = this.activeTaskSuccessSteps.Dequeue() as SkateboardTutorialTaskStep;
				currentTaskStep.onEndStep += OnTaskStepEnd;
				currentTaskStep.BeginStep();
			}
			else
				EndTask();
		} else if (this.currentStatus == eTaskStatus.FAIL) {
			if (activeTaskFailSteps.Count > 0) {
				currentTaskStep = this.activeTaskFailSteps.Dequeue() as SkateboardTutorialTaskStep;
				currentTaskStep.onEndStep += OnTaskStepEnd;
				currentTaskStep.BeginStep();
			}
			else
				EndTask();
		} else {
			if (this.activeTaskSteps.Count > 0) {
				currentTaskStep = this.activeTaskSteps.Dequeue() as SkateboardTutorialTaskStep;
				currentTaskStep.onEndStep += OnTaskStepEnd;
				currentTaskStep.BeginStep();
			}
			else
				EndTask();
		}
	}

	private void EndTask()
	{
		if (onEndTask != null) { onEndTask(); }
	}

	private void OnTaskStepEnd()
	{
		StartNextTaskStep();
	}
}
