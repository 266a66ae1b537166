// Stand-in for the Unity engine: Time, driven by the frame loop with a fixed frame step so runs repeat.
namespace UnityEngine
{
	public static class Time
	{
		/// <summary>Real seconds per frame of the loop (30 frames a second).</summary>
		public const float frameStep = 1f / 30f;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get { return time - s_levelLoadTime; } }
		public static int frameCount { get; private set; }

		static float s_levelLoadTime;

		internal static void Advance()
		{
			frameCount++;
			deltaTime = frameStep * timeScale;
			time += deltaTime;
			unscaledTime += frameStep;
			realtimeSinceStartup += frameStep;
		}

		internal static void LevelLoaded() { s_levelLoadTime = time; }

		internal static void Restart()
		{
			timeScale = 1f;
			deltaTime = 0f;
			time = 0f;
			s_levelLoadTime = 0f;
		}
	}
}
