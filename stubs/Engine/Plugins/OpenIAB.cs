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
		public string PackageName { get; set; }
		public string Sku { get; set; }
		public long PurchaseTime { get; set; }
		/// <summary>0 purchased, 1 cancelled, 2 refunded.</summary>
		public int PurchaseState { get; set; }
		public string DeveloperPayload { get; set; }
		public string Token { get; set; }
		public string Signature { get; set; }
	}

	/// <summary>What the player owns: always nothing here.</summary>
	public class Inventory
	{
		readonly List<Purchase> purchases = new List<Purchase>();

		public List<Purchase> GetAllPurchases()
		{
			return new List<Purchase>(purchases);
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

		static readonly Dictionary<string, Dictionary<string, string>> skuMap = new Dictionary<string, Dictionary<string, string>>();

		/// <summary>The options given to init (stand-in only, for inspection).</summary>
		public static Options InitOptions { get; private set; }

		public static void init(Options options)
		{
			InitOptions = options;
		}

		/// <summary>Maps the game's sku to the store's sku for that store.</summary>
		public static void mapSku(string sku, string storeName, string storeSku)
		{
			if (!skuMap.ContainsKey(storeName)) skuMap[storeName] = new Dictionary<string, string>();
			skuMap[storeName][sku] = storeSku;
		}

		/// <summary>The store's sku mapped for the game's sku, or null (stand-in only, for inspection).</summary>
		public static string GetStoreSku(string storeName, string sku)
		{
			Dictionary<string, string> map;
			string storeSku;
			return skuMap.TryGetValue(storeName, out map) && map.TryGetValue(sku, out storeSku) ? storeSku : null;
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
