/*
 * Drives one sprite text through a cycle of hidden, sliding in from the left, shown, and fading
 * back to hidden. Callers set State to start a step and call Update every frame. The State setter
 * runs the matching Init method before it stores the new state, so each Init method still sees the
 * state being left. All instances share s_maxWidth, so every slider starts the same distance left
 * of its rest place. When the quality setting turns UI animations off, the slide and the fade are
 * skipped and the text is just shown or hidden.
 */
using UnityEngine;

public class SnowboardScoringComboSlider {

    #region Constants
    private const float c_leftOffsetMult = 2.0f;
    private const float c_slideInTime = 0.2f;
    private const float c_fadeTime = 0.2f;
    #endregion
    #region Variables
    /// <summary>
    /// Widest text width passed to any constructor so far. It only grows, so a later, wider slider
    /// moves the start point of every instance further left.
    /// </summary>
    private static float s_maxWidth = 0;
    private bool m_canSlide = true;

    public float LastActiveInit;
    public float LastActiveTime;
    private eState m_state = eState.None;
    private SpriteText m_text;
    private RRTextController m_rrtext;
    private float m_timeCnt;
    private Vector3 m_initPosition = Vector3.zero;
    private Vector3 m_forcedOffset = Vector3.zero;
    /// <summary>
    /// WIDTH_RATIO at construction. Slide positions scale x by the current ratio over this one: a
    /// ratio of 1.0 then and 1.25 now turns x=100 into 125.
    /// </summary>
    private float m_initRatio = 1;
    private Color m_initColor = Color.white;
    #endregion
    #region Constructors
    public SnowboardScoringComboSlider(SpriteText text, bool canSlide)
    {
        m_text = text;
        m_canSlide = canSlide;

        m_initPosition = m_text.transform.position;
        m_initRatio = CONST.WIDTH_RATIO;

        m_initColor = text.GetComponent<Renderer>().material.color;

        s_maxWidth = Mathf.Max(s_maxWidth, m_text.TotalWidth);

        m_rrtext = text.gameObject.GetComponent<RRTextController>();

        RRCore.Instance.onScreenResize += OnScreenResize;
    }
    ~SnowboardScoringComboSlider()
    {
        RRCore.Instance.onScreenResize -= OnScreenResize;
    }
    #endregion
    #region Properties
    public static bool HasUIAnimations
    {
        get
        {
            return SkateboardQualitySettings.Instance.GetCurrentQuality().UIAnimations.GetValue();
        }
    }
    public Vector3 ForcedOffset
    {
        set { m_forcedOffset = value; }
    }
    public eState State { 
        get{return m_state;}
        // The Init step runs before m_state changes, and InitSlidingIn and InitFade rely on this
        // to check which state they come from.
        set {
            switch (value)
            {
                case eState.None:       InitNone(); break;
                case eState.SlidingIn:  InitSlidingIn(); break;
                case eState.Active:     InitActive(); break;
                case eState.Fade:       InitFade(); break;
            }
            m_state = value;
        }
       }
    public enum eState { None, SlidingIn, Active, Fade, qty}
    #endregion

    #region Instance Methods
    /// <summary>
    /// From SlidingIn the text passes through Active first, so it snaps to its rest place and
    /// InitFade sees Active. None and Fade are left as they are.
    /// </summary>
    public void ForceClear()
    {
        switch (m_state)
        {
            case eState.Active: 
                State = eState.Fade;
                break;
            case eState.SlidingIn: 
                State = eState.Active;
                State = eState.Fade;
                break;
        }
    }
    public void Update()
    {
        switch (m_state)
        {
            case eState.None: UpdateNone(); break;
            case eState.SlidingIn: UpdateSlidingIn(); break;
            case eState.Active: UpdateActive(); break;
            case eState.Fade: UpdateFade(); break;
        }
    }

    private void OnScreenResize()
    {
        UpdateNone();   
    }

    private Vector3 GetNonePosition()
    {
        // The rest position is moved left by twice the widest text, plus the forced offset. With
        // s_maxWidth at 150, the start point is 300 units left.
        return m_initPosition - new Vector3(s_maxWidth * c_leftOffsetMult, 0, 0) + m_forcedOffset;
    }

