/*
 * Switches a toggle button between HOVER and NORMAL child looks. These children sit either
 * directly under the object or under a BTN_STATE child. Start sets the optional localized text and
 * the initial look. When m_canHover is set, Update checks each frame whether the mouse or any
 * touch is inside a screen rectangle. It then shows the matching look and sets the toggle button's
 * state to 1 for hover or 0 for normal. DetectIdleTouch records the current pointer positions so
 * that a pointer resting there is not counted as hovering.
 */
using UnityEngine;

public class UIToggleExtension : MonoBehaviour 
{
	private GameObject hoverGO;
	private GameObject normalGO;
	private UIStateToggleBtn m_stateBtn;

	[HideInInspector]public eButtonState state = eButtonState.None;
	public string localizedText = string.Empty;
	public bool m_canHover = false;

	private Rect m_hoverRect;

	private Vector2 m_idlePosition2 = Vector2.zero;
	private Vector3 m_idlePosition3 = Vector3.zero;

	// Use this for initialization
	void Awake () 
	{
		// The BTN_STATE layout is checked first; without it, HOVER and NORMAL must be direct
		// children.
		Transform t = this.transform.FindChild("BTN_STATE");
		if(t==null)
		{
			hoverGO = this.transform.FindChild("HOVER").gameObject;
			normalGO = this.transform.FindChild("NORMAL").gameObject;		
		}
		else
		{
			hoverGO = this.transform.FindChild("BTN_STATE/HOVER").gameObject;
			normalGO = this.transform.FindChild("BTN_STATE/NORMAL").gameObject;		
		}

		m_stateBtn = GetComponent<UIStateToggleBtn>();

		if(m_canHover)
		{
			// The rectangle is centred half a width to the right of the button's position and one
			// and a half heights below it. It is built with a null camera argument.
			m_hoverRect = GameUtil.CreateRectAroundUIShape(transform.position + new Vector3(m_stateBtn.width/2f,-m_stateBtn.height*1.5f,0),m_stateBtn.width,m_stateBtn.height, 1f, 1f, null);
		}


	}

	void OnDrawGizmos() {
		Gizmos.color = Color.green;
		// Draws only the bottom and left edges of the hover rectangle; without hovering enabled,
		// the rectangle stays all zero.
		Gizmos.DrawLine(new Vector3(m_hoverRect.x,m_hoverRect.y,0f), new Vector3(m_hoverRect.x+m_hoverRect.width,m_hoverRect.y,0f));
		Gizmos.DrawLine(new Vector3(m_hoverRect.x,m_hoverRect.y,0f), new Vector3(m_hoverRect.x,m_hoverRect.y+m_hoverRect.height,0f));
    }

	// Use this for initialization
	void Start () 
	{
		if(localizedText!=string.Empty)
		{
			normalGO.GetComponent<SpriteText>().Text = Language.Get(localizedText);
			hoverGO.GetComponent<SpriteText>().Text = Language.Get(localizedText);
		}

		if(state==eButtonState.Hover)
		{
			SetHover();
		}else
		{
			SetNormal();
		}
	}

	void Update()
	{
		bool isHover = false;
		if(m_canHover)
		{
			// The mouse counts only when it is inside the rectangle and not at the position
			// DetectIdleTouch recorded; touches are checked only when the mouse does not count.
			if(m_hoverRect.Contains(Input.mousePosition) && Input.mousePosition != m_idlePosition3)
			{
				isHover = true;
			}else
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					if(m_hoverRect.Contains(Input.touches[i].position) && Input.touches[i].position != m_idlePosition2)
					{
						isHover = true;
						break;
					}
				}
			}
			// Once a real hover is seen, the recorded idle positions are reset to zero.
			if (isHover)
			{
				m_idlePosition2 = Vector2.zero;
				m_idlePosition3 = Vector3.zero;
			}

			hoverGO.BroadcastMessage("Hide",!isHover,SendMessageOptions.DontRequireReceiver);
			normalGO.BroadcastMessage("Hide",isHover,SendMessageOptions.DontRequireReceiver);
			m_stateBtn.SetState(isHover?1:0);

		}
	}

	/// <summary>
	/// Records the mouse position and the first touch inside the rectangle, so that Update ignores
	/// those exact positions until a hover is detected again.
	/// </summary>
	public void DetectIdleTouch()
	{
		m_idlePosition3 = Input.mousePosition;

		for (int i = 0; i < Input.touchCount; i++)
		{
			if(m_hoverRect.Contains(Input.touches[i].position))
			{
				m_idlePosition2 = Input.touches[i].position;
				break;
			}
		}
	}

	public void SetNormal()
	{
		state = eButtonState.Normal;
		hoverGO.BroadcastMessage("Hide",true,SendMessageOptions.DontRequireReceiver);
		normalGO.BroadcastMessage("Hide",false,SendMessageOptions.DontRequireReceiver);
	}

	public void SetHover()
	{
		state = eButtonState.Hover;
		hoverGO.BroadcastMessage("Hide",false,SendMessageOptions.DontRequireReceiver);
		normalGO.BroadcastMessage("Hide",true,SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// An empty key leaves the text and localizedText unchanged.
	/// </summary>
	private void SetLocalizeTextByKey(string textKey)
	{
		if(textKey!=string.Empty)
		{
			localizedText = textKey;
			normalGO.GetComponent<SpriteText>().Text = Language.Get(textKey);
			hoverGO.GetComponent<SpriteText>().Text = Language.Get(textKey);
		}
	}

	/// <summary>
	/// Sets the same text on both looks without a language lookup.
	/// </summary>
	private void SetTextByForce(string text)
	{
		normalGO.GetComponent<SpriteText>().Text = text;
		hoverGO.GetComponent<SpriteText>().Text = text;
	}
}
