/*
 * Shows the results of entering a promo code. The player's code is stored, then sent to the
 * server. Server replies arrive through UserChange, AddCards and AlertPromo, which show a gold or
 * premium-time notice, a panel of received cards, or a localized error line that hides itself
 * after a while. MainComponent is set in Start, so it is null until this component has started.
 */
using System.Collections;
using LitJson;
using UnityEngine;

public class PromoWindow : MonoBehaviour
{
    private static PromoWindow mainComponent;
    public GameObject panelPay;
    public NGUIAnimWindow windowPromo;

    public UILabel labelGold;
    public UILabel labelPremium;
    public UILabel labelAlert;

    public UISprite goldSprite;
    private UILocalize localizeAlert;

    /// <summary>
    /// Start fills componentsAnimCards from the same index of componentCards, so the two arrays
    /// stay parallel.
    /// </summary>
    public CardStoreComponent[] componentCards = new CardStoreComponent[3];
    private CollectionAnimComponent[] componentsAnimCards = new CollectionAnimComponent[3];

    private PromocodeMessage messagePromo = new PromocodeMessage();

    public static PromoWindow MainComponent {
        get { return mainComponent; }
    }

    void Start()
    {
        mainComponent = this;
        localizeAlert = labelAlert.GetComponent<UILocalize>();
        labelAlert.enabled = false;
        for (int i = 0; i < componentCards.Length; i++)
        {
            componentsAnimCards[i] = componentCards[i].GetComponent<CollectionAnimComponent>();
        }
    }

    /// <summary>
    /// Reads NGUI's UIInput.current, so this must run as an input callback. It only stores the
    /// code; ActivatePromocode sends whatever was stored last.
    /// </summary>
    public void SetPromoCode()
    {
        messagePromo.promo = UIInput.current.value;
    }

    public void ActivatePromocode()
    {
        Menu.component.SendOnServer(messagePromo);
    }

    public void UserChange(int gold, int silver, string premiumString)
    {
        // long.Parse throws on an empty or non-numeric string, even when gold is positive and
        // premium goes unused.
        long premium = long.Parse(premiumString);

        if (gold > 0)
        {
            windowPromo.WindowActivate();
            labelGold.text = Localization.Get("receiveYou") + " " + gold;
            goldSprite.enabled = labelGold.enabled = true;
            labelPremium.enabled = false;
        }
        else
        {
            // Dividing by 1000 and 3600 gives hours: 432000000 gives 120 hours, which is above the
            // 5-hour threshold, and 120/24 rounds to 5 days on the label. With no gold and 5 hours
            // or less, no window opens.
            float timePremium = (premium / 1000f) / 3600;
            if (timePremium > 5)
            {
                windowPromo.WindowActivate();
                goldSprite.enabled = labelGold.enabled = false;
                labelPremium.enabled = true;
                labelPremium.text = Localization.Get("premiumActiveOn") + " " + Mathf.RoundToInt(timePremium/24) + " " +
                    Localization.Get("daysOn");
            }
        }
    }

    /// <summary>
    /// Each cards[i] goes into componentCards[i], so cards must have no more entries than
    /// componentCards.
    /// </summary>
    public void AddCards(int[] cards)
    {
        windowPromo.WindowClose();
        panelPay.SetActive(true);
        for (int i = 0; i < cards.Length; i++)
        {
            componentCards[i].PosInMassive(cards[i]);
            componentsAnimCards[i].StartCartInfoUpgrade();
        }
    }

    public void Close()
    {
        panelPay.SetActive(false);
    }

    public void AlertPromo(string alert)
    {
        localizeAlert.key = alert;
        labelAlert.enabled = true;
        localizeAlert.OnLocalize();
        // Stopping earlier coroutines cancels the previous hide timer, so each new alert stays
        // visible for a full 5 seconds.
        StopAllCoroutines();
        StartCoroutine(AlertClose());
    }

    private IEnumerator AlertClose()
    {
        yield return new WaitForSeconds(5);
        labelAlert.enabled = false;
    }
}
