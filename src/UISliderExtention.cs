/*
 * Makes a slider respond directly to where the finger or mouse is inside a screen-space rectangle
 * around it. Update does the setup once the slider's knob exists and registers the slider input
 * delegate. Each frame after that, it maps the pointer's x position inside the rectangle to a
 * value from 0 to 1. Optional named callbacks on m_scriptToCall receive the slider value on begin,
 * move and release. m_hasValue records that this component set a value during the current gesture,
 * and the release path clears it.
 */
using UnityEngine;

public class UISliderExtention : MonoBehaviour
{
    private MonoBehaviour m_scriptToCall = null;
    private string m_methodToCallOnRelease = string.Empty;
    private string m_methodToCallOnMove = string.Empty;
    private string m_methodToCallOnBegan = string.Empty;
    private UISlider m_slider = null;
    private bool m_initialized = false;
    private bool m_hasValue = false;
    private Camera m_uiCamera = null;
    /// <summary>
    /// Holds screen pixel coordinates once set up; until then it is a 1x1 rectangle at the origin.
    /// </summary>
    private Rect m_touchRect = new Rect(0f, 0f, 1f, 1f);

    public string CallbackOnBegan { set { m_methodToCallOnBegan = value; } }
    public string CallbackOnRelease { set { m_methodToCallOnRelease = value; } }
    public string CallbackOnMove { set { m_methodToCallOnMove = value; } }
    public MonoBehaviour ScriptTocall { set { m_scriptToCall = value; } }
    public UISlider Slider { get { return m_slider; } }

    void Awake()
    {
        m_slider = gameObject.GetComponent<UISlider>();
        // Needs a scene object named UICamera that has a Camera component.
        m_uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
    }

    void Update()
    {
        // Setup is retried every frame until the slider reports a knob, and the delegate is added
        // only once.
        if (m_initialized == false)
        {
            UIScrollKnob knob = m_slider.GetKnob();
            if (knob == null)
            {
                return;
            }

            Vector3 sliderPosition = transform.position;
            // The centre is half a width to the right of the slider's position and half a height
            // below it. For example, position (0, 0), width 4 and height 1 give (2, -0.5).
            Vector3 touchCenterPosition = new Vector3(sliderPosition.x + (m_slider.width / 2f), sliderPosition.y - (m_slider.height / 2f), sliderPosition.z);

            m_touchRect = GameUtil.CreateRectAroundUIShape(touchCenterPosition, m_slider.width, m_slider.height,
                1f, 2f, m_uiCamera);

            m_initialized = true;
            m_slider.AddInputDelegate(this.OnInputChange);
        }


        // Check touches.
        if (Input.touchCount > 0)
        {
			Vector2 touchPosition = Vector2.zero;
            Touch touch = Input.GetTouch(0);
            touchPosition = touch.position;

            if (m_touchRect.Contains(touchPosition))
            {
				// Example: with a rectangle x of 100 and width 200, a touch at x 150 gives 50 /
				// 200 = 0.25.
				float localTouchPositionX = touchPosition.x - m_touchRect.x;
			
                if ((localTouchPositionX >= 0f) && (localTouchPositionX <= m_touchRect.width))
                {
					float normalizedTouchPositionX = localTouchPositionX / m_touchRect.width;
					
                    m_slider.Value = normalizedTouchPositionX;
					m_hasValue = true;
                }

				// The begin and move callbacks are sent only while the touch is inside the
				// rectangle.
				if (touch.phase == TouchPhase.Began)
				{
					if ((m_scriptToCall != null) && 
					    (m_methodToCallOnBegan != string.Empty))
					{
						m_scriptToCall.SendMessage(m_methodToCallOnBegan, m_slider.Value, SendMessageOptions.DontRequireReceiver);
					}
				}
				else if (touch.phase == TouchPhase.Moved)
				{
					if ((m_scriptToCall != null) && 
					    (m_methodToCallOnMove != string.Empty))
					{
						m_scriptToCall.SendMessage(m_methodToCallOnMove, m_slider.Value, SendMessageOptions.DontRequireReceiver);
					}
				}
			}

			// The touch can end anywhere on screen, and the release callback still fires if this
			// gesture set a value.
			if ((touch.phase == TouchPhase.Ended) ||
			    (touch.phase == TouchPhase.Canceled))
			{
				if (m_hasValue == true)
				{
					OnSliderValue();
				}
			}
		}
		else if (Input.anyKey)
		{
			if (Input.GetMouseButton(0))
			{
				Vector3 mousePosition = Input.mousePosition;
				if (m_touchRect.Contains(mousePosition))
				{
					float localTouchPositionX = mousePosition.x - m_touchRect.x;
					if ((localTouchPositionX >= 0f) && (localTouchPositionX <= m_touchRect.width))
					{
						float normalizedTouchPositionX = localTouchPositionX / m_touchRect.width;
						
						// The mouse path also stores the value as the slider's default value; the
						// touch path does not.
						m_slider.defaultValue = normalizedTouchPositionX;
                        m_slider.Value = normalizedTouchPositionX;
						m_hasValue = true;
					}

					if ((m_hasValue == true) &&
					    (m_scriptToCall != null) && 
					    (m_methodToCallOnMove != string.Empty))
					{
						m_scriptToCall.SendMessage(m_methodToCallOnMove, m_slider.Value, SendMessageOptions.DontRequireReceiver);
					}
				}
			}

			// This runs after the value was set in the same frame, so the begin callback receives
			// the position just clicked.
			if (Input.GetMouseButtonDown(0))
			{
				if ((m_hasValue == true) &&
				    (m_scriptToCall != null) && 
				    (m_methodToCallOnBegan != string.Empty))
				{
					m_scriptToCall.SendMessage(m_methodToCallOnBegan, m_slider.Value, SendMessageOptions.DontRequireReceiver);
				}
			}

		}
		else if (Input.GetMouseButtonUp(0))
		{
			if (m_hasValue == true)
			{
				OnSliderValue();
            }
        }
    }

