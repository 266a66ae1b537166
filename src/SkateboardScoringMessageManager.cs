/*
 * Shows one scoring message at a time as a large caption on a stretchable backsplash, with an
 * optional points line below it, and queues the others by priority, where a lower eMessageType
 * value ranks higher. QueueMessage either shows a message at once or stores it. Update hides the
 * current message after MESSAGE_TIME seconds and pulls the best queued one through
 * ShowQueuedMessage. Setting ForcedMessage pins one message on screen and drops queued messages
 * that do not outrank it. ShowMessage and HideMessage drive the enter and exit animations, which
 * restart only when the message type changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkateboardScoringMessageManager : MonoBehaviour
{
	private const float MESSAGE_TIME = 3.0f;
	private const float BACKSPLASH_EXTRA_WIDTH = 0.05f;
	
	private List<SkateboardScoringMessage> m_arMessages = new List<SkateboardScoringMessage>();
	
	private SkateboardScoringMessage m_currentMessage = null;
	private SkateboardScoringMessage m_forcedMessage = null;

	private SpriteText m_largeMessageText ;
	private SpriteText m_bottomMessageText;
    private TextMesh m_largeMessageMesh;

	private Animation m_backsplashAnimation;
	private Animation m_bottomMessageAnimation;
	private AutoShake m_backsplashShake;
	private AutoShake m_bottomMessageShake;
	
	private string m_pointsFormat = string.Empty;

	protected float minWidthRatio = 0.01f;
	
	/// <summary>
	/// Assigning null releases a pinned message, and assigning a message pins it. The final call to
	/// Update puts it on screen in the same frame rather than the next.
	/// </summary>
	public SkateboardScoringMessage ForcedMessage
	{
		set
		{
			if(m_forcedMessage != null) // unsetting a forcedMessage
			{
				HideMessage();
				
				if(value == null && m_arMessages.Count > 0)
				{
					ShowQueuedMessage();
				}
			}
			
			m_forcedMessage = value;
			
			if(m_forcedMessage != null)
			{
				ClearMessagesLowerThanType(m_forcedMessage.Type);
			}
			
			Update ();
		}
		private get
		{
			return m_forcedMessage;
		}
	}
	
	private UIButton m_backsplash;
	
	private float m_backsplashInitWidth;
	
	// Use this for initialization
	void Awake () 
	{
		m_largeMessageText = transform.FindChild("CENTER/BACKSPLASH_PIVOT/LARGE_MESSAGE").GetComponent<SpriteText>();
        m_largeMessageMesh = transform.FindChild("CENTER/BACKSPLASH_PIVOT/LARGE_MESSAGE").GetComponent<TextMesh>();
		m_bottomMessageText = transform.FindChild("CENTER/BOTTOM_MESSAGE").GetComponent<SpriteText>();
		m_backsplash = transform.FindChild("CENTER/BACKSPLASH_PIVOT/BACKSPLASH").GetComponent<UIButton>();
		
		m_backsplashInitWidth = m_backsplash.width;
		
		m_backsplashAnimation = transform.FindChild("CENTER/BACKSPLASH_PIVOT").GetComponent<Animation>();
		m_bottomMessageAnimation = m_bottomMessageText.GetComponent<Animation>();
		
		m_backsplashShake = m_backsplashAnimation.GetComponent<AutoShake>();
		m_bottomMessageShake = m_bottomMessageAnimation.GetComponent<AutoShake>();
		
		m_pointsFormat = Language.Get("pts_text_generic");
		
		HideMessage();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(ForcedMessage != null)
		{
			// Showing the forced message again each frame resets its ShownTime, so it never times
			// out. Since its type is unchanged, ShowMessage only refreshes the content and does
			// not restart the animation.
			if(m_currentMessage == null || ((int)m_currentMessage.Type <= (int)ForcedMessage.Type) || Time.time >= m_currentMessage.ShownTime + MESSAGE_TIME)
			{
				ShowMessage(ForcedMessage);
			}
		}
		else if(m_currentMessage != null)
		{
			// For example, a message shown at Time.time 10 is hidden on the first frame at or
			// after 13.
			if(Time.time >= m_currentMessage.ShownTime + MESSAGE_TIME)
			{
				HideMessage();
				
				if(m_arMessages.Count > 0)
				{
					ShowQueuedMessage();
				}
			}
		}
	}
	
	public void QueueMessage(SkateboardScoringMessage message)
	{
		if(ForcedMessage == null)
		{
			// A message whose type value is equal to or below the current one's replaces it at
			// once, while a higher value waits in the queue.
			if(m_currentMessage == null || ((int)m_currentMessage.Type >= (int)message.Type))
			{
				if(m_currentMessage != null)
				{
					// A message displaced in the same frame it appeared goes back into the queue,
					// so two messages raised in one frame are not reduced to one.
					if(m_currentMessage.ShownTime == Time.time)
					{
                        if (m_currentMessage.Message.CompareTo(message.Message) != 0)   // it messes the GOLD CUP queue when same type
						{
							m_arMessages.Add(m_currentMessage);
						}
					}
				}
				
				ShowMessage(message);
			}
			else
			{
				// The queue is capped near six: when it already holds more than five, it is sorted
				// by priority and the lowest-priority entry at the end is dropped before the add.
				if(m_arMessages.Count > 5)
				{
					m_arMessages.Sort(delegate(SkateboardScoringMessage lhs, SkateboardScoringMessage rhs)
					{
						return lhs.Type.CompareTo(rhs.Type);
					});
					
					m_arMessages.RemoveAt(m_arMessages.Count - 1);
				}
				
				m_arMessages.Add(message);
			}
		}
		else
		{
			// While a message is forced, every new message is queued under the same cap and waits
			// until the forced one is released.
			if(m_arMessages.Count > 5)
			{
				m_arMessages.Sort(delegate(SkateboardScoringMessage lhs, SkateboardScoringMessage rhs)
				{
					return lhs.Type.CompareTo(rhs.Type);
				});
				
				m_arMessages.RemoveAt(m_arMessages.Count - 1);
			}
			
			m_arMessages.Add(message);
		}
	}
	
	public void ClearAllMessages()
	{
		m_currentMessage = null;
		m_forcedMessage = null;
		
		m_arMessages.Clear();
		
		HideMessage();
	}
	
	/// <summary>
	/// Drops queued messages whose TypeBit shares no bit with bitMask, so a mask of 0 empties the
	/// queue; the message on screen is untouched. Removal happens in a second loop because changing
	/// a List during foreach throws.
	/// </summary>
	public void ClearMessagesExceptType(int bitMask)
	{
		List<SkateboardScoringMessage> msgToRemove = new List<SkateboardScoringMessage>();
		
		foreach(SkateboardScoringMessage msg in m_arMessages)
		{
			if(((int)msg.TypeBit & bitMask) == 0)
			{
				msgToRemove.Add(msg);
			}
		}
		
		foreach(SkateboardScoringMessage msgRem in msgToRemove)
		{
			m_arMessages.Remove(msgRem);
		}
	}

    /// <summary>
    /// Removes queued messages whose type value is equal to or greater than type, so equal and
    /// lower priorities go and only higher ones stay.
    /// </summary>
    public void ClearMessagesLowerThanType(SkateboardScoringMessage.eMessageType type)
	{
        List<SkateboardScoringMessage> msgToRemove = new List<SkateboardScoringMessage>();
		
		foreach(SkateboardScoringMessage msg in m_arMessages)
		{
			if((int)msg.Type >= (int)type)
			{
				msgToRemove.Add(msg);
			}
		}
		
		foreach(SkateboardScoringMessage msgRem in msgToRemove)
		{
			m_arMessages.Remove(msgRem);
		}
	}

	/// <summary>
	/// points_lost and missed_shot count as negative, which tints the caption red; null is not
	/// negative.
	/// </summary>
	private bool IsNegativeMessage(SkateboardScoringMessage aMessage)
	{
		if(null != aMessage)
		{
			if(aMessage.Type == SkateboardScoringMessage.eMessageType.points_lost
				|| aMessage.Type == SkateboardScoringMessage.eMessageType.missed_shot)
			{
				return true;
			}
		}
		return false;
	}
	
	private void StopAnimation()
	{
		m_bottomMessageShake.StopShake();
		m_backsplashShake.StopShake();
		m_bottomMessageAnimation.Stop();
		m_backsplashAnimation.Stop();
	}

	private void ShowMessage(SkateboardScoringMessage message)
	{
		if(IsNegativeMessage(message))
		{
			m_largeMessageMesh.color = Color.red;
		}
		else
		{
			m_largeMessageMesh.color = Color.white;
		}


		// A replacement of the same type keeps the running animation and only swaps the text,
		// width and points.
		bool bNewMessage = m_currentMessage == null || (m_currentMessage.Type != message.Type);

		if(bNewMessage)
		{
			StopAnimation();
		}
		
		m_currentMessage = message;
		m_currentMessage.ShownTime = Time.time;
		
		
		m_largeMessageText.transform.localScale = Vector3.one;
		m_bottomMessageText.transform.localScale = Vector3.one;
		
		m_backsplash.transform.parent.localScale = Vector3.one;
		
		
		m_largeMessageText.gameObject.SetActive(true);
		
		m_largeMessageText.Text = message.Message;
		
		if(message.Points != 0)
		{
			m_bottomMessageText.gameObject.SetActive(true);
			// Points use the current language's culture with no decimals, so 12345 becomes 12,345
			// under an English culture before going into the localized points format.
			m_bottomMessageText.Text = string.Format(m_pointsFormat,message.Points.ToString("N0", Language.GetCultureForCurrentLanguage()));
		}
		else
		{
			m_bottomMessageText.gameObject.SetActive(false);
		}
		
		m_backsplash.transform.parent.gameObject.SetActive(true);
		
		// The backsplash's x scale follows the caption width plus a margin, clamped to 0.35
		// through 100. With DELTA_RATIO at 1, a caption 2 wide on a backsplash first 10 wide gives
		// 0.2 + 0.05 = 0.25, which is raised to 0.35.
		float ratio = Mathf.Clamp((m_largeMessageText.TotalWidth / (m_backsplashInitWidth * CONST.DELTA_RATIO)) + BACKSPLASH_EXTRA_WIDTH * CONST.DELTA_RATIO, 
		                          0.35f,
		                          100f);

		m_backsplash.transform.localScale = new Vector3(ratio, 1f, 1f);
	
		if(bNewMessage)
		{
			switch(message.Effect)
			{
				case SkateboardScoringMessage.eMessageEffect.pop_and_shake:
					if(message.Points != 0)
					{
						m_bottomMessageAnimation.Play("ScoringOnDelay");
					}
					m_backsplashAnimation.Play("ScoringOn");
					break;
				case SkateboardScoringMessage.eMessageEffect.shake:
					if(message.Points != 0)
					{
						m_bottomMessageShake.Shake();
					}
					m_backsplashShake.Shake();
					break;
				case SkateboardScoringMessage.eMessageEffect.pop:
					if(message.Points != 0)
					{
						m_bottomMessageAnimation.Play("PopOn");
					}
					m_backsplashAnimation.Play("PopOn");
					break;
				// pan_down_and_fade animates only the backsplash, even when points are shown.
				case SkateboardScoringMessage.eMessageEffect.pan_down_and_fade:
					m_backsplashAnimation.Play("PopOn");
					break;
				default:
					break;
			}
		}
		
		if(message.Type == SkateboardScoringMessage.eMessageType.objective2
				|| message.Type == SkateboardScoringMessage.eMessageType.objective
				|| message.Type == SkateboardScoringMessage.eMessageType.achievement
				|| message.Type == SkateboardScoringMessage.eMessageType.tasksuccess)
		{
			UISoundController.GetInstance().PlaySoundById(UISound.GUITAR2);
		}
	}
	
	public void HideMessage()
	{
		// The pop_and_shake, pop and popoff exit animations leave the text and backsplash active
		// so they can play out. shake and none clear at once, and any other effect leaves the
		// display as it is. With no current message, as in Awake, the backsplash is simply cleared
		// and hidden.
		StopAnimation();
		if(m_currentMessage != null && m_currentMessage.Effect != SkateboardScoringMessage.eMessageEffect.none)
		{
			switch(m_currentMessage.Effect)
			{
				case SkateboardScoringMessage.eMessageEffect.pop_and_shake:
					if(m_currentMessage.Points != 0)
					{
						m_bottomMessageAnimation.Play("ScoringOffDelay");
					}
					m_backsplashAnimation.Play("ScoringOff");
					break;
				case SkateboardScoringMessage.eMessageEffect.shake:
					if(m_currentMessage.Points != 0)
					{
						m_bottomMessageShake.StopShake();
					}
					m_backsplashShake.StopShake();
					ClearMessage();
					break;
				case SkateboardScoringMessage.eMessageEffect.pop:
				case SkateboardScoringMessage.eMessageEffect.popoff:
					if(m_currentMessage.Points != 0)
					{
						m_bottomMessageAnimation.Play("PopOff");
					}
					m_backsplashAnimation.Play("PopOff");
					break;
				default:
					break;
			}		
		}
		else
		{
			ClearMessage();
		}

		// Once current is null, Update stops timing it and the next QueueMessage shows
		// immediately.
		m_currentMessage = null;
	}
	
	private void ClearMessage()
	{
		m_bottomMessageText.Text = string.Empty;
		m_largeMessageText.Text = string.Empty;
		
		m_backsplash.transform.parent.gameObject.SetActive(false);
	}

	private void ShowQueuedMessage()
	{
		if(m_arMessages.Count > 0)
		{
			// The ascending sort puts the lowest type value, which is the highest priority, first.
			// List.Sort is not stable, so messages of equal type may not come out in arrival
			// order.
			m_arMessages.Sort(delegate(SkateboardScoringMessage lhs, SkateboardScoringMessage rhs)
			{
				return lhs.Type.CompareTo(rhs.Type);
			});
			
			ShowMessage(m_arMessages[0]);
			m_arMessages.RemoveAt(0);
		}
		else
		{
			Debug.LogError("NO QUEUED MESSAGE TO SHOW!");
		}
	}
}
