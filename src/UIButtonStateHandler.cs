/*
 * Shows, under a button, only the objects configured for its current control state. It refreshes
 * on Start, on enable and on every state change the button reports, subscribing while enabled and
 * unsubscribing when disabled.
 */
using UnityEngine;
using System;

public class UIButtonStateHandler : MonoBehaviour
{
    [SerializeField] private UIButton m_parentButton;
	[SerializeField] private UIButtonStateParams[] m_buttonStates;
	
	void Start ()
	{
		UpdateStates();
	}
	
	void OnEnable()
    {
        if (m_parentButton != null)
        {
            m_parentButton.OnStateChanged += OnButtonStateChanged;
        }

        UpdateStates();
    }

    void OnDisable()
    {
        if (m_parentButton != null)
        {
            m_parentButton.OnStateChanged -= OnButtonStateChanged;
        }
    }

    private void UpdateStates()
    {
        if (m_buttonStates != null && m_parentButton != null)
        {
            foreach (UIButtonStateParams state in m_buttonStates)
            {
                // Each object is active only while its configured state equals the button's
                // current state; several entries may share one state.
                state.GameObject.SetActive(state.ControlState == m_parentButton.controlState);
            }
        }
    }

    void OnButtonStateChanged(UIButton.CONTROL_STATE aControlState)
    {
        UpdateStates();
    }

    /// <summary>
    /// One serialized pairing of a control state with the object shown in that state, read-only
    /// from code.
    /// </summary>
    [Serializable]
    public class UIButtonStateParams
    {
        [SerializeField] private UIButton.CONTROL_STATE m_controlState;
        [SerializeField] private GameObject m_gameObject;

        public UIButton.CONTROL_STATE ControlState
        {
            get { return m_controlState; }
        }

        public GameObject GameObject
        {
            get { return m_gameObject; }
        }
    }
}
