using UnityEngine;

/// <summary>
/// One leaderboard request on its way: calls its callback back once with the answer, unless the
/// callback was removed first.
/// </summary>
public class ServerJob
{
	private ServerCallback m_callback;
	private readonly float m_startTime;

	public int JobId { get; private set; }

	internal ServerJob(int aJobId, ServerCallback aCallback)
	{
		JobId = aJobId;
		m_callback = aCallback;
		m_startTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// The answer of this request, when it comes, is dropped.
	/// </summary>
	public void RemoveCallBack()
	{
		m_callback = null;
	}

	internal void Complete(WWW aWWW)
	{
		if (m_callback != null)
		{
			sServerResponse response;
			response.m_jobId = JobId;
			response.m_requestedWWW = aWWW;
			response.m_responseTime = Time.realtimeSinceStartup - m_startTime;
			m_callback(response);
		}
	}
}
