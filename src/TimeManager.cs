using UnityEngine;

/// <summary>
/// The match clock of a multiplayer game: asks the server for its time every few seconds and keeps
/// the offset between the server's clock and this device's.
/// </summary>
public class TimeManager : MonoBehaviour
{
	private const float SYNC_INTERVAL = 5.0f;

	public static TimeManager Instance { get; private set; }

	private float m_requestTime;

	/// <summary>Milliseconds to add to this device's clock to read the server's.</summary>
	private double m_serverTimeOffset;

	void Awake()
	{
		Instance = this;
	}

	public void Init()
	{
		InvokeRepeating("RequestServerTime", 0.0f, SYNC_INTERVAL);
	}

	private void RequestServerTime()
	{
		m_requestTime = Time.realtimeSinceStartup;
		MultiplayerController.INSTANCE.TimeSyncRequest();
	}

	/// <summary>
	/// Takes the server's answer (its time in milliseconds); the answer is taken to be half a round
	/// trip old.
	/// </summary>
	public void Synchronize(double aServerTime)
	{
		double now = Time.realtimeSinceStartup * 1000.0;
		double halfTrip = (now - m_requestTime * 1000.0) / 2.0;
		m_serverTimeOffset = aServerTime + halfTrip - now;
		Debug.Log("TimeManager: server clock offset " + m_serverTimeOffset + " ms, round trip " + (halfTrip * 2.0) + " ms");
	}
}
