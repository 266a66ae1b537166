// Stand-in for the Unity engine: legacy animation. Nothing moves; a clip plays for its length at its speed.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	public class AnimationState
	{
		internal float m_startTime = -1f;
		public AnimationClip clip;
		public float speed = 1f;
		public int layer;
		public WrapMode wrapMode;
		public float length { get { return clip.length; } }

		public float time
		{
			// Elapsed time times the current speed: changing speed mid-play rescales all the time
			// so far, where Unity changes only the rate from then on.
			get { return m_startTime < 0f ? 0f : (Time.time - m_startTime) * speed; }
			set { m_startTime = Time.time - value / (speed == 0f ? 1f : speed); }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
	}

	/// <summary>States are made on first use, each with a clip of one second unless the view names another length.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
		AnimationState m_current;
		public AnimationClip clip;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!m_states.TryGetValue(name, out s))
				{
					s = new AnimationState { clip = new AnimationClip { name = name } };
					m_states[name] = s;
				}
				return s;
			}
		}

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			m_current = this[animation];
			m_current.time = 0f;
			return true;
		}

		/// <summary>
		/// fadeLength is ignored: the new state starts at once, while Unity blends into it over
		/// that time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength = 0.3f) { Play(animation); }

		public void Stop()
		{
			if (m_current != null) m_current.m_startTime = -1f;
			m_current = null;
		}

		public bool IsPlaying(string name) { return m_current != null && m_current == this[name] && Playing(m_current); }

		public bool isPlaying { get { return m_current != null && Playing(m_current); } }

		public IEnumerator GetEnumerator() { return new List<AnimationState>(m_states.Values).GetEnumerator(); }

		static bool Playing(AnimationState s) { return s.m_startTime >= 0f && (s.wrapMode == WrapMode.Loop || s.time < s.length); }
	}

	public class ParticleSystem : Component
	{
		bool m_playing;
		public bool isPlaying { get { return m_playing; } }
		public void Play() { m_playing = true; }
		public void Stop() { m_playing = false; }
	}
}
