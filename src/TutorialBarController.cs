/*
 * Slides a tutorial text bar up from local y -4 to its resting y and back down, each move a linear
 * local-space iTween lasting ANIM_TIMER seconds. It has no timed hide, so it stays shown until
 * HideText is called. Awake must run first to cache the text component and the resting y.
 */
using UnityEngine;

public class TutorialBarController : MonoBehaviour {
	
	public bool m_destroyOnComplete = false;
	private SpriteText m_tutorialText;
	
	public float HIDE_TIMER = 10;
	public float ANIM_TIMER = 1;

	private float originalY;
	
	private void Awake()
	{
		originalY = transform.localPosition.y;
		m_tutorialText = transform.FindChild("TutorialText").GetComponent<SpriteText>();
	}
	
	public void UpdateTutorialText(string text)
	{
		m_tutorialText.Text = text;
	}
	
	public void ShowText()
	{
		// Snapping below the screen first makes every show start from the same point, even one
		// that interrupts a hide.
		transform.localPosition = new Vector3(transform.localPosition.x,-4.0f,transform.localPosition.z);
		iTween.MoveTo(gameObject,iTween.Hash("y",RRPlugin.RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan() ? originalY : 0f, "islocal", true,"time",ANIM_TIMER,"easeType","linear"));
	}
	
	public void HideText()
	{
		CancelInvoke("HideObject");
		Invoke("HideObject",ANIM_TIMER);
	
		transform.localPosition = new Vector3(transform.localPosition.x,RRPlugin.RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan() ? originalY : 0f,transform.localPosition.z);
		iTween.MoveTo(gameObject,iTween.Hash("y",-4, "islocal", true,"time",ANIM_TIMER,"easeType","linear","oncomplete","AnimComplete","oncompleteTarget",gameObject));
	}
	
	private void HideObject()
	{
	}
	
	private void TweenComplete()
	{
		Debug.Log("AnimComplete");
	}
}
