/*
 * Slides a music bar holding a text label and a logo up into view and, HIDE_TIMER seconds later,
 * back down to local y -4. Each move is a linear iTween in local space lasting ANIM_TIMER seconds.
 * Awake must run first, because it caches the child components and the resting y that ShowText and
 * HideText rely on.
 */
using UnityEngine;

public class MusicBarController : MonoBehaviour {
	
	public bool m_destroyOnComplete = false;
	
	private SpriteText m_musicText;
	public float HIDE_TIMER = 10;
	public float ANIM_TIMER = 1;
	private UIButton m_musicLogo;
	
	private float originalY;
	
	private void Awake()
	{
		// On devices that report overscan, this y, not 0, is where the bar rests while shown.
		originalY = transform.localPosition.y;
		m_musicText = transform.FindChild("MusicText").GetComponent<SpriteText>();
		m_musicLogo = transform.FindChild("MusicLogo").GetComponent<UIButton>();
		
		//shift text to the right
		if(m_musicText.transform.position.x == 0f)
		{
			m_musicText.transform.position = new Vector3(m_musicText.transform.position.x + m_musicLogo.width/2f,
											m_musicText.transform.position.y,
											m_musicText.transform.position.z);
		}
	}
	
	public void UpdateMusicText(string text)
	{
		if(m_musicText != null)
		{
			m_musicText.Text = text;
		}
	}
	
	public void ShowText()
	{
		// Cancelling first restarts the countdown, so calling ShowText again keeps the bar up
		// instead of stacking several hides.
		CancelInvoke("HideText");
		Invoke("HideText",HIDE_TIMER);
	
		transform.localPosition = new Vector3(transform.localPosition.x,-4.0f,transform.localPosition.z);
		iTween.MoveTo(gameObject,iTween.Hash("y",RRPlugin.RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan() ? originalY : 0f, "islocal", true,"time",ANIM_TIMER,"easeType","linear"));
	}

	private void HideText()
	{
		transform.localPosition = new Vector3(transform.localPosition.x,RRPlugin.RRDeviceDatabase.Instance.CurrentDefinition.HasOverscan() ? originalY : 0f,transform.localPosition.z);
		iTween.MoveTo(gameObject,iTween.Hash("y",-4, "islocal", true,"time",ANIM_TIMER,"easeType","linear","oncomplete","AnimComplete","oncompleteTarget",gameObject));
	}
}
