// Stand-in for the app store's purchase API behind the game's IAP code (Brameren.IAP with its SKU and
// IReceipt): the store takes the product list and accepts purchase requests, but every purchase answers
// unpaid (a receipt with Error set). Only a test's own call may make it answer paid (TestPurchasesPaid).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Brameren
{
	public class IAP : MonoBehaviour
	{
		/// <summary>
		/// A product on sale: the game's id, the store's id, and the price shown.
		/// </summary>
		public class SKU
		{
			public string sku;
			public string storeSku;
			public int amount;
			public string price;
			public string title;
			public string description;
			public float priceValue;
			public string currencyCode;

			public SKU(string sku, string storeSku, int amount, string price, string title, string description, float priceValue, string currencyCode)
			{
				this.sku = sku;
				this.storeSku = storeSku;
				this.amount = amount;
				this.price = price;
				this.title = title;
				this.description = description;
				this.priceValue = priceValue;
				this.currencyCode = currencyCode;
			}
		}

		/// <summary>
		/// The store's answer to a purchase: paid only when neither Cancelled nor Error is set.
		/// </summary>
		public interface IReceipt
		{
			string ProductID { get; }
			bool Cancelled { get; }
			bool Error { get; }
		}

		/// <summary>
		/// For tests only: when set, purchases answer paid. Off by default; nothing in the game or
		/// the start sets it.
		/// </summary>
		public static bool TestPurchasesPaid;

		private readonly List<SKU> skus = new List<SKU>();

		public void Init(List<SKU> products)
		{
			skus.Clear();
			if (products != null)
			{
				skus.AddRange(products);
			}
		}

		/// <summary>Purchases can be requested once the store knows at least one product.</summary>
		public bool CanPurchase()
		{
			return skus.Count > 0;
		}

		/// <summary>Finds a product by the game's id, or by the store's id when byStoreSku is set.</summary>
		public SKU FindSKU(string id, bool byStoreSku)
		{
			return skus.Find(s => (byStoreSku ? s.storeSku : s.sku) == id);
		}

		/// <summary>
		/// Requests a purchase and hands the store's receipt to the callback: unpaid (Error), unless
		/// a test has set TestPurchasesPaid. The reply data is empty, as no server checks a receipt.
		/// </summary>
		public void Purchase(string storeSku, Action<IReceipt, Dictionary<string, ParseNode>> callback)
		{
			SKU product = FindSKU(storeSku, true);
			bool paid = TestPurchasesPaid && product != null;
			if (!paid)
			{
				Debug.Log("IAP: purchase of '" + storeSku + "' failed: no app store in this build");
			}
			if (callback != null)
			{
				callback(new Receipt(product != null ? product.sku : storeSku, !paid), new Dictionary<string, ParseNode>());
			}
		}

		private class Receipt : IReceipt
		{
			public string ProductID { get; }
			public bool Cancelled { get { return false; } }
			public bool Error { get; }

			public Receipt(string productId, bool error)
			{
				ProductID = productId;
				Error = error;
			}
		}
	}
}
