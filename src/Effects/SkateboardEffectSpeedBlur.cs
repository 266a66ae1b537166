/*
 * Serialized speed-blur settings for a level; applying them adds a SpeedBlur component to the
 * camera's GameObject and copies each field over, with mode choosing when the maximum blur is
 * targeted.
 */
using System;
using UnityEngine;

namespace Effects
{
    [Serializable]
    public class SkateboardEffectSpeedBlur : RRLevelEffectInfo
    {        
        [SerializeField]
        public bool extraBlur;
        [SerializeField]
        public Shader shader;
        [SerializeField]
        public SpeedBlur.eMode mode;
        /// <summary>
        /// Target used in inAir and grind modes while that state is off; it equals the maximum by
        /// default, so the blur target does not change between states.
        /// </summary>
        [SerializeField]
        public float minBlurAmount = 0.85f;
        [SerializeField]
        public float maxBlurAmount = 0.85f;
        [SerializeField]
        public float maxBlurSpeed = 20;
        
        public override void ApplyEffect(Camera effectCamera)
        {
            SpeedBlur blur = effectCamera.gameObject.AddComponent<SpeedBlur>();
            blur.shader = shader;
            blur.extraBlur = extraBlur;
            blur.minBlurAmount = minBlurAmount;
            blur.maxBlurAmount = maxBlurAmount;
            blur.maxBlurSpeed = maxBlurSpeed;
            blur.m_mode = mode;
        }
    }
}
