/// <summary>
/// The app edition. CONST.APP_VERSION_TYPE is the edition of the build, CONST.APP_TYPE the one in use:
/// a lite build turns full once the upgrade is bought.
/// </summary>
public enum AppType
{
	lite,
	full,
	/// <summary>
	/// Another name for full.
	/// </summary>
	FULLVERSION = full
}
