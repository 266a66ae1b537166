// Stand-in for the maker's native plugin facade (RRPlugins) and its small services: analytics logs to the console, alerts log, no spinner, permissions granted, no store page.
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using RRMediation;

namespace RRPlugin
{
	public class RRPlugins
	{
		private static RRPlugins s_instance;

		public static RRPlugins GetInstance()
		{
			if (s_instance == null)
			{
				s_instance = new RRPlugins();
			}
			return s_instance;
		}

		public RRActivityView ActivityView { get; } = new RRActivityView();
		public RRAlert Alert { get; } = new RRAlert();
		public RRAnalytics Analytics { get; } = new RRAnalytics();
		public RRAppPermission AppPermission { get; } = new RRAppPermission();
		public RRCloud Cloud { get; } = new RRCloud();
		public RRDailyReward DailyReward { get; } = new RRDailyReward();
		public RRGameNetwork GameNetwork { get; } = new RRGameNetwork();
		public RRIAP IAP { get; } = new RRIAP();
		public RRMail Mail { get; } = new RRMail();
		public RRMediationController MediationController { get { return RRMediationController.INSTANCE; } }
		public RRRecorder Recorder { get; } = new RRRecorder();
		public RRTwitter Twitter { get; } = new RRTwitter();
		public RRVersionCheck VersionCheck { get; } = new RRVersionCheck();

		/// <summary>No crash reporting service here: the call is only logged.</summary>
		public void EnableUnityCrashReporting(string aProjectId, string aGameVersion, string aUserId)
		{
			Debug.Log("RRPlugins: no crash reporting here (" + aProjectId + ", " + aGameVersion + ")");
		}
	}

	/// <summary>Native busy spinner: there is none.</summary>
	public class RRActivityView
	{
		public bool IsImplemented()
		{
			return false;
		}

		public void SetActivityViewEnabled(bool aEnabled, float aTimeout)
		{
		}
	}

	/// <summary>Native alert dialog: written to the console.</summary>
	public class RRAlert
	{
		public void showAlertWithTitleMessageAndButton(string aTitle, string aMessage, string aButton)
		{
			Debug.Log("[alert] " + aTitle + ": " + aMessage + " [" + aButton + "]");
		}
	}

	/// <summary>Analytics: each event is written to the console.</summary>
	public class RRAnalytics
	{
		public bool IsImplemented()
		{
			return true;
		}

		public void LogEvent(string aEventName)
		{
			Debug.Log("[analytics] " + aEventName);
		}

		public void LogEventWithParameters(string aEventName, Dictionary<string, string> aParameters)
		{
			StringBuilder text = new StringBuilder("[analytics] " + aEventName);
			foreach (KeyValuePair<string, string> pair in aParameters)
			{
				text.Append(' ').Append(pair.Key).Append('=').Append(pair.Value);
			}
			Debug.Log(text.ToString());
		}
	}

	public enum RRAppPermissionType
	{
		LOCATION_ACCESS,
		READ_PHONE_STATE,
		WRITE_EXTERNAL_STORAGE
	}

	/// <summary>Runtime permissions: this machine asks for none, so every one is granted.</summary>
	public class RRAppPermission
	{
		public bool IsPermitted(RRAppPermissionType aType)
		{
			return true;
		}

		public void AskPermission(RRAppPermissionType aType)
		{
		}
	}

	public static class RRAndroidAppPermission
	{
		/// <summary>Nothing to ask: every permission is already granted.</summary>
		public static void StartPermissionCheck()
		{
		}
	}

	/// <summary>Store version check: no newer version is ever reported, so ShowPopup is never raised.</summary>
	public class RRVersionCheck
	{
		public static event System.Action ShowPopup;

		public void GoToMarket()
		{
			Debug.Log("RRVersionCheck: no store here");
		}
	}
}
