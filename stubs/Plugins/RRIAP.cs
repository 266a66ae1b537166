// Stand-in for the maker's in-app billing: a product list with prices, and every purchase answered unpaid (cancelled); only a test may make one succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RRPlugin
{
	public enum ePurchaseSuccessReason
	{
		NORMAL
	}

	public class RRIAP
	{
		public static event Action<string, int, ePurchaseSuccessReason> OnProductPurchasedEvent;
		public static event Action OnProductPurchasedFailEvent;
		public static event Action OnProductPurchasedCancelEvent;

		/// <summary>A new start of the app (Engine.Reset) drops the listeners of the one before.</summary>
		static RRIAP()
		{
			Engine.Resetting += () =>
			{
				OnProductPurchasedEvent = null;
				OnProductPurchasedFailEvent = null;
				OnProductPurchasedCancelEvent = null;
			};
		}

		/// <summary>The store's product list: formatted price by store id (the prices the shop reports to analytics).</summary>
		private static readonly Dictionary<string, string> s_prices = new Dictionary<string, string>
		{
			{ "amateur_exp_bundle_lite", "$1.99" },
			{ "semipro_exp_bundle_lite", "$3.99" },
			{ "pro_exp_bundle_lite", "$4.99" },
			{ "master_exp_bundle_lite", "$9.99" },
			{ "legend_exp_bundle_lite", "$24.99" },
			{ "halloffame_exp_bundle_lite", "$49.99" },
			{ "unlocklocation_items_lite", "$9.99" },
			{ "unlockriders_items_lite", "$9.99" }
		};

		private bool m_initialized;

		public bool HasProductList { get; private set; }

		/// <summary>Starts the store, which loads its product list at once.</summary>
		public void Initialize()
		{
			m_initialized = true;
			HasProductList = true;
		}

		public bool HasInitialized()
		{
			return m_initialized;
		}

		public void SendProductListRequest()
		{
			HasProductList = true;
		}

		/// <summary>The product's price, or an empty string before the product list is loaded or for a product with no price.</summary>
		public string GetFormattedPrice(string aProductId)
		{
			string price;
			if (HasProductList && s_prices.TryGetValue(aProductId, out price))
			{
				return price;
			}
			return string.Empty;
		}

		/// <summary>No payment can be made here: the purchase is cancelled at once.</summary>
		public void PurchaseProduct(string aProductId, int aQuantity)
		{
			Debug.Log("RRIAP: no billing here, purchase of " + aProductId + " cancelled");
			if (OnProductPurchasedCancelEvent != null)
			{
				OnProductPurchasedCancelEvent();
			}
		}

		/// <summary>For tests only: answers a purchase of aProductId as paid. Nothing in the game calls this.</summary>
		public static void SucceedPurchaseForTest(string aProductId)
		{
			if (OnProductPurchasedEvent != null)
			{
				OnProductPurchasedEvent(aProductId, 1, ePurchaseSuccessReason.NORMAL);
			}
		}
	}
}
