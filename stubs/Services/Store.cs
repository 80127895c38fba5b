// Stand-in for the app store's in-app purchase SDK: a fixed price table; a purchase is paid only when a test sets approvePurchases.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
	public static class Store
	{
		/// <summary>
		/// Only a test's own code sets it; otherwise every purchase comes back unpaid.
		/// </summary>
		public static bool approvePurchases;

		// The store's products: id -> formatted price, and which of them are consumable.
		static readonly Dictionary<string, string> prices = new Dictionary<string, string>
		{
			{ "NoAds_NC", "$1.99" },
			{ "DoubleCash_NC", "$2.99" },
			{ "IapPack0_C", "$0.99" },
			{ "IapPack1_C", "$1.99" },
			{ "IapPack2_C", "$4.99" },
			{ "IapPack3_C", "$9.99" },
			{ "Premium_NC", "$4.99" }
		};
		static readonly List<string> consumables = new List<string> { "IapPack0_C", "IapPack1_C", "IapPack2_C", "IapPack3_C" };

		// Non-consumables this store has been paid for.
		static readonly List<string> owned = new List<string>();

		/// <summary>
		/// Answers with the price of each requested id the store sells.
		/// </summary>
		public static void RequestProducts(IEnumerable<string> ids, Action<Dictionary<string, string>> done)
		{
			Dictionary<string, string> found = new Dictionary<string, string>();
			foreach (string id in ids)
			{
				if (prices.ContainsKey(id))
					found[id] = prices[id];
			}
			done(found);
		}

		public static void Purchase(string id, Action<bool> done)
		{
			bool paid = approvePurchases && prices.ContainsKey(id);
			if (paid && !consumables.Contains(id) && !owned.Contains(id))
				owned.Add(id);
			Debug.Log("Store: " + id + (paid ? " bought for " + prices[id] : " not paid"));
			done(paid);
		}

		/// <summary>
		/// Gives back the non-consumables it was paid for.
		/// </summary>
		public static void Restore(Action<List<string>> done)
		{
			Debug.Log("Store: restored " + owned.Count + " product(s)");
			done(new List<string>(owned));
		}
	}
}
