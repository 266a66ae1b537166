/// <summary>
/// What a leaderboard request calls when its answer has arrived.
/// </summary>
public delegate void ServerCallback(sServerResponse aResponse);
