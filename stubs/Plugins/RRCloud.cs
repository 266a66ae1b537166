// Stand-in for the maker's cloud save: no cloud is here, so it is unavailable and switched off.
using System;
using UnityEngine;

namespace RRPlugin
{
	public class RRCloud
	{
		public enum eRRCloudMode
		{
			Disable,
			FORK,
			MERGE,
			MERGE_DEVICE,
			MERGE_YOU,
			SYNCED
		}

		/// <summary>IDLE: the service is not working (always, here).</summary>
		public enum eRRCloudState
		{
			IDLE,
			OPERATING
		}

		public static bool s_doLogs;

		public eRRCloudMode Mode { get; set; } = eRRCloudMode.Disable;
		public eRRCloudState State { get { return eRRCloudState.IDLE; } }
		public RRCloudSave LastCloudSaveConflict { get { return null; } }
		public bool isDebug { get; set; }

		public bool IsImplemented()
		{
			return false;
		}

		public bool IsAvailable()
		{
			return false;
		}

		public void Synchronize()
		{
			Debug.Log("RRCloud: no cloud here");
		}
	}

	/// <summary>A save as kept in the cloud.</summary>
	public class RRCloudSave
	{
		public string PlayerName;
		public string DeviceName;
		public DateTime SomeDate;
		public float GameProgress;
		public float TotalSecondsPlayed;
		public string GameDataXML;
	}

	/// <summary>Base of the game's saved data classes.</summary>
	[Serializable]
	public class RRSerializable
	{
	}
}
