// Stand-in for the maker's ad mediation: no ad network is here, so no ad, video, offer or reward is ever available.
using System;
using System.Collections;

namespace RRMediation
{
	public enum eMediator
	{
		admob,
		amazon,
		fyber,
		mopub
	}

	public enum eSceneAdSize
	{
		ADSIZE_MEDIUM,
		ADSIZE_SMARTBANNER,
		ATMOB_300x250,
		ATMOB_728x90,
		VG_Banner_iphone4,
		VG_Banner_postShuffler,
		VG_Banner_preShuffler
	}

	public class RRMediationController
	{
		public static readonly RRMediationController INSTANCE = new RRMediationController();

		public static bool IsFullVersion;

		public event Action<int> rewardReceivedEvent;
		public event Action pendingRewardReceivedEvent;
		public event Action videoAdReadyEevent;
		public event Action videoAdRequestFailedEevent;
		public event Action videoAdRequestCancelledEvent;
		public event Action fullscreenAdClosedEvent;
		public event Action offerRequestFailedEevent;
		public event Action offerRequestFinishedEevent;
		public event Func<eSceneAdSize> getBannerTypeForScene;

		/// <summary>No mediation runs, so the controller is never ready to show ads.</summary>
		public static bool IsVaild()
		{
			return false;
		}

		public bool IsImplemented()
		{
			return false;
		}

		public int RewardAmount { get { return 0; } }

		public void AddMediator(eMediator aMediator, Hashtable aData)
		{
		}

		public void StartMediation(string aUrl)
		{
		}

		public void ShowBannerAd()
		{
		}

		public void CloseBannerAd()
		{
		}

		public void LockAutoUpdate()
		{
		}

		/// <summary>There is no full-screen ad to show.</summary>
		public bool ShowFullScreenAd()
		{
			return false;
		}

		public void ShowFullScreenMediumAd()
		{
		}

		public void CloseFullScreenAd()
		{
		}

		public bool IsInterstitialOrVideoShowing()
		{
			return false;
		}

		public bool IsVideoAdLoaded()
		{
			return false;
		}

		/// <summary>No video can be loaded: the request fails at once.</summary>
		public void RequestRichMedia(bool aShowWhenLoaded)
		{
			if (videoAdRequestFailedEevent != null)
			{
				videoAdRequestFailedEevent();
			}
		}

		public void ShowVideoAd()
		{
		}

		public void RequestOffer()
		{
		}

		public void ShowOffer()
		{
		}

		public bool HasRewardSupport()
		{
			return false;
		}

		public void RequestPendingReward()
		{
		}

		/// <summary>No reward is ever pending.</summary>
		public int ConsumePendingReward()
		{
			return 0;
		}
	}

	/// <summary>House ads: none, so houseAdIAPSuccess is never raised.</summary>
	public static class RRAdNetworkMediationManager
	{
		public static event Action<string> houseAdIAPSuccess;
	}
}
