/*
 * Turns a button into a carousel over named child objects, each holding HOVER and NORMAL children.
 * Callers register states with AddState, and m_currentIndex chooses which one is shown. Pointer
 * events move the button between normal and hover looks. A release that follows a press or drag
 * picks the next or previous item: a long enough horizontal drag chooses by direction, and a short
 * one counts as a tap. The optional UILeftButton and UIRightButton children also step through the
 * items. After each change, the new index is sent to scriptTocall.
 */
using UnityEngine;
using System.Collections.Generic;  

public class UIButtonGesture : MonoBehaviour 
{
		public MonoBehaviour scriptTocall;
		public string methodTocall;
		private GameObject m_currentState;
		/// <summary>
		/// Indexes refer to positions in this dictionary's key enumeration, and SetToggleState
		/// rebuilds that key list on each call.
		/// </summary>
		private  Dictionary<string, GameObject> m_stateList = new Dictionary<string, GameObject> ();

		private eButtonState state = eButtonState.None;
        private UIButton button;
		private int m_currentIndex;
		private POINTER_INFO.INPUT_EVENT lastEvent;
        /// <summary>
        /// A release counts as a swipe only when the pointer has moved more than this distance from
        /// where it started.
        /// </summary>
        private static float MIN_SWIPE_DELTA = 10f;

        void Awake()
        {
        }

        void Start() 
        {
			button = GetComponent<UIButton>();
            button.AddInputDelegate(this.OnInputChange);
			// Hides this object and all of its descendants, then shows only this object again.
			// Every state therefore starts hidden until SetNormal or SetHover reveals one.
			gameObject.BroadcastMessage("Hide",true,SendMessageOptions.DontRequireReceiver);
			gameObject.SendMessage("Hide",false,SendMessageOptions.DontRequireReceiver);
			// Both arrow children are optional; each is wired by method name to step through the
			// items.
			Transform btnLeft = gameObject.transform.FindChild("UILeftButton");
			if(btnLeft!=null)
			{
				UIButton butLeft = btnLeft.gameObject.GetComponent<UIButton>();
				butLeft.scriptWithMethodToInvoke = this;
				butLeft.methodToInvoke="PrevItem";
				butLeft.Hide(false);
			}

			Transform btnRight = gameObject.transform.FindChild("UIRightButton");
			if(btnRight!=null)
			{
				UIButton butRight = btnRight.gameObject.GetComponent<UIButton>();
				butRight.scriptWithMethodToInvoke = this;
				butRight.methodToInvoke="NextItem";
				butRight.Hide(false);
			}
			// If AddState has not been called yet, the list is empty and these calls leave
			// everything unchanged.
			SetToggleState(m_currentIndex);
			SetNormal();
        }
		/// <summary>
		/// Re-applies the current index each time the object is re-enabled.
		/// </summary>
		void OnEnable()
		{

			SetToggleState(m_currentIndex);
			SetNormal();
		}
		public void AddState(string stateName)
		{
			// The named child must exist, or reading .gameObject fails. Adding a name that is
			// already present keeps the first entry.
			GameObject stateGO = gameObject.transform.FindChild(stateName).gameObject;
			if(!m_stateList.ContainsKey(stateName))
			{
				m_stateList.Add(stateName,stateGO);
			}
		}
		public void SetToggleState(int index)
		{
			// index must lie in 0..Count-1 for keyList[index] to succeed.
			if(m_stateList.Count>0)
			{
				m_currentIndex = index;
                List<string> keyList = new List<string>(m_stateList.Keys);
                string key2=keyList[index];
				if(m_currentState!=null)
				{
					// This only hides the previous state; the new one becomes visible when
					// SetNormal or SetHover shows its children.
					m_currentState.BroadcastMessage("Hide",true,SendMessageOptions.DontRequireReceiver);
				}
				m_currentState = m_stateList[key2];
			}
		}
		public void SetNormal()
		{
			if(m_currentState!=null)
			{
                state = eButtonState.Normal;
				m_currentState.transform.FindChild("HOVER").gameObject.BroadcastMessage("Hide",true,SendMessageOptions.DontRequireReceiver);
                m_currentState.transform.FindChild("NORMAL").gameObject.BroadcastMessage("Hide",false,SendMessageOptions.DontRequireReceiver);
			}
           
		}
		private void SetHover()
		{
			if(m_currentState!=null)
			{
                state = eButtonState.Hover;
				m_currentState.transform.FindChild("HOVER").gameObject.BroadcastMessage("Hide",false,SendMessageOptions.DontRequireReceiver);
				m_currentState.transform.FindChild("NORMAL").gameObject.BroadcastMessage("Hide",true,SendMessageOptions.DontRequireReceiver);
			}
            
		}

        /// <summary>
        /// Press, move and drag switch to hover and are remembered in lastEvent. Release and tap
        /// may change the item, then always return to normal. Moving or releasing off this button
        /// also returns it to normal.
        /// </summary>
        void OnInputChange(ref POINTER_INFO ptr) 
        {
            if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS || 
                ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE ||
                ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
            {
				lastEvent = ptr.evt;
                if (state == eButtonState.None || state == eButtonState.Normal)
                {
                    SetHover();
                }
            }
            else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || 
                ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
            {
                if (state == eButtonState.Hover)
                {
					if(lastEvent == POINTER_INFO.INPUT_EVENT.PRESS || 
						lastEvent == POINTER_INFO.INPUT_EVENT.DRAG ||
						lastEvent == POINTER_INFO.INPUT_EVENT.NO_CHANGE)
					{

						// For example, a drag of (-30, 5) has magnitude about 30.4, which is above
						// 10, so PrevItem runs. A drag of (4, 3) has magnitude 5, so it counts as
						// a tap and NextItem runs.
						Vector3 direction = ptr.devicePos - ptr.origPos;
						if(direction.magnitude>MIN_SWIPE_DELTA)
						{
							if(direction.x>=0)
							{
                                NextItem();
							}else
							{
                                PrevItem();
							}
						}else
						{
							NextItem();
						}
                        SetNormal();

                    }else
					{
                        SetNormal();
                    }
                    
                }else
                {
                    SetNormal();
                }
                
            }
            else if (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF ||
                ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
            {
                if (ptr.targetObj.Equals(this.button))
                {
                    if(state==eButtonState.Hover)
                    {
 						SetNormal();
                    }
                   
                }
            }
        }
		private void PrevItem() 
		{
			int count = m_stateList.Count;
			// Wraps backward: with 3 states and index 0, (0 - 1 + 3) % 3 = 2.
			if(count>0)	m_currentIndex = ((m_currentIndex-1)+count)%count;
			SetToggleState(m_currentIndex);
			if(scriptTocall!=null && methodTocall!=string.Empty)
			{
				scriptTocall.SendMessage(methodTocall,m_currentIndex,SendMessageOptions.DontRequireReceiver);
			}
		}
		private void NextItem() 
		{
			int count = m_stateList.Count;
			// Wraps forward: with 3 states and index 2, (2 + 1) % 3 = 0.
			if(count>0) m_currentIndex = (m_currentIndex+1)%count;
			SetToggleState(m_currentIndex);
			if(scriptTocall!=null && methodTocall!=string.Empty)
			{
				scriptTocall.SendMessage(methodTocall,m_currentIndex,SendMessageOptions.DontRequireReceiver);
			}
		}
		/// <summary>
		/// Only stores the index; the shown state changes at the next SetToggleState call or when
		/// the object is enabled.
		/// </summary>
		public void SetCurrentIndex(int index)
		{
			m_currentIndex = index;
		}
}