    #region eState.None
    private void InitNone()
    {
        // With animations on, the text is parked at the start point and set back to full colour,
        // so the next show starts opaque. With animations off, it waits at its rest place.
        if (HasUIAnimations)
        {
            if (m_canSlide)
            {
                m_text.transform.position = GetNonePosition();
            }

            SetColor(m_initColor);
        }
        else
        {
            m_text.transform.position = m_initPosition + m_forcedOffset;
        }

        m_text.gameObject.SetActive(false);
    }
    private void UpdateNone() { }
    #endregion
    #region eState.SlidingIn
    private void InitSlidingIn()
    {
        if (m_state != eState.None)
        {
            Debug.LogWarning("How can it slide without being none?");
        }

        m_timeCnt = 0;
    }
    private void UpdateSlidingIn()
    {
        if (HasUIAnimations)
        {
            m_timeCnt += Time.deltaTime;
            // Elapsed time is divided by 0.2 s times timeScale. At timeScale 1, after 0.1 s the
            // ratio is 0.5, halfway from the start point to the rest place.
            float ratio = m_timeCnt / (c_slideInTime * Time.timeScale);

            if (ratio >= 1)
            {
                State = eState.Active;
            }
            else
            {

                if (m_canSlide)
                {
                    m_text.transform.position = (1 - ratio) * GetNonePosition()
                                            + m_initPosition * ratio
                                            + m_forcedOffset;

                    // Rescales x for any width-ratio change since construction.
                    m_text.transform.position = new Vector3(
                        m_text.transform.position.x * (CONST.WIDTH_RATIO / m_initRatio),
                        m_text.transform.position.y, 
                        m_text.transform.position.z);
                }
            }

            // Runs on every frame of the slide, so the text first appears already placed.
            m_text.gameObject.SetActive(true);
        }
        else
        {
            State = eState.Active;
        }
    }
    #endregion
    #region eState.Active
    private void InitActive()
    {
        // With animations on, this restores full colour after an earlier fade and puts the text
        // exactly at rest. With animations off, SlidingIn did nothing, so the text is made visible
        // here.
        if (HasUIAnimations)
        {
            SetColor(m_initColor);

            if (m_canSlide)
            {
                m_text.transform.position = m_initPosition + m_forcedOffset;

                m_text.transform.position = new Vector3(
                    m_text.transform.position.x * (CONST.WIDTH_RATIO / m_initRatio), 
                    m_text.transform.position.y,
                    m_text.transform.position.z);
            }
        }
        else
        {
            m_text.gameObject.SetActive(true);
        }
    }
    private void UpdateActive() { }
    #endregion
    #region eState.Fade
    private void InitFade()
    {
        if (m_state != eState.Active)
        {
            Debug.LogWarning("How can it fade without being active?");
        }

        m_timeCnt = 0;
    }
    private void UpdateFade()
    {
        if (HasUIAnimations)
        {
            m_timeCnt += Time.deltaTime;
            // Alpha falls from 1 to 0 as the ratio grows. At a ratio of 0.25, alpha is 0.75.
            float ratio = m_timeCnt / (c_fadeTime * Time.timeScale);

            if (ratio >= 1)
            {
                // Alpha is forced to exactly 0 before the switch to None, since the last frame's
                // ratio can pass 1.
                SetColor(new Color(m_initColor.r, m_initColor.g, m_initColor.b, 0));   
                State = eState.None;
            }
            else
            {   
                SetColor(new Color(m_initColor.r, m_initColor.g, m_initColor.b, (1 - ratio)));
            }
        }
        else
        {
            m_text.gameObject.SetActive(false);
            State = eState.None;
        }
    }
    #endregion

    private void SetColor(Color color)
    {
        // The shader colour and the optional RRTextController colour are set together, so both
        // parts of the text fade in step.
        m_text.GetComponent<Renderer>().material.SetColor("_Color", color);

        if (m_rrtext != null)
        {
            m_rrtext.SetColor(color);
        }
    }
    #endregion
}
