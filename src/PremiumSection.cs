/*
 * Sells four premium durations for gold. Awake writes the prices into the labels. PayPremium reads
 * the button name "1" to "4", shows the shortfall window if gold is too low, and otherwise
 * registers PurchasePremium with the confirm window. PurchasePremium logs the sale and sends a
 * PremiumPay message.
 */
using UnityEngine;
using System.Collections.Generic;

public class PremiumSection : MonoBehaviour
{
    private const int COUNT_PREMIUM = 4;
    public static PremiumSection component;

    public NGUIAnimWindow windowThanksPay;
    public UILabel[] labelPremium = new UILabel[COUNT_PREMIUM];

    private PremiumPay message = new PremiumPay();
    private static int[] costPremium = new int[] { 100,190,340,510 };
    private int currentPremium;

    private Dictionary<int, string> typePremium= new Dictionary<int, string>
    {
        { 1 ,"7 days"},
        {2,"14 days"},
        {3,"30 days"},
        {4,"60 days"}
    };
    void Awake()
    {
        component = this;
        for (int i = 0; i < COUNT_PREMIUM; i++)
        {
            labelPremium[i].text = costPremium[i].ToString();
        }
    }
    public void PayPremium()
    {
        currentPremium = int.Parse(UIButton.current.name);
        // Example: button "3" with 300 gold against a cost of 340 shows "40 " plus the localized
        // text and returns.
        if (GameVariables.variables.Gold < costPremium[currentPremium - 1])
        {
            StoreWindow.component.labelWindowPay.text = (costPremium[currentPremium - 1] - GameVariables.variables.Gold).ToString() + " " + Localization.Get(StoreWindow.KeyEnough);
            StoreWindow.component.windowPayButtons.WindowActivate();
            return;
        }
        StoreWindow.component.windowPayConfirm.WindowActivate();
        StoreWindow.component.componentConfirm.confirmPurchase = PurchasePremium;
    }
    public void PurchasePremium()
    {
        AnalitycsSystemComponent.MainComponent.LogItem("Gold", 1, "Premium", typePremium[currentPremium]);
        message.premium = currentPremium;
        Menu.component.SendOnServer(message);
        StoreWindow.component.mainSource.Play();
    }
    public static void SetCostPremium(Dictionary<string, DataBasePlayer> data)
    {
        // Exactly four prices are read, from keys "1" to "4"; any other entries in data are
        // ignored.
        for (int i = 0; i < costPremium.Length; i++)
        {
            costPremium[i] = data[(i + 1).ToString()].gold;
        }
    }
}
