/*
 * Fades the UIButton on this object between opaque and transparent white with iTween, starting
 * with a fade out. When a tween ends, oncompleteparams either destroys the object or starts the
 * opposite fade, so with destroyOnEnd off it keeps pulsing.
 */
using UnityEngine;

public class FadeInOut : MonoBehaviour {
	
	UIButton canvus;
	public bool  destroyOnEnd = true;

	public float simulationTime = 3.0f;

	/// <summary>
	/// Records which tween is running, so oncompleteparams knows which fade to start next.
	/// </summary>
	private eFadeState fadeState;

	void Awake(){
		gameObject.transform.localScale = new Vector3(1, 1, 1);
		canvus = this.gameObject.GetComponent<UIButton>();
		canvus.GetComponent<Renderer>().material.shader = Shader.Find("Mobile/Particles/Additive");
	}

	void Start(){
		SetFadeOut();
	}

	void SetFadeOut(){
		fadeState = eFadeState.Out;
		canvus.SetColor(new Color(1,1,1,1));
		// Each tween step hands the interpolated colour to updateFromValueColor, and the tween's
		// end calls oncompleteparams.
		iTween.ValueTo(gameObject, iTween.Hash("from", new Color(1,1,1,1), "to", new Color(1,1,1,0), "onupdatetarget", gameObject, "onupdate", "updateFromValueColor", "oncompletetarget", gameObject, "oncomplete", "oncompleteparams", "time", simulationTime, "easetype", "easeInOutSine"));		
	}
	
	void SetFadeIn(){
		fadeState = eFadeState.In;
		canvus.SetColor(new Color(1,1,1,0));
		iTween.ValueTo(gameObject, iTween.Hash("from", new Color(1,1,1,0), "to", new Color(1,1,1,1), "onupdatetarget", gameObject, "onupdate", "updateFromValueColor", "oncompletetarget", gameObject, "oncomplete", "oncompleteparams", "time", simulationTime, "easetype", "easeInOutSine"));		
	}
	
	void updateFromValueColor(Color color){
		canvus.SetColor(color);
	}

	void oncompleteparams(){
		if (destroyOnEnd) {
			Destroy (gameObject);
		}
		else {
			if(fadeState == eFadeState.In) SetFadeOut();
			else SetFadeIn();
		}
	}	
}
