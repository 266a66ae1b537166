/*
 * Camera image effect that blends each rendered frame into a persistent accumulation texture to
 * give motion-trail blur. LateUpdate picks a target strength from the mode and the SkatingEngine
 * found in Start, restarting a state timer whenever the target changes. OnRenderImage scales that
 * target by camera speed relative to maxBlurSpeed and blits the frame through the material into
 * the accumulation texture and on to the screen. OnDisable destroys the accumulation texture, so
 * it is recreated on the next render.
 */
using UnityEngine;

namespace Effects
{
    [AddComponentMenu("Image Effects/Blur/Motion Blur (Color Accumulation)")]
    [RequireComponent(typeof(Camera))]
    public class SpeedBlur : ImageEffectBase
    {
        /// <summary>
        /// Seconds for the normalized state time to reach 1 after entering the blurred state (ease
        /// in) or leaving it (ease out).
        /// </summary>
        private const float c_easeInTime = 2;
        private const float c_easeOutTime = 1;

        public enum eMode
        {
            always,
            inAir,
            grind
        }

        public float minBlurAmount = 0.0f;
        public float maxBlurAmount = 0.85f;

        public float maxBlurSpeed = 20;
        public bool extraBlur = false;
        Vector3 previousPosition = Vector3.zero;
        /// <summary>
        /// Looked up once in Start; the inAir and grind modes read it every frame, so they need a
        /// SkatingEngine in the scene.
        /// </summary>
        private SkatingEngine m_skatingEngine;

        public eMode m_mode;
        private RenderTexture accumTexture;
        private float m_blurAmount;
        private float m_blurTarget;
        private float m_stateTime;
        private float m_stateNormTime;

        protected override void Start()
        {
            // Without render texture support the effect turns itself off before base setup and
            // before caching the position or the skating engine.
            if (!SystemInfo.supportsRenderTextures)
            {
                Debug.LogError("RenderTextures not supported");
                enabled = false;
                return;
            }
            base.Start();
            // Seeds the last position so the first frame's speed is not measured from the world
            // origin.
            previousPosition = transform.position;
            m_skatingEngine = FindObjectOfType<SkatingEngine>();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            DestroyImmediate(accumTexture);
        }

        void LateUpdate()
        {
            float blurTarget = 0;
            switch (m_mode)
            {
                case eMode.always:
                    blurTarget = maxBlurAmount;
                    break;

                case eMode.inAir:
                    blurTarget = (m_skatingEngine.inAir) ? maxBlurAmount : minBlurAmount;
                    break;

                case eMode.grind:
                    blurTarget = (m_skatingEngine.IsGrind) ? maxBlurAmount : minBlurAmount;
                    break;
            }

            // Comparing with last frame's target restarts the timer only on a switch, for example
            // when landing from a jump in inAir mode.
            if (!Mathf.Approximately(blurTarget, m_blurTarget))
            {
                m_stateTime = 0;
            }

            m_blurTarget = blurTarget;
            m_stateTime += Time.deltaTime;

            float normTime = 0;
            switch (m_mode)
            {
                case eMode.always:
                    normTime = 0;
                    break;

                case eMode.inAir:
                    normTime = (m_skatingEngine.inAir) ? c_easeInTime : c_easeOutTime;
                    break;

                case eMode.grind:
                    normTime = (m_skatingEngine.IsGrind) ? c_easeInTime : c_easeOutTime;
                    break;
            }

            // The always mode gives 0 here and counts as fully settled. Example: inAir, 1 s after
            // takeoff gives 1 / 2 = 0.5; after landing the 1 s ease-out reaches 1 after one
            // second.
            if (!Mathf.Approximately(normTime, 0))
            {
                m_stateNormTime = Mathf.Clamp01(m_stateTime / normTime);
            }
            else
            {
                m_stateNormTime = 1;
            }
        }

        // Called by camera to apply image effect
        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // Pass through when no blur is wanted, avoids a black screen during end scenes
            // when the device is low on memory and fails to render the texture
            if (Mathf.Approximately(m_blurAmount, 0) && Mathf.Approximately(m_blurTarget, 0))
            {
                // Copying the frame into an existing history keeps it current, so blur that starts
                // later blends from a recent image.
                if (accumTexture != null)
                {
                    Graphics.Blit(source, accumTexture);
                }
                Graphics.Blit(source, destination);
                return;
            }

            // Create the accumulation texture
            if (accumTexture == null || accumTexture.width != source.width || accumTexture.height != source.height)
            {
                DestroyImmediate(accumTexture);
                accumTexture = new RenderTexture(source.width, source.height, 0);
                accumTexture.hideFlags = HideFlags.HideAndDontSave;
                Graphics.Blit(source, accumTexture);
            }

            if (extraBlur)
            {
                // Round-tripping the history through a quarter-size temporary softens it; the
                // temporary is released within the same frame.
                RenderTexture blurbuffer = RenderTexture.GetTemporary(source.width / 4, source.height / 4, 0);
                accumTexture.MarkRestoreExpected();
                Graphics.Blit(accumTexture, blurbuffer);
                Graphics.Blit(blurbuffer, accumTexture);

                
                RenderTexture.ReleaseTemporary(blurbuffer);
            }

            // Mathf.Lerp clamps its factor, so blur grows with speed until maxBlurSpeed units per
            // second. Example: 0.25 units in 0.025 s is 10 u/s, and 10 / 20 = 0.5, so a 0.85
            // target gives 0.425. A zero delta time keeps the previous amount and avoids dividing
            // by zero.
            m_blurAmount = Time.deltaTime > 0 ? Mathf.Lerp(0, m_blurTarget, ((transform.position - previousPosition).magnitude / maxBlurSpeed) / Time.deltaTime) : m_blurAmount;
            previousPosition = transform.position;

            material.SetTexture("_MainTex", accumTexture);
            material.SetFloat("_BlurAmmount", m_blurAmount);

            accumTexture.MarkRestoreExpected();
            // The blended result is written back into the history and then shown, so the same
            // texture feeds the next frame's blend.
            Graphics.Blit(source, accumTexture, material);

            accumTexture.MarkRestoreExpected();
            Graphics.Blit(accumTexture, destination);
        }
    }
}
