/*
 * Base for serializable per-level camera effect settings; subclasses override ApplyEffect to
 * configure a camera, and the base version does nothing.
 */
using System;
using System.Xml.Serialization;
using Effects;
using SimpleJSON;
using UnityEngine;

namespace Effects
{
    [Serializable]
    public abstract class RRLevelEffectInfo
    {
        [SerializeField]
        private bool m_isEnabled = false;
        
        public bool IsEnabled
        {
            get
            {
                return m_isEnabled;
            }
        }

        public virtual void ApplyEffect(Camera effectCamera)
        {
            
        }
    }
}
