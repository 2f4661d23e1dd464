// Stand-in for the in-app store (OpenIAB billing). In-process and plain: Init registers the
// products, a purchase fails ("unpaid") unless a test's own call has set Store.TestPaid.
using System;
using System.Collections.Generic;

namespace OpenIAB
{
	/// <summary>A paid purchase, as the store reports it.</summary>
	public class Purchase
	{
		public string Sku;
		public string OrderId;
		public string Token;
		public bool Consumed;
	}

	public static class Store
	{
		/// <summary>Set only by a test's own call; purchases are never paid otherwise.</summary>
		public static bool TestPaid = false;

		static bool ready;
		static readonly List<string> products = new List<string>();
		/// <summary>Every paid purchase, in order.</summary>
		public static readonly List<Purchase> Purchases = new List<Purchase>();

		/// <summary>Registers the products (replacing earlier ones) and reports ready at once.</summary>
		public static void Init(string[] skus, Action<bool> onReady)
		{
			products.Clear();
			if (skus != null) products.AddRange(skus);
			ready = true;
			if (onReady != null) onReady(true);
		}

		/// <summary>Answers at once: a Purchase and a null error when paid, else null and an error.</summary>
		public static void PurchaseProduct(string sku, Action<Purchase, string> onResult)
		{
			string error = null;
			if (!ready) error = "store not initialised";
			else if (!products.Contains(sku)) error = "unknown product " + sku;
			else if (!TestPaid) error = "unpaid";

			Purchase purchase = null;
			if (error == null)
			{
				// Unique across runs, so a long-running server never takes a new order for a repeat.
				string id = Guid.NewGuid().ToString("N");
				purchase = new Purchase { Sku = sku, OrderId = "order-" + id, Token = "token-" + id };
				Purchases.Add(purchase);
			}
			if (onResult != null) onResult(purchase, error);
		}

		/// <summary>Marks a purchase used up once the game has credited it.</summary>
		public static void ConsumeProduct(Purchase purchase)
		{
			if (purchase != null) purchase.Consumed = true;
		}

		/// <summary>Back to the first state: not initialised, nothing bought, not paid.</summary>
		public static void Reset()
		{
			TestPaid = false;
			ready = false;
			products.Clear();
			Purchases.Clear();
		}
	}
}
