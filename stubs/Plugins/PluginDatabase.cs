// Stand-in for the maker's plugin configuration asset: every online feature switched off, no ad networks, and the store id of each product key.
using System;
using System.Collections;
using System.Collections.Generic;

namespace RRPlugin
{
	public class PluginDatabase
	{
		public static PluginDatabase Instance { get; } = new PluginDatabase();

		public PlatformDefinition CurrentPlatformDefinition { get; } = new PlatformDefinition();
		public TwitterDefinition Twitter { get; } = new TwitterDefinition();

		public bool GameNetworkEnabled { get { return false; } }
		public bool MailEnabled { get { return false; } }
		public bool RecordingEneabled { get { return false; } }
		public bool TwitterEnabled { get { return false; } }

		public Hashtable AdMobDataHashtable { get; } = new Hashtable();
		public Hashtable AmazonDataHashtable { get; } = new Hashtable();
		public Hashtable FyberDataHashtable { get; } = new Hashtable();
		public Hashtable MoPubDataHashtable { get; } = new Hashtable();
		public string MediationURL { get { return string.Empty; } }
		public string UnityCrashPUID_Lite { get { return string.Empty; } }

		/// <summary>
		/// Store id of each product key, by the key's name (the game's IAPKeys.ProductKeys lives in
		/// the game's assembly). Names that the game uses for the same product share one id; the
		/// exp bundles are the ids of the game's KEYS.BUNDLE1-9.
		/// </summary>
		private static readonly Dictionary<string, string> s_storeIds = new Dictionary<string, string>
		{
			{ "BUNDLE_KEY_1", "poseur_exp_bundle_lite" }, { "bundle_poser", "poseur_exp_bundle_lite" },
			{ "BUNDLE_KEY_2", "amateur_exp_bundle_lite" }, { "bundle_amateur", "amateur_exp_bundle_lite" },
			{ "BUNDLE_KEY_3", "novice_exp_bundle_lite" }, { "bundle_novice", "novice_exp_bundle_lite" },
			{ "BUNDLE_KEY_4", "semipro_exp_bundle_lite" }, { "bundle_semipro", "semipro_exp_bundle_lite" },
			{ "BUNDLE_KEY_5", "pro_exp_bundle_lite" }, { "bundle_pro", "pro_exp_bundle_lite" },
			{ "BUNDLE_KEY_6", "master_exp_bundle_lite" }, { "bundle_master", "master_exp_bundle_lite" },
			{ "BUNDLE_KEY_7", "legend_exp_bundle_lite" }, { "bundle_legend", "legend_exp_bundle_lite" },
			{ "BUNDLE_KEY_8", "halloffame_exp_bundle_lite" }, { "bundle_halloffame", "halloffame_exp_bundle_lite" },
			{ "LITE_TO_FULL", "upgrade_fullversion_lite" }, { "iap_upgrade_item", "upgrade_fullversion_lite" },
			{ "double_exp_bundle", "doubleexp_items_lite" }, { "iap_doubleexp_items", "doubleexp_items_lite" },
			{ "quad_exp_bundle", "quadexp_items_lite" }, { "iap_quadexp_items", "quadexp_items_lite" },
			{ "unlimited_exp_bundle", "unlimitedexp_items_lite" }, { "iap_unlimitedexp_items", "unlimitedexp_items_lite" },
			{ "unlock_locations", "unlocklocation_items_lite" }, { "iap_unlockallrentals", "unlocklocation_items_lite" },
			{ "unlock_boards", "unlockboards_items_lite" }, { "iap_unlockallboards", "unlockboards_items_lite" },
			{ "unlock_characters", "unlockriders_items_lite" }, { "iap_allunlocked", "unlockriders_items_lite" }
		};

		/// <summary>Takes the game's IAPKeys.ProductKeys value; an unknown key throws.</summary>
		public ProductDefinition GetProductDefinition(Enum aProductKey)
		{
			return new ProductDefinition(s_storeIds[aProductKey.ToString()]);
		}

		public class PlatformDefinition
		{
			/// <summary>On only while a test has put a cloud service there (RRCloud.SetModeForTest).</summary>
			public bool CloudEnabled { get { return RRPlugins.GetInstance().Cloud.IsImplemented(); } }
		}

		public class TwitterDefinition
		{
			public string ConsumerKey { get { return string.Empty; } }
			public string ConsumerSecret { get { return string.Empty; } }
		}

		public class ProductDefinition
		{
			public ProductDefinition(string aProductKey)
			{
				ProductKey = aProductKey;
			}

			public string ProductKey { get; }
		}
	}
}
