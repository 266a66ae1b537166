/// <summary>
/// The in-app products, as keys into the plugin database's product definitions.
/// </summary>
public static class IAPKeys
{
	/// <summary>
	/// Values count up from zero in the order listed, so a key inserted mid-list shifts every later
	/// value.
	/// </summary>
	public enum ProductKeys
	{
		BUNDLE_KEY_1,
		BUNDLE_KEY_2,
		BUNDLE_KEY_3,
		BUNDLE_KEY_4,
		BUNDLE_KEY_5,
		BUNDLE_KEY_6,
		BUNDLE_KEY_7,
		BUNDLE_KEY_8,
		LITE_TO_FULL,
		/// <summary>
		/// From here the names are lower-case, and ToString returns each name exactly as written.
		/// </summary>
		bundle_poser,
		bundle_novice,
		bundle_amateur,
		bundle_semipro,
		bundle_pro,
		bundle_master,
		bundle_legend,
		bundle_halloffame,
		double_exp_bundle,
		quad_exp_bundle,
		unlimited_exp_bundle,
		unlock_locations,
		unlock_boards,
		unlock_characters,
		iap_upgrade_item,
		iap_doubleexp_items,
		iap_quadexp_items,
		iap_unlimitedexp_items,
		iap_allunlocked,
		iap_unlockallrentals,
		iap_unlockallboards
	}
}
