using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Hash helper for the leaderboard request token (SCORE).
/// </summary>
public static class Encription
{
	/// <summary>
	/// The MD5 of the text's UTF-8 bytes as 32 lower-case hex digits.
	/// </summary>
	public static string Md5Sum(string aText)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(aText));
		return Convert.ToHexStringLower(hash);
	}
}
