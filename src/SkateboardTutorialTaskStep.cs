/*
 * Wraps one controller callback: BeginStep runs it, and EndStep notifies onEndStep, which the
 * owning task subscribes to so it can move to its next step.
 */
using System;

public class SkateboardTutorialTaskStep
{
	public Action onEndStep = null;
	public Action taskStepAction = null;

	private SkateboardTutorialTask task = null;

	public SkateboardTutorialTaskStep(SkateboardTutorialTask aTask, Action aAction)
	{
		task = aTask;
		taskStepAction = aAction;
	}

	~SkateboardTutorialTaskStep()
	{
		taskStepAction = null;
	}


	public void BeginStep()
	{
		if (taskStepAction != null) { taskStepAction(); }
	}

	public void EndStep()
	{
		if (onEndStep != null) { onEndStep(); }
	}
}
