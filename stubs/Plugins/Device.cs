// Stand-in for the maker's device layer: screen size, scene loading and reachability from the engine, a machine-stable device id, a plain phone that is no TV.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace RRPlugin
{
	public static class RRScreen
	{
		public static int Width { get { return Screen.width; } }
		public static int Height { get { return Screen.height; } }
	}

	public static class RRApplication
	{
		public static string activeSceneName { get { return Application.loadedLevelName; } }
		public static NetworkReachability internetReachability { get { return Application.internetReachability; } }

		public static void LoadScene(string aSceneName)
		{
			Application.LoadLevel(aSceneName);
		}
	}

	public static class RRSystemInfo
	{
		private static string s_deviceUniqueIdentifier;

		/// <summary>SHA-1 of the machine and user name, as lower-case hex: the same on every run on this machine.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_deviceUniqueIdentifier == null)
				{
					byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
					s_deviceUniqueIdentifier = Convert.ToHexString(hash).ToLowerInvariant();
				}
				return s_deviceUniqueIdentifier;
			}
		}

		/// <summary>Major version of the operating system this runs on.</summary>
		public static int GetOSVersion()
		{
			return Environment.OSVersion.Version.Major;
		}
	}

	/// <summary>Platform checks: this is neither a TV nor a large device.</summary>
	public static class RREtcetera
	{
		public static bool IsAmazonFireTV()
		{
			return false;
		}

		public static bool IsAmazonTV()
		{
			return false;
		}

		public static bool IsGoogleTV()
		{
			return false;
		}

		public static bool isLargeDevice()
		{
			return false;
		}
	}

	/// <summary>Device-model table: the current device is a plain phone with no TV overscan.</summary>
	public class RRDeviceDatabase
	{
		public static RRDeviceDatabase Instance { get; } = new RRDeviceDatabase();

		public DeviceDefinition CurrentDefinition { get; } = new DeviceDefinition();

		public class DeviceDefinition
		{
			public bool HasOverscan()
			{
				return false;
			}
		}
	}
}

namespace RR_BuildInfo
{
	/// <summary>Build information the maker's build generated: the version of this build.</summary>
	public class RRBuildInfo
	{
		private static readonly RRBuildInfo s_info = new RRBuildInfo();

		public string GameVersion { get { return "1.0"; } }

		public static RRBuildInfo GetInfo()
		{
			return s_info;
		}
	}
}
