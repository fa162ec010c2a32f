/*
 * Wraps OpenIAB in-app billing for four button packs. The constructor subscribes to purchase and
 * inventory events and maps button numbers "0" to "3" to store SKUs. Only the first instance maps
 * the SKUs and calls OpenIAB.init, which the static isInit tracks. PurchaseProduct starts a
 * purchase and shows a wait window. On success the receipt fields and signature go to the server
 * through SendOnServer on Camera.main, and the purchase is kept so that ConsumePurchase can
 * consume it later. DisposePaySystem removes the event handlers.
 */
using UnityEngine;
using OnePF;
using System.Collections.Generic;
using System;

public class PortablePaySystem
{

    private const string googleKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
    /// <summary>
    /// Static, so store initialization runs once no matter how many instances are created.
    /// </summary>
    private static bool isInit = false;
    private Purchase lastPurchase;
    /// <summary>
    /// Button number of the current purchase, read later by SendDataToAnalytics.
    /// </summary>
    private string productID = string.Empty;
    //product names for analytics
    private string productNames = string.Empty;

    //name - key-product pay system
    private readonly PurchaseData[] keysProduct = new []
    {
        new PurchaseData("buttons_hand","0", "Buttons Hand"),
        new PurchaseData("buttons_hat", "1", "Buttons Hat"),
        new PurchaseData("buttons_bag", "2", "Buttons Big"),
        new PurchaseData("buttons_chest", "3", "Buttons Chest")
    };

    private PurchaseMessageAndroid messageAndroidPurchase = new PurchaseMessageAndroid();
    /// <summary>
    /// Maps a button number to its SKU; each instance fills its own copy.
    /// </summary>
    private Dictionary<string, string> payData = new Dictionary<string, string>();

    public PortablePaySystem()
    {
        // Every instance subscribes, so each live instance handles the events until
        // DisposePaySystem is called on it.
        OpenIABEventManager.purchaseSucceededEvent += PurchaseSucced;
		OpenIABEventManager.purchaseFailedEvent += PurchaseFailed;
        OpenIABEventManager.queryInventorySucceededEvent += QuerySucced;
        if (!isInit)
        {
            //initialization product
            for (int i = 0; i < keysProduct.Length; i++)
            {
                payData.Add(keysProduct[i].buttonNumber, keysProduct[i].keyPurchase);
                OpenIAB.mapSku(keysProduct[i].keyPurchase, OpenIAB_Android.STORE_GOOGLE, keysProduct[i].keyPurchase);
            }

            Options optionsV2 = new Options();
            // Registers googleKey as the Google store key in the options passed to OpenIAB.init.
            optionsV2.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, googleKey);

            OpenIAB.init(optionsV2);
            isInit = true;
        }
        else
        {
            for (int i = 0; i < keysProduct.Length; i++)
            {
                payData.Add(keysProduct[i].buttonNumber, keysProduct[i].keyPurchase);
            }
        }
    }

  
    public void PurchaseProduct(string name)
    {
        productID = name;
        // A name other than "0" to "3" throws KeyNotFoundException; productNames receives the SKU,
        // e.g. "buttons_hat" for "1".
        OpenIAB.purchaseProduct(payData[name]);
        productNames = payData[name];
        // IsPay stays true until the success or failure callback clears it.
        Menu.component.IsPay = true;
        ButtonsSection.component.windowWait.WindowActivate();
    }

	private void PurchaseSucced(Purchase purchase)
    {
        Menu.component.IsPay = false;
        messageAndroidPurchase.receipt = new DataAndroidPurchase();

      

        messageAndroidPurchase.receipt.developerPayload = purchase.DeveloperPayload;
        messageAndroidPurchase.receipt.orderId = purchase.OrderId;
        messageAndroidPurchase.receipt.packageName = purchase.PackageName;
        messageAndroidPurchase.receipt.purchaseState = purchase.PurchaseState;
        messageAndroidPurchase.receipt.purchaseTime = purchase.PurchaseTime;
        messageAndroidPurchase.receipt.purchaseToken = purchase.Token;
        messageAndroidPurchase.receipt.productId = purchase.Sku;

        messageAndroidPurchase.signature = purchase.Signature;
        // The receipt is delivered by Unity's SendMessage to a SendOnServer method on a component
        // of the main camera.
        Camera.main.SendMessage("SendOnServer", messageAndroidPurchase);
        lastPurchase = purchase;

        ButtonsSection.component.windowWait.WindowClose();
    }

	private void PurchaseFailed(int err, string er)
    {
        Menu.component.IsPay = false;
        ButtonsSection.component.windowWait.WindowClose();
    }

    private void QuerySucced(Inventory invent)
    {
        Purchase[] purchases = invent.GetAllPurchases().ToArray();
        for (int i = 0; i < purchases.Length; i++)
        {
            // Only purchases whose state is 0 are consumed; all others are left in the inventory.
            if (purchases[i].PurchaseState == 0)
            {
                OpenIAB.consumeProduct(purchases[i]);
            }
        }
    }


    public void ConsumePurchase()
    {
        OpenIAB.consumeProduct(lastPurchase);
    }
    public void QueryInvent()
    {
        OpenIAB.queryInventory();
    }
    public void DisposePaySystem()
    {
        OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucced;
        OpenIABEventManager.purchaseFailedEvent -= PurchaseFailed;
        OpenIABEventManager.queryInventorySucceededEvent -= QuerySucced;
    }

    public void SendDataToAnalytics()
    {
        // productID is used as an index into DollarsCost; before any PurchaseProduct call it is
        // empty and int.Parse throws.
        double currency = ButtonsSection.DollarsCost[int.Parse(productID)];
        AnalitycsSystemComponent.MainComponent.LogItemReal(productNames.ToLower(), "Buttons Pack", currency);
    }
}

/// <summary>
/// Pairs a SKU with its button number and display name; the constructor takes key, button number
/// and name in that order.
/// </summary>
public class PurchaseData
{
    public string keyPurchase;
    public string namePurchase;
    public string buttonNumber;

    public PurchaseData(string keyPurchase,string buttonNumber, string namePurchase)
    {
        this.keyPurchase = keyPurchase;
        this.buttonNumber = buttonNumber;
        this.namePurchase = namePurchase;
    }
}
