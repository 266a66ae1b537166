// Stand-in for the Unity engine: AnimationCurve, Hermite interpolation between keys, clamped outside them.
using System;

namespace UnityEngine
{
	public class AnimationCurve
	{
		private Keyframe[] m_keys = new Keyframe[0];

		public AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		/// <summary>A copy of the keys, sorted by time.</summary>
		public Keyframe[] keys
		{
			get { return (Keyframe[])m_keys.Clone(); }
			set
			{
				m_keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				Array.Sort(m_keys, (a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length { get { return m_keys.Length; } }

		public float Evaluate(float time)
		{
			int n = m_keys.Length;
			if (n == 0)
				return 0f;
			if (time <= m_keys[0].time)
				return m_keys[0].value;
			if (time >= m_keys[n - 1].time)
				return m_keys[n - 1].value;
			int i = 0;
			while (time >= m_keys[i + 1].time)
				i++;
			Keyframe k0 = m_keys[i];
			Keyframe k1 = m_keys[i + 1];
			// An infinite tangent makes a step.
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
				return k0.value;
			float dt = k1.time - k0.time;
			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * k0.value
				+ (s3 - 2f * s2 + s) * dt * k0.outTangent
				+ (-2f * s3 + 3f * s2) * k1.value
				+ (s3 - s2) * dt * k1.inTangent;
		}

		/// <summary>
		/// When timeStart equals timeEnd, this stub divides by zero and keeps two keys, unlike
		/// Unity, which returns a curve with a single key at timeStart.
		/// </summary>
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			// Equal start and end times give two keys at the same time here, unlike Unity, which
			// returns a single key.
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}
	}
}
