using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Client of the leaderboard web server: sends a request as a WWW through NetController and
/// returns the job that answers it.
/// </summary>
public class ServerManager
{
	public static readonly ServerManager INSTANCE = new ServerManager();

	private int m_lastJobId;

	/// <summary>
	/// Asks the server at aServerUrl with aData (a query built by SCORE), signed with aHmacKey.
	/// aCallback gets the answer once the request is done.
	/// </summary>
	public ServerJob UpdateLeaderBoard(string aData, ServerCallback aCallback, string aServerUrl, string aApiKey, string aHmacKey)
	{
		string url = aServerUrl
			+ "?data=" + Uri.EscapeDataString(aData)
			+ "&key=" + Uri.EscapeDataString(aApiKey)
			+ "&sig=" + Sign(aData, aHmacKey);

		m_lastJobId++;
		ServerJob job = new ServerJob(m_lastJobId, aCallback);

		// NetController keeps the request, so the leaderboard screen can cancel it through it.
		NetController net = NetController.GetInstance();
		if (net == null)
		{
			net = new GameObject("NetController").AddComponent<NetController>();
		}
		net.StartCoroutine(net.Call(new WWW(url), job.Complete));
		return job;
	}

	private static string Sign(string aData, string aKey)
	{
		using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(aKey)))
		{
			return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(aData))).ToLowerInvariant();
		}
	}
}
