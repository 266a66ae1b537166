/*
 * Keeps a UIButton's NORMAL and HOVER child objects in step with the button, so only the one
 * matching its state is active, and fills both with the text localized from localizedText. It can
 * also replace the button's hit area, either through customCollider or with a rectangle built from
 * bottomLeft and size, which OnDrawGizmos outlines in the editor.
 */
using UnityEngine;

public class UIButtonExtention : MonoBehaviour
{
	public bool IsToggle;
	public bool useChildBLCollider;
	public Transform bottomLeft = null;
	public Vector2 size;
	public string localizedText = string.Empty;

	private UIButton button = null;
	private GameObject hoverGO = null;
	private GameObject normalGO = null;
	
	eButtonState state = eButtonState.None;

	public void UpdateLocalizedText()
	{
		if(normalGO != null && localizedText != string.Empty)
		{
			normalGO.GetComponent<SpriteText>().Text = Language.Get(localizedText);
		}
		
		if(hoverGO != null && localizedText != string.Empty)
		{
			hoverGO.GetComponent<SpriteText>().Text = Language.Get(localizedText);
		}
	}

	private void Awake()
	{
		button = this.GetComponent<UIButton>();
		
		// HOVER and NORMAL are either direct children or sit under BTN_STATE. Both must exist,
		// since UpdateGraphics uses them without checks.
		Transform btnState = transform.FindChild("BTN_STATE");
		
		if(btnState == null)
		{
			hoverGO = this.transform.FindChild("HOVER").gameObject;
			normalGO = this.transform.FindChild("NORMAL").gameObject;
		}
		else
		{
			hoverGO = transform.FindChild("BTN_STATE/HOVER").gameObject;
			normalGO = transform.FindChild("BTN_STATE/NORMAL").gameObject;
		}
		
		UpdateLocalizedText();
		
		// useChildBLCollider wins over bottomLeft when both are set.
		if(useChildBLCollider)
		{
            button.customCollider = true;
		}
		else if(bottomLeft != null)
		{
			float y = bottomLeft.localPosition.y;
			float x = bottomLeft.localPosition.x;
			
			button.overridenRect = new Rect(x,y,size.x,size.y);
			button.overrideCollider = true;
		}
	}
	
	void OnDrawGizmos()
	{
		if(bottomLeft == null)
		{
			return;
		}
		
		Gizmos.color = Color.green;

		// The four rays draw the rectangle's outline in world space, with bottomLeft.position as
		// its lower-left corner.
		Gizmos.DrawRay(bottomLeft.position, Vector3.right * size.x);
		Gizmos.DrawRay(bottomLeft.position, Vector3.up * size.y);
		Gizmos.DrawRay(bottomLeft.position + (Vector3.up * size.y), Vector3.right * size.x);
		Gizmos.DrawRay(bottomLeft.position + (Vector3.right * size.x), Vector3.up * size.y);
	}

	// Use this for initialization
	void Start() 
	{
		if(state == eButtonState.None)
		{
			SetNormal();
		}
	}
	
	void OnEnable()
	{	
		// OnEnable follows Awake, so on first enable the references exist and state is None, which
		// selects normal. Later enables redraw the state that was kept.
		if(hoverGO != null && normalGO != null && state == eButtonState.None)
		{
			SetNormal();
		}
		else
		{
			UpdateGraphics();
		}
	}
	
	public void SetNormal()
	{
		state = eButtonState.Normal;
		UpdateGraphics();
	}
	
	public void SetHover()
	{
		state = eButtonState.Hover;
		UpdateGraphics();
	}
	
	
	// Update is called once per frame
	void Update () 
	{
		if(button != null)
		{
			// Each frame the graphics mirror the UIButton: NORMAL shows the normal child, and
			// every other control state shows hover.
			if(button.controlState == UIButton.CONTROL_STATE.NORMAL)
		    {
		        SetNormal();   
		    }
		    else
		    {
		        SetHover();
		    }
		}
	}
	
	private void UpdateGraphics()
	{
		// In state None both children are inactive.
		hoverGO.SetActive(state == eButtonState.Hover);
		
		normalGO.SetActive(state == eButtonState.Normal);
	}
	
	//this is use for dynamic item like Challenge SP
	//always use this function for new item with new text, do not use Text = 
	private void SetLocalizeTextByKey(string textKey)
	{
		// An empty key leaves both the text and localizedText unchanged.
		if(textKey != string.Empty)
		{
			localizedText = textKey;
			normalGO.GetComponent<SpriteText>().Text = Language.Get(textKey);
			hoverGO.GetComponent<SpriteText>().Text = Language.Get(textKey);
		}
	}

	//Do not use this, unless the text must be set by force
	//Eg: Checkbox that can be either "ON" or "OFF"
	public void SetTextByForce(string text)
	{
		localizedText = string.Empty;
		normalGO.GetComponent<SpriteText>().Text = text;
		hoverGO.GetComponent<SpriteText>().Text = text;
	}
	
}
