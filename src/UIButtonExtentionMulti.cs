/*
 * Multi-choice button that steps through LocalizedStrings. The child UILeftButton and
 * UIRightButton move one entry back or forward with wraparound, and a tap on the button itself
 * also moves forward. The HOVER and NORMAL texts both show the current entry, and input on the
 * main button switches which of them is visible.
 */
using UnityEngine;

public class UIButtonExtentionMulti : MonoBehaviour
{
	public string[] LocalizedStrings;

	private int currentIndex = 0;
	private UIButton button;
    private UIButton leftButton;
    private UIButton rightButton;
	private SpriteText hoverText;
	private SpriteText normalText;	
	
	private void Awake()
	{
		button = this.GetComponent<UIButton>();
		
		hoverText = this.transform.FindChild("HOVER").gameObject.GetComponent<SpriteText>();
		normalText = this.transform.FindChild("NORMAL").gameObject.GetComponent<SpriteText>();

        leftButton = this.transform.FindChild("UILeftButton").gameObject.GetComponent<UIButton>();
		rightButton = this.transform.FindChild("UIRightButton").gameObject.GetComponent<UIButton>();
		
		SetNormal();
	}

	// Use this for initialization
	void Start() 
	{		
		// Input delegates are attached here, after Awake has found the child buttons.
		if(LocalizedStrings.Length > 0) { SetText(0); }
		
		button.AddInputDelegate(OnInputChange);
		leftButton.AddInputDelegate(OnLeft);
		rightButton.AddInputDelegate(OnRight);
	}
	
	private void SetNormal()
	{
		hoverText.Hide(true);
		normalText.Hide(false);
	}
	
	private void SetHover()
	{
		hoverText.Hide(false);	
		normalText.Hide(true);
	}

	private void OnInputChange(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			OnRight(ref ptr);
		}
		
		 // A tap therefore both advances and shows hover. NO_CHANGE keeps hover only while the
		 // pointer targets this button, and any other event returns to normal.
		 if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS 
		    || ptr.evt == POINTER_INFO.INPUT_EVENT.TAP
			|| ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE)
		{
			SetHover();
		}
		else if (ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE && (UIButton)ptr.targetObj == button){
			SetHover();
		}
		else
		{
			SetNormal();	
		}
	}
	
	private void OnLeft(ref POINTER_INFO ptr)
	{	
	    if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP) { return; }
		
        // With three entries, going left from 0 gives 2, and going right from 2 gives 0.
        if ((--currentIndex) < 0) currentIndex = LocalizedStrings.Length - 1;
        SetText(currentIndex);
	}
	
	private void OnRight(ref POINTER_INFO ptr)
	{		
	    if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP) { return; }
		
        if ((++currentIndex) >= LocalizedStrings.Length) currentIndex = 0;
        SetText(currentIndex);
	}

    private void SetText(int index)
    {
		hoverText.Text = Language.Get(LocalizedStrings[index]);
        normalText.Text = Language.Get(LocalizedStrings[index]);
    }
}
