/*
 * Wires the attached close button so that pressing it destroys this whole game object.
 */
using UnityEngine;

public class AmazonFullScreenBG : MonoBehaviour 
{
	public UIButton m_closeButton;

	// Use this for initialization
	void Start () 
	{
		m_closeButton.scriptWithMethodToInvoke = this;
		m_closeButton.methodToInvoke = "OnCloseAd";
	}

	void OnCloseAd()
	{
		Destroy(gameObject);
	}
}