    private void ChangeSliderValueBy(float valueBy)
    {
        float sliderValue = m_slider.Value + valueBy;
        // The result stays within 0.01 to 0.99. For example, 0.95 + 0.1 becomes 0.99, and the
        // release callback then receives that value.
        sliderValue = Mathf.Clamp(sliderValue, 0.01f, 0.99f);
        m_slider.Value = sliderValue;

        if (m_scriptToCall != null && m_methodToCallOnRelease != string.Empty)
        {
            m_scriptToCall.SendMessage(m_methodToCallOnRelease, m_slider.Value, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void OnInputChange(ref POINTER_INFO ptr)
    {
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			// Update already sends the begin callback for a press inside the touch rectangle.
			if ((m_scriptToCall != null) && (m_methodToCallOnBegan != string.Empty) && !m_touchRect.Contains(ptr.devicePos))
			{
				m_scriptToCall.SendMessage(m_methodToCallOnBegan, m_slider.Value, SendMessageOptions.DontRequireReceiver);
			}
		}
		else if ((ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) || (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE))
		{
			m_hasValue = false;
			if (m_scriptToCall != null && m_methodToCallOnRelease != string.Empty)
			{
				m_scriptToCall.SendMessage(m_methodToCallOnRelease, m_slider.Value, SendMessageOptions.DontRequireReceiver);
			}
		}
    }

	private void OnSliderValue()
	{
		m_hasValue = false;
		if (m_scriptToCall != null && m_methodToCallOnRelease != string.Empty)
		{
			m_scriptToCall.SendMessage(m_methodToCallOnRelease, m_slider.Value, SendMessageOptions.DontRequireReceiver);
		}
		
		Debug.Log("OnSliderValue.Value -> " + m_slider.Value);
	}
}
