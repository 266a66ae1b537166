using UnityEngine;

/// <summary>
/// The answer to a leaderboard request, handed to its ServerCallback.
/// </summary>
public struct sServerResponse
{
	/// <summary>The ServerJob.JobId of the request.</summary>
	public int m_jobId;

	/// <summary>The finished request: text holds the answer, error is set when it failed.</summary>
	public WWW m_requestedWWW;

	/// <summary>Seconds from sending the request to its answer.</summary>
	public float m_responseTime;
}
