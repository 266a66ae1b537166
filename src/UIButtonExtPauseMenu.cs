/*
 * Pause-menu button that cycles through named child state objects and shows one state's NORMAL or
 * HOVER child at a time. States are registered with AddState and chosen by index with
 * SetToggleState. A tap while hovered advances to the next state and sends its index to
 * methodTocall on scriptTocall.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIButtonExtPauseMenu : MonoBehaviour
{
	public MonoBehaviour scriptTocall;
    public string methodTocall;

	private Dictionary<string, GameObject> m_stateList = new Dictionary<string, GameObject>();
	private GameObject m_currentState = null;
	
	private UIButton button;	
    private int m_currentIndex;
	eButtonState state = eButtonState.None;
	
	public bool touchEnable = true;
	
	
	// Use this for initialization
	void Start() 
	{
		button = GetComponent<UIButton>();
		button.AddInputDelegate(OnInputChange);

		// Hides every descendant, then unhides only this object, so no state shows until
		// SetToggleState picks one.
		gameObject.BroadcastMessage("Hide",true,SendMessageOptions.DontRequireReceiver);
		gameObject.SendMessage("Hide",false,SendMessageOptions.DontRequireReceiver);
		SetToggleState(m_currentIndex);
	}
	
	public void AddState(string stateName)
	{
		// The child named stateName must exist, and adding the same name twice throws because
		// Dictionary.Add rejects duplicate keys.
		GameObject state = this.gameObject.transform.FindChild(stateName).gameObject;
		m_stateList.Add(stateName, state);
	}
	
	public void SetToggleState(int index)
	{
		// With no states registered, this does nothing, not even storing index. The index counts
		// through the dictionary's key enumeration and must be below the state count.
		if(m_stateList.Count > 0)
		{
			m_currentIndex = index;			
			
			List<string> keys = new List<string>(m_stateList.Keys);
			string key = keys[index];

			if(m_currentState != null)
			{
				// The previous state is hidden as a whole, and SetNormal then unhides only the
				// NORMAL child of the new one.
				m_currentState.BroadcastMessage("Hide",true,SendMessageOptions.DontRequireReceiver);
			}
			m_currentState = m_stateList[key];
			
			SetNormal();
		}
	}
	
	void OnEnable()
	{	
		SetNormal();
	}
	
	public void SetNormal()
	{
		if(m_currentState != null)
		{
			state = eButtonState.Normal;
		
			m_currentState.transform.FindChild("HOVER").gameObject.BroadcastMessage("Hide", true, SendMessageOptions.DontRequireReceiver);
			m_currentState.transform.FindChild("NORMAL").gameObject.BroadcastMessage("Hide", false, SendMessageOptions.DontRequireReceiver);
		}		
	}
	
	
	public void SetHover()
	{
		if(m_currentState != null)
		{
			state = eButtonState.Hover;
		
			m_currentState.transform.FindChild("HOVER").gameObject.BroadcastMessage("Hide", false, SendMessageOptions.DontRequireReceiver);
			m_currentState.transform.FindChild("NORMAL").gameObject.BroadcastMessage("Hide", true, SendMessageOptions.DontRequireReceiver);		
		}		
	}

	void OnInputChange(ref POINTER_INFO ptr)
	{
		if(!touchEnable)
		{
			return;
		}
		
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS
		|| ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE    
	    || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
		{
			// Hover is set only from Normal, so a press counts only on a button that has a
			// current state shown.
			if(state == eButtonState.Normal)
			{
				SetHover();
			}
		}
		else if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE
	    || ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if(state == eButtonState.Hover)
			{
				NextItem();
			}
		}
		else if(ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF
		    || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
		{
			// Only a move-off or release-off from this button returns it to normal.
			if(ptr.targetObj.Equals(button)
			&& state == eButtonState.Hover)
			{
				SetNormal();
			}
		}
	}

    public void NextItem()
    {
		int size =  m_stateList.Count;
		if(size > 0)
		{
        	// With three states, index 2 wraps to 0; with none, the index stays and SetToggleState
        	// does nothing.
        	m_currentIndex = ++m_currentIndex % size;
		}
		
		SetToggleState(m_currentIndex);
		if(scriptTocall != null && methodTocall != string.Empty)
        {
			// The receiver gets the new index as its argument.
			scriptTocall.SendMessage(methodTocall, m_currentIndex, SendMessageOptions.DontRequireReceiver);
		}
    }

	//0 = Continue, 1= Retry, 2 = Backbutton
    public void SetCurrentIndex(int index)
    {
		m_currentIndex = index;
		SetToggleState(m_currentIndex);
    }
}
