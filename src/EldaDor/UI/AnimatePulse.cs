/*
 * Pulses this renderer's material color from its starting color to transparent black and back,
 * over a cycle of twice m_animateTime seconds.
 */
using UnityEngine;
namespace EldaDor.UI
{
    public class AnimatePulse : MonoBehaviour
    {
        public float m_animateTime = 1.0f;

        private Color m_baseColor;
        private Color m_targetColor;
        private float m_timeLeft;

        private void Awake()
        {
            // The timer runs from -m_animateTime up to +m_animateTime, and its absolute value
            // drives the blend, so with a time of 1 the color is fully base at -1 and 1 and fully
            // target at 0.
            m_timeLeft = -m_animateTime;

            m_baseColor = GetComponent<Renderer>().material.color;
            m_targetColor = new Color(Color.black.r, Color.black.g, Color.black.b, 0.0f);
        }

        private void Update()
        {
            if (GetComponent<Renderer>() == null || GetComponent<Renderer>().material == null)
            {
                return;
            }

            m_timeLeft += Time.deltaTime;
            if (m_timeLeft >= m_animateTime)
            {
                m_timeLeft = -m_animateTime;
            }

            float interpolationProgress = Mathf.Clamp01(Mathf.Abs(m_timeLeft) / m_animateTime);
            GetComponent<Renderer>().material.color = interpolationProgress * m_baseColor + ((1.0f - interpolationProgress) * m_targetColor);
        }
    }
}
