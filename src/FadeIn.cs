/*
 * Fades the UIButton on this object from transparent up to full opacity, keeping its RGB, after an
 * optional delay, then optionally messages a callback. Start zeroes alpha and sends StartFading to
 * arm the timer; Update counts the delay down before the fade.
 */
using UnityEngine;

public class FadeIn : MonoBehaviour {
	
	public float fadeDuration = 1.0f;
	
	UIButton canvus;
	public float fadeDelay;
		
	public bool doFading = true;
	public MonoBehaviour callBackScript = null;
	public string callBackFunction = null;	
	
	float timeLeft;
	Color c;
	float alpha;
	
	void Awake(){
		gameObject.transform.localScale = new Vector3(1, 1, 1);
		canvus = this.gameObject.GetComponent<UIButton>();
	}
	
	void Start(){
		c = canvus.color;
		
		canvus.SetColor(new Color(c.r, c.g, c.b, 0));
		
		SendMessage("StartFading");
	}
	
	void StartFading(){
		c = canvus.color;
		doFading = true;
		timeLeft = fadeDuration;
	}
	
	void Update(){
		if(doFading){
			if(fadeDelay > 0){
				fadeDelay -= Time.deltaTime;
				if(fadeDelay < 0) fadeDelay = 0;
			}else{
				timeLeft -= Time.deltaTime;
				
				if(timeLeft >= 0){
					// Opacity is one minus the remaining fraction: fadeDuration 1 and timeLeft
					// 0.25 give alpha 0.25, drawn at 0.75.
					alpha = timeLeft / fadeDuration;
					
					alpha = Mathf.Clamp01(alpha);
		
					canvus.SetColor(new Color(c.r, c.g, c.b, 1-alpha));
				}else{
					canvus.SetColor(new Color(c.r, c.g, c.b, 1));
					
					doFading = false;
					
					// The message is only sent when both callback fields are set.
					if(callBackScript != null && callBackFunction != null) callBackScript.SendMessage(callBackFunction, SendMessageOptions.DontRequireReceiver);
				}				
			}
		}
	}

	void ForceDestroy(){
		doFading = false;
		Destroy(gameObject);
	}
}
