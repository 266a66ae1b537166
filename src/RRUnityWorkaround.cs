/*
 * Base for one-off patches that run as soon as a subclass is constructed: the constructor asks the
 * subclass for its state, logs it, and runs the patch only when it is Active. Any exception from
 * the state check or the patch is logged, so construction itself still completes.
 */
using UnityEngine;
using System;

public abstract class RRUnityWorkaround
{	
	public enum eWorkaroundState
	{
		Active,
		Disabled,
		Obsolete
	}
	
	protected abstract void PerformWorkaround();
	protected abstract eWorkaroundState GetUnityWorkaroundState();

	public RRUnityWorkaround()
	{
		try
		{
			switch(GetUnityWorkaroundState())
			{
			case eWorkaroundState.Active:
				Debug.Log("<color=red>RRUnityWorkaround</color> Applying workaround ...");
				PerformWorkaround();
				break;
			case eWorkaroundState.Obsolete:
				Debug.Log("<color=yellow>RRUnityWorkaround</color> is obsolete. Please remove this workaround or change the unity version check if it is still needed.");
				break;
			case eWorkaroundState.Disabled:
				Debug.Log("<color=green>RRUnityWorkaround</color> Skipping workaround ...");
				break;
			}
		}
		catch (Exception e)
		{	
			Debug.LogError("Workaround exception:" + e.Message);
		}
	}
}
