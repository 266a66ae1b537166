/// <summary>
/// Two-letter language codes; NONE means the system language. Toggle buttons are named after the
/// code (ToString).
/// </summary>
public enum LanguageCode
{
	NONE,
	EN,
	FR,
	DE,
	IT,
	ES,
	PT,
	JA,
	KO,
	ZH,
	VI,
	TR
}
