// Stand-in for OpenIAB's in-app billing API (OnePF: OpenIAB, OpenIAB_Android, Options, Purchase, Inventory): billing answers unpaid, every purchase fails.
using System.Collections.Generic;

namespace OnePF
{
	public class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	/// <summary>Billing setup: the public keys of the stores.</summary>
	public class Options
	{
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
	}

	/// <summary>A purchase receipt. Only a test builds one (the setters are public for that); billing here never does.</summary>
	public class Purchase
	{
		public string OrderId { get; set; }
		public string PackageName { get; }
		public string Sku { get; set; }
		public long PurchaseTime { get; }
		/// <summary>0 purchased, 1 cancelled, 2 refunded.</summary>
		public int PurchaseState { get; }
		public string DeveloperPayload { get; }
		public string Token { get; }
		public string Signature { get; set; }
	}

	/// <summary>What the player owns: always nothing here.</summary>
	public class Inventory
	{
		public List<Purchase> GetAllPurchases()
		{
			return new List<Purchase>();
		}
	}

	/// <summary>
	/// Billing calls. Answers come through OpenIABEventManager's events, delivered by the manager object at its next
	/// Update as the store's replies would be: purchases fail (billing unavailable), the inventory query succeeds empty.
	/// </summary>
	public class OpenIAB
	{
		/// <summary>Error code sent with every failed purchase (billing unavailable).</summary>
		public const int BILLING_UNAVAILABLE = 3;

		// No store is reached: the options and the sku map have no use here.
		public static void init(Options options)
		{
		}

		public static void mapSku(string sku, string storeName, string storeSku)
		{
		}

		/// <summary>Never charges: purchaseFailedEvent follows.</summary>
		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			OpenIABEventManager.Post(() => OpenIABEventManager.RaisePurchaseFailed(BILLING_UNAVAILABLE,
				"Billing unavailable: purchase of '" + sku + "' not made"));
		}

		/// <summary>Nothing is ever owned here, so there is nothing to consume.</summary>
		public static void consumeProduct(Purchase purchase)
		{
		}

		/// <summary>queryInventorySucceededEvent follows, with an empty inventory.</summary>
		public static void queryInventory()
		{
			OpenIABEventManager.Post(() => OpenIABEventManager.RaiseQueryInventorySucceeded(new Inventory()));
		}
	}
}
