// Stand-in for the maker's cloud save: no cloud is here, so it is unavailable and switched off; only a test's own call (SetModeForTest) puts one there.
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

		/// <summary>OPERATING: a synchronisation is under way; IDLE: none is.</summary>
		public enum eRRCloudState
		{
			IDLE,
			OPERATING
		}

		public static bool s_doLogs;

		private bool m_implemented;
		private bool m_available;
		private RRCloudSave m_cloudSave;

		public eRRCloudMode Mode { get; set; } = eRRCloudMode.Disable;
		public eRRCloudState State { get; private set; } = eRRCloudState.IDLE;
		/// <summary>The cloud's save when it differs from this device's; null when there is none.</summary>
		public RRCloudSave LastCloudSaveConflict { get { return m_cloudSave; } }
		public bool isDebug { get; set; }

		public bool IsImplemented()
		{
			return m_implemented;
		}

		/// <summary>Whether a cloud can be reached.</summary>
		public bool IsAvailable()
		{
			return m_available;
		}

		/// <summary>
		/// Brings the cloud in step with this device's save: with a cloud to reach, the cloud then
		/// holds this device's save and no conflict remains; with none, the synchronisation stays
		/// under way and never ends.
		/// </summary>
		public void Synchronize()
		{
			if (!IsAvailable())
			{
				Debug.Log("RRCloud: no cloud here");
				State = eRRCloudState.OPERATING;
				return;
			}
			m_cloudSave = null;
			State = eRRCloudState.IDLE;
		}

		/// <summary>
		/// For tests only: a cloud service in aMode (Disable: none, as at the start). aCloudSave is
		/// the save that the cloud holds and that differs from this device's; null when the cloud
		/// cannot be reached. Nothing in the game calls this.
		/// </summary>
		public void SetModeForTest(eRRCloudMode aMode, RRCloudSave aCloudSave)
		{
			m_implemented = aMode != eRRCloudMode.Disable;
			m_available = aCloudSave != null;
			m_cloudSave = aCloudSave;
			Mode = aMode;
			State = eRRCloudState.IDLE;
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
