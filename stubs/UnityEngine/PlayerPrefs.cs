// Stand-in for the Unity engine: PlayerPrefs, a key/value store kept in a file in the folder that the
// environment variable GAME_PREFS_DIR names (default: .prefs in the working folder).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;

		static string FilePath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_PREFS_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), ".prefs");
				return Path.Combine(dir, "playerprefs.txt");
			}
		}

		/// <summary>Each line is "type key value", the key and value escaped; types i, f and s.</summary>
		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values != null) return s_values;
				s_values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split(' ');
						if (p.Length != 3) continue;
						string key = Uri.UnescapeDataString(p[1]);
						string value = Uri.UnescapeDataString(p[2]);
						if (p[0] == "i") s_values[key] = int.Parse(value, CultureInfo.InvariantCulture);
						else if (p[0] == "f") s_values[key] = float.Parse(value, CultureInfo.InvariantCulture);
						else s_values[key] = value;
					}
				}
				return s_values;
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, Values.Select(kv =>
				(kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + " " + Uri.EscapeDataString(kv.Key) + " " +
				Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}

		/// <summary>Forgets what is in memory, so the next read comes from the file (a fresh start of the app).</summary>
		public static void Reload() { s_values = null; }
	}
}
