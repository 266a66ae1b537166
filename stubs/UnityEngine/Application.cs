// Stand-in for the Unity engine: Application, Screen and the device/quality settings, fed by the host.
using System;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isWebPlayer { get { return false; } }
		public static RuntimePlatform platform = RuntimePlatform.Android;
		/// <summary>The in-process stand-ins of the game's servers answer, so the network counts as reachable.</summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate = 30;
		public static string loadedLevelName { get; internal set; } = "";

		public static void LoadLevel(string name) { Engine.LoadScene(name); }

		/// <summary>No browser here: the address is written to the console.</summary>
		public static void OpenURL(string url) { Console.WriteLine("[open url] " + url); }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static int sleepTimeout;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Generic Phone"; } }
		public static bool supportsRenderTextures { get { return true; } }
	}

	public static class Security
	{
		public static bool PrefetchSocketPolicy(string ip, int atPort, int timeout) { return true; }
	}

	public static class QualitySettings
	{
		public static int antiAliasing;
		public static int masterTextureLimit;
	}

	public static class RenderSettings
	{
		public static bool fog;
	}
}
