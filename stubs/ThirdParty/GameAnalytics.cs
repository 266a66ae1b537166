// Stand-in for the GameAnalytics Unity SDK: each event is written to the console, nothing is sent.
using UnityEngine;

namespace GameAnalyticsSDK
{
	/// <summary>
	/// Only Complete here; the SDK also has Undefined, Start and Fail.
	/// </summary>
	public enum GAProgressionStatus
	{
		Complete
	}

	/// <summary>
	/// Only Source here; the SDK also has Undefined and Sink.
	/// </summary>
	public enum GAResourceFlowType
	{
		Source
	}

	public static class GameAnalytics
	{
		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
			Debug.Log("GameAnalytics business: " + currency + " " + amount + " " + itemType + ":" + itemId + " (" + cartType + ")");
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			Debug.Log("GameAnalytics design: " + eventName + " = " + eventValue);
		}

		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, int score)
		{
			Debug.Log("GameAnalytics progression: " + status + " " + progression01 + " score " + score);
		}

		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, int score)
		{
			Debug.Log("GameAnalytics progression: " + status + " " + progression01 + ":" + progression02 + " score " + score);
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Debug.Log("GameAnalytics resource: " + flowType + " " + amount + " " + currency + " " + itemType + ":" + itemId);
		}
	}
}
