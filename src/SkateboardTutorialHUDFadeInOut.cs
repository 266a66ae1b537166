/*
 * Fades the alpha of a white UI button's material with iTween, from 1 to 0 for out or 0 to 1 for
 * in, and reports the finished direction through onComplete. The tutorial controller subscribes to
 * it. The Force methods stop any tween and set the color at once.
 */
using UnityEngine;
using System;

public class SkateboardTutorialHUDFadeInOut : MonoBehaviour 
{
	public float simulationTime = 3f;

    private UIButton canvus;
	private eFadeState fadeState;

	public Action<eFadeState> onComplete = null;

	private void Awake()
	{
		canvus = gameObject.GetComponent<UIButton>();
		// Replaces the material's shader with one looked up by name when the component wakes.
		canvus.GetComponent<Renderer>().material.shader = Shader.Find("Tellatix/GUIImages_Col_Blend");
	}

	public void SetFadeOut(float aTime)
	{
		fadeState = eFadeState.Out;

		canvus.GetComponent<Renderer>().material.SetColor("_Color" , new Color(1f , 1f , 1f , 1f));

		// iTween calls updateFromValueColor on each step and oncompleteparams at the end, both by
		// name, so renaming either stops the fade or its callback.
		iTween.ValueTo(gameObject,iTween.Hash("from", new Color(1f, 1f, 1f , 1f),"to", new Color(1f, 1f, 1f, 0f), "onupdatetarget", gameObject,"onupdate", "updateFromValueColor" ,"oncompletetarget", gameObject, "oncomplete", "oncompleteparams" , "time", aTime , "easetype", "easeInOutSine"));
	}

	public void ForceFadeOut()
	{
		// Stopping the tween means no completion callback runs, so forced fades never raise
		// onComplete.
		iTween.Stop(gameObject);
		fadeState = eFadeState.Out;

		canvus.GetComponent<Renderer>().material.SetColor("_Color" , new Color(1f , 1f , 1f , 0f));
	}
	
	public void SetFadeIn(float aTime)
	{
		fadeState = eFadeState.In;

		canvus.GetComponent<Renderer>().material.SetColor("_Color" , new Color(1f , 1f , 1f , 0f));

		iTween.ValueTo(gameObject,iTween.Hash("from", new Color(1f, 1f, 1f , 0f),"to", new Color(1f, 1f, 1f, 1f), "onupdatetarget", gameObject,"onupdate", "updateFromValueColor" ,"oncompletetarget", gameObject, "oncomplete", "oncompleteparams" , "time", aTime , "easetype", "easeInOutSine"));
	}

	public void ForceFadeIn()
	{
		iTween.Stop(gameObject);
		fadeState = eFadeState.In;
		
		canvus.GetComponent<Renderer>().material.SetColor("_Color" , new Color(1f , 1f , 1f , 1f));
	}

	void updateFromValueColor(Color color)
	{
		canvus.GetComponent<Renderer>().material.SetColor("_Color" , color);
	}

	void oncompleteparams()
	{
	    // Reports whichever direction was last set.
	    onComplete?.Invoke(fadeState);
	}
}
