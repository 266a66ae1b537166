// Stand-in for the Unity engine: Debug writes to the console; the drawing helpers (Gizmos, GL, GUI,
// GUILayout) draw nothing, as there is no renderer.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>Set false to keep the game's plain log lines off the console (warnings and errors still show).</summary>
		public static bool showLogs = true;

		public static void Log(object message) { if (showLogs) Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("[warning] " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine("[error] " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Console.WriteLine("[exception] " + exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public static class GL
	{
		public const int LINES = 1;
		public static void Begin(int mode) { }
		public static void Color(Color c) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void End() { }
	}

	public static class GUI
	{
		public static bool Button(Rect position, string text) { return false; }
	}

	public static class GUILayout
	{
		public static bool Button(string text) { return false; }
		public static void Label(string text) { }
	}
}
