// Stand-in for the maker's social services (game network, Twitter, e-mail share, video recorder): signed out and not available; each request answers through its failure event.
using System;
using UnityEngine;

namespace RRPlugin
{
	public class RRGameNetwork
	{
		public enum eGameNetworkLoginState
		{
			GAMENETWORK_LOGIN_STATE_COMMON_USER
		}

		public static eGameNetworkLoginState GameNetworkLoginState;
		public static event Action OnLoggedInEvent;
		public static event Action OnReportScoreSuccessful;

		/// <summary>Logins tried; each fails, as no game network is here.</summary>
		public int LoginFailedCount { get; private set; }

		public bool IsAuthenticated()
		{
			return false;
		}

		public void Login()
		{
			LoginFailedCount++;
			Debug.Log("RRGameNetwork: no game network here, login failed");
		}

		/// <summary>Signed out: no alias.</summary>
		public string GetPlayerAlias()
		{
			return string.Empty;
		}

		public void ReportAchievements(string aAchievementId)
		{
		}

		public void ReportLeaderboardScore(long aScore, string aLeaderboardId)
		{
		}

		public void ShowAchievements()
		{
		}

		public void ShowLeaderboard(string aLeaderboardId)
		{
		}
	}

	public class RRTwitter
	{
		private const string NOT_AVAILABLE = "Twitter is not available";

		public static event Action<string> OnLoginSucceededEvent;
		public static event Action<string> OnLoginFailedEvent;
		public static event Action<object> OnRequestDidFinishEvent;
		public static event Action<string> OnRequestDidFailEvent;

		public void Init(string aConsumerKey, string aConsumerSecret)
		{
		}

		public bool IsLoggedIn()
		{
			return false;
		}

		public void Login()
		{
			if (OnLoginFailedEvent != null)
			{
				OnLoginFailedEvent(NOT_AVAILABLE);
			}
		}

		public void PostStatusUpdate(string aStatus)
		{
			if (OnRequestDidFailEvent != null)
			{
				OnRequestDidFailEvent(NOT_AVAILABLE);
			}
		}
	}

	public class RRMail
	{
		public static event Action OnEmailSharedSucceededEvent;
		public static event Action<string> OnEmailSharedFailedEvent;

		public void SharePost(string aSubject, string aBody)
		{
			if (OnEmailSharedFailedEvent != null)
			{
				OnEmailSharedFailedEvent("E-mail is not available");
			}
		}
	}

	/// <summary>Gameplay video recorder: not supported here.</summary>
	public class RRRecorder
	{
		public static event Action OnRecorderHideEvent;
		public static event Action<int> OnUploadStartedEvent;

		public bool Enabled { get { return false; } }

		public bool IsSupported()
		{
			return false;
		}

		public void SetLowQualityDevice(bool aIsLowQuality)
		{
		}

		public void SetMaximumRecordMinutes(int aMinutes)
		{
		}

		public void StartRecording()
		{
		}

		public void StopRecording()
		{
		}

		public void PauseRecording()
		{
		}

		public void ResumeRecording()
		{
		}
	}
}
