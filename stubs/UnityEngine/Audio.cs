// Stand-in for the Unity engine: audio. Nothing is heard; a source plays for its clip's length.
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		/// <summary>
		/// Kept only: nothing plays the source on Awake, unlike Unity.
		/// </summary>
		public bool playOnAwake = true;
		public bool bypassEffects;
		public bool bypassListenerEffects;
		public bool bypassReverbZones;
		public float spatialBlend;
		public AudioRolloffMode rolloffMode;
		float m_startTime = -1f;

		public bool isPlaying
		{
			get { return m_startTime >= 0f && clip != null && (loop || Time.time - m_startTime < clip.length); }
		}

		public void Play() { m_startTime = Time.time; }
		public void Stop() { m_startTime = -1f; }
	}
}
