using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Localised text. Each language has a key -> text table, the TextAsset Resources/Language/&lt;code&gt;
/// (e.g. Language/en) with one "KEY=text" line a key; only English ships. A key that the table
/// lacks gives the key itself.
/// </summary>
public static class Language
{
	public class Settings
	{
		/// <summary>
		/// Set by a new profile, which then takes the system language (English here).
		/// </summary>
		public bool useSystemLanguagePerDefault;
	}

	public static Settings settings = new Settings();

	private static Dictionary<string, string> s_table;
	private static LanguageCode s_tableLanguage;

	public static string Get(string key)
	{
		LanguageCode language = CurrentLanguage();
		if (s_table == null || s_tableLanguage != language)
		{
			s_table = LoadTable(language);
			s_tableLanguage = language;
		}
		string text;
		return s_table.TryGetValue(key, out text) ? text : key;
	}

	/// <summary>
	/// The current profile's language; while there is no profile yet (a new one is being made) the
	/// system language, which is English here.
	/// </summary>
	public static LanguageCode CurrentLanguage()
	{
		SkateboardPlayerProfile profile = SkateboardPlayerProfileManager.Instance.GetCurrentProfile();
		if (profile == null)
		{
			return LanguageCode.EN;
		}
		return profile.CurrentLanguage;
	}

	/// <summary>
	/// Formats numbers the current language's way, e.g. 1,234 in English and 1.234 in German.
	/// </summary>
	public static CultureInfo GetCultureForCurrentLanguage()
	{
		return CultureInfo.GetCultureInfo(CurrentLanguage().ToString().ToLowerInvariant());
	}

	private static Dictionary<string, string> LoadTable(LanguageCode language)
	{
		Dictionary<string, string> table = new Dictionary<string, string>();
		TextAsset asset = Resources.Load<TextAsset>("Language/" + language.ToString().ToLowerInvariant());
		if (asset != null)
		{
			foreach (string line in asset.text.Split('\n'))
			{
				int separator = line.IndexOf('=');
				if (separator > 0)
				{
					table[line.Substring(0, separator)] = line.Substring(separator + 1).TrimEnd('\r');
				}
			}
		}
		return table;
	}
}
