/*
 * Fades the UIButton on this object from opaque to transparent over fadeDuration, keeping its RGB,
 * starting when Start sends StartFading.
 */
using UnityEngine;

public class FadeOut : MonoBehaviour {
	
	public float fadeDuration = 1.0f;
	
	UIButton canvus;
	
	public bool doFading = true;
	
	float timeLeft;
	Color c;
	float alpha;
	
	void Awake(){
		gameObject.transform.localScale = new Vector3(1, 1, 1);
		canvus = this.gameObject.GetComponent<UIButton>();
	}	

	void Start(){
		c = canvus.color;
		
		canvus.SetColor(new Color(c.r, c.g, c.b, 1));
		
		SendMessage("StartFading");
	}
	
	void StartFading(){
		c = canvus.color;
		doFading = true;
		timeLeft = fadeDuration;
	}

	void Update(){
		if(doFading){
			timeLeft -= Time.deltaTime;
			
			if(timeLeft >= 0){
				// Alpha is the remaining fraction: fadeDuration 2 with timeLeft 0.5 gives 0.25.
				alpha = timeLeft / fadeDuration;
				
				alpha = Mathf.Clamp01(alpha);
	
				canvus.SetColor(new Color(c.r, c.g, c.b, alpha));
			}else{
				canvus.SetColor(new Color(c.r, c.g, c.b, 0));
				doFading = false;
			}
		}
	}
}
