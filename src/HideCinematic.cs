/*
 * Slides the two cinematic bar children apart over animTime seconds, then destroys the whole
 * object.
 */
using UnityEngine;

public class HideCinematic : MonoBehaviour
{
	GameObject topGO, bottomGO;
	public float animTime = 0.5f;

	public HideCinematic ()
	{
	}

	void Awake()
	{
		topGO = Utils.FindChildByName(gameObject, "CINEMATIC_TOP");
		bottomGO = Utils.FindChildByName(gameObject, "CINEMATIC_BOTTOM");
	}

	void Start ()
	{
		iTween.MoveTo(topGO, iTween.Hash("y", 5, "islocal", true, "time", animTime, "easeType", "linear"));
		iTween.MoveTo(bottomGO, iTween.Hash("y", -5, "islocal", true, "time", animTime, "easeType", "linear"));
		// Same delay as the tweens, so destruction lands when the bars finish moving.
		Invoke("ResetGO", animTime);
	}
	
	void ResetGO ()
	{
		Destroy(gameObject);
	}
}
