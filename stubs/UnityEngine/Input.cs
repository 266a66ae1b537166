// Stand-in for the Unity engine: Input and the on-screen keyboard, fed by the host (keys held for a time,
// text typed into the open keyboard, touches put on the screen for a frame). There are no joysticks here.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Return = 13, Pause = 19, Escape = 27, Space = 32,
		A = 97, D = 100, S = 115, W = 119,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, Menu = 319,
		JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333,
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly Dictionary<KeyCode, int> s_heldUntil = new Dictionary<KeyCode, int>();
		static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();

		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		static Touch[] s_touches = new Touch[0];
		static Touch[] s_nextTouches;

		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		public static string inputString { get; private set; } = "";
		public static bool anyKey { get { return s_held.Count > 0; } }

		/// <summary>The host presses a key and holds it for the given number of frames (at least one).</summary>
		public static void PressKey(KeyCode key, int frames)
		{
			s_heldUntil[key] = Time.frameCount + Mathf.Max(1, frames);
		}

		/// <summary>A fresh start: no key held, no touch coming.</summary>
		internal static void Reset()
		{
			s_heldUntil.Clear();
			s_held.Clear();
			s_nextTouches = null;
		}

		/// <summary>The host puts these touches on the screen for the next frame.</summary>
		public static void SetTouches(params Touch[] touches)
		{
			s_nextTouches = touches;
		}

		internal static void BeginFrame()
		{
			s_touches = s_nextTouches ?? new Touch[0];
			s_nextTouches = null;
			s_down.Clear();
			s_up.Clear();
			foreach (KeyCode k in s_heldUntil.Keys.ToList())
			{
				bool hold = s_heldUntil[k] >= Time.frameCount;
				if (hold && s_held.Add(k)) s_down.Add(k);
				if (!hold)
				{
					s_held.Remove(k);
					s_heldUntil.Remove(k);
					s_up.Add(k);
				}
			}
			inputString = s_down.Contains(KeyCode.Backspace) ? "\b" : s_down.Contains(KeyCode.Return) ? "\n" : "";
		}

		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
		/// <summary>A key by its engine name, e.g. "joystick button 0" or "escape".</summary>
		static KeyCode Named(string name)
		{
			KeyCode k;
			return System.Enum.TryParse(name.Replace("joystick button ", "JoystickButton").Replace(" ", ""), true, out k) ? k : KeyCode.None;
		}

		public static bool GetKey(string name) { return GetKey(Named(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Named(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(Named(name)); }
		public static float GetAxis(string axisName) { return 0f; }
		public static string[] GetJoystickNames() { return new string[0]; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static Touch GetTouch(int index) { return touches[index]; }
	}

	/// <summary>The secondary touch pad of one old phone; absent here.</summary>
	public static class AndroidInput
	{
		public static bool secondaryTouchEnabled { get { return false; } }
		public static int secondaryTouchWidth { get { return 0; } }
		public static int secondaryTouchHeight { get { return 0; } }
		public static int touchCountSecondary { get { return 0; } }
		public static Touch GetSecondaryTouch(int index) { return new Touch(); }
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable }

	/// <summary>The on-screen keyboard: the host's typed text goes into the one that is open, which is then done.</summary>
	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard s_open;

		public string text;
		public bool done;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
		{
			s_open = new TouchScreenKeyboard { text = text };
			return s_open;
		}

		/// <summary>Types into the open keyboard and closes it; false when none is open.</summary>
		public static bool Type(string text)
		{
			if (s_open == null || s_open.done) return false;
			s_open.text = text;
			s_open.done = true;
			return true;
		}
	}
}
