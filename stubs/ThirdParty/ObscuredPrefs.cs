// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredPrefs: strings kept in PlayerPrefs, XOR-ed with the crypto key and base64-encoded.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		public enum DeviceLockLevel
		{
			None
		}

		/// <summary>Kept only; values are never tied to a device here.</summary>
		public static DeviceLockLevel lockToDevice = DeviceLockLevel.None;

		static string s_cryptoKey = string.Empty;

		public static void SetNewCryptoKey(string newKey)
		{
			s_cryptoKey = newKey ?? string.Empty;
		}

		/// <summary>Stores base64 of (value + 8-byte check of key and value) XOR-ed with the key.</summary>
		public static void SetString(string key, string value)
		{
			byte[] text = Encoding.UTF8.GetBytes(value);
			PlayerPrefs.SetString(key, Convert.ToBase64String(Xor(text.Concat(Check(text)).ToArray())));
		}

		/// <summary>The default when the key is missing or the value was written under another crypto key.</summary>
		public static string GetString(string key, string defaultValue)
		{
			if (!PlayerPrefs.HasKey(key))
			{
				return defaultValue;
			}
			byte[] data;
			try
			{
				data = Xor(Convert.FromBase64String(PlayerPrefs.GetString(key)));
			}
			catch (FormatException)
			{
				return defaultValue;
			}
			if (data.Length < 8)
			{
				return defaultValue;
			}
			byte[] text = data.Take(data.Length - 8).ToArray();
			if (!Check(text).SequenceEqual(data.Skip(data.Length - 8)))
			{
				return defaultValue;
			}
			return Encoding.UTF8.GetString(text);
		}

		static byte[] Xor(byte[] data)
		{
			byte[] key = Encoding.UTF8.GetBytes(s_cryptoKey);
			byte[] result = new byte[data.Length];
			for (int i = 0; i < data.Length; i++)
			{
				result[i] = key.Length == 0 ? data[i] : (byte)(data[i] ^ key[i % key.Length]);
			}
			return result;
		}

		static byte[] Check(byte[] text)
		{
			return SHA256.HashData(Encoding.UTF8.GetBytes(s_cryptoKey).Concat(text).ToArray()).Take(8).ToArray();
		}
	}
}
