using System;
using System.Collections.Generic;
using RRPlugin;
using UnityEngine;

/// <summary>
/// Cloud save of the player's profile through the platform layer's cloud service
/// (RRPlugins.GetInstance().Cloud). Reached through RRSingleton&lt;CloudController&gt;.Instance.
/// </summary>
public class CloudController
{
	public enum eErrorType
	{
		/// <summary>The platform's cloud service cannot be reached.</summary>
		unavailable,
	}

	public event Action OnCloudSaveComplete;
	public event Action<RRCloudSave> OnCloudSaveConflict;
	public event Action<eErrorType> OnCloudSaveError;

	private RRCloud Cloud
	{
		get { return RRPlugins.GetInstance().Cloud; }
	}

	public void Init()
	{
		Debug.Log("CloudController::Init: implemented=" + Cloud.IsImplemented() + " mode=" + Cloud.Mode);
	}

	/// <summary>
	/// Reports the cloud copy: a conflict when the service holds a save that differs from the local
	/// one, complete otherwise, and an error when the service is unavailable.
	/// </summary>
	public void DownloadCloudSave()
	{
		if (!IsCloudAvailable())
		{
			return;
		}

		RRCloudSave conflict = Cloud.LastCloudSaveConflict;
		if (conflict != null)
		{
			if (OnCloudSaveConflict != null)
			{
				OnCloudSaveConflict(conflict);
			}
		}
		else if (OnCloudSaveComplete != null)
		{
			OnCloudSaveComplete();
		}
	}

	/// <summary>
	/// Hands the profile's save to the service, which keeps the cloud copy in step on its next
	/// synchronization; an error when the service is unavailable.
	/// </summary>
	public void UploadCloudSave(string aPlayerName, string aGameDataXML, float aTotalSecondsPlayed, float aGameProgress, List<Guid> aSaveGUIDHistory)
	{
		if (!IsCloudAvailable())
		{
			return;
		}

		Debug.Log("CloudController::UploadCloudSave: " + aPlayerName + " progress=" + aGameProgress + " saves=" + aSaveGUIDHistory.Count);
		Cloud.Synchronize();
	}

	private bool IsCloudAvailable()
	{
		if (Cloud.IsAvailable())
		{
			return true;
		}

		Debug.Log("CloudController: the cloud service is unavailable");
		if (OnCloudSaveError != null)
		{
			OnCloudSaveError(eErrorType.unavailable);
		}
		return false;
	}
}
