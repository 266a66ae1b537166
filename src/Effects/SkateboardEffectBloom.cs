/*
 * Holds serialized bloom settings for a level and, when applied, adds a new BloomOptimized
 * component to the given camera's GameObject and copies each setting onto it.
 */
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Effects
{
    [Serializable]
    public class SkateboardEffectBloom : RRLevelEffectInfo
    {    
        [SerializeField]
        private BloomOptimized.Resolution resolution = BloomOptimized.Resolution.Low;
        [SerializeField]
        public BloomOptimized.BlurType blurType = BloomOptimized.BlurType.Standard;
        [SerializeField]
        public Shader fastBloomShader = null;
        /// <summary>
        /// The Range attributes only bound the inspector sliders; values set from code are copied
        /// across without limits.
        /// </summary>
        [SerializeField, Range(0f, 1.5f)]
        public float threshold = 0.47f;
        [Range(0f, 2.5f), SerializeField]
        public float intensity = 0.52f;
        [SerializeField, Range(0.25f, 5.5f)]
        public float blurSize = 1.85f;
        [Range(1, 4), SerializeField]
        public int blurIterations = 2;

        public override void ApplyEffect(Camera effectCamera)
        {
            // AddComponent creates a new component on every call, so applying twice to one camera
            // leaves two bloom components on it.
            BloomOptimized bloom = effectCamera.gameObject.AddComponent<BloomOptimized>();
            bloom.fastBloomShader = fastBloomShader;	
            bloom.threshold = threshold;
            bloom.intensity = intensity;
            bloom.blurSize = blurSize;
            bloom.resolution = resolution;
            bloom.blurIterations = blurIterations;		
            bloom.blurType = blurType;	
        }
    }
}
