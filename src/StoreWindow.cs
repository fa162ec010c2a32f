/*
 * Top-level store window: it holds the pay, confirm and thanks windows and the shortfall label
 * that the store sections share, and switches among four tabs. Start registers the static
 * component, caches the ConfirmPurchase on the confirm window, loads the buy sound into mainSource
 * and hides mainGameObject. Each Set*State method hides the current tab, shows its own, records it
 * as current and logs the screen name.
 */
using UnityEngine;

public class StoreWindow : ComponentObject
{
    public static StoreWindow component;

    public NGUIAnimWindow windowPayButtons;
    public NGUIAnimWindow windowPayConfirm;
    public NGUIAnimWindow windowThanksPay;

    public GameObject buttonsWindows;
    public GameObject collectionsWindow;
    public GameObject avatarsWindow;
    public GameObject premiumWindow;

    /// <summary>
    /// Filled in Start from the confirm window rather than from the inspector.
    /// </summary>
    [System.NonSerialized]
    public ConfirmPurchase componentConfirm;
    public UILabel labelWindowPay;
    private GameObject currentStore;

	private AudioClip clipBuy = null;

    /// <summary>
    /// Localization keys that sections pass to Localization.Get for the shortfall message.
    /// </summary>
    private static string keyEnough = "buttontEnough";
    private static string keyEnoughSilver = "silverEnough";

    public static string KeyEnough { get { return keyEnough; } }
    public static string KeyEnoughSilver { get { return keyEnoughSilver; } }

    void Start()
    {
        component = this;
		componentConfirm = windowPayConfirm.GetComponent<ConfirmPurchase>();
        clipBuy = Resources.Load("Music/Menu/Buy") as AudioClip;
		mainSource.clip = clipBuy;
        mainGameObject.SetActive(false);
    }

    private GameObject CurrentStore
    {
        get
        {
            // Falls back to the buttons tab when no tab has been chosen yet.
            if (currentStore == null)
            {
                currentStore = buttonsWindows;
            }
            return currentStore;
        }
        set
        {
            currentStore = value;
        }
    }

    public void SetButtonsState()
    {
        CurrentStore.SetActive(false);
        buttonsWindows.SetActive(true);
        CurrentStore = buttonsWindows;

        AnalitycsSystemComponent.MainComponent.LogScreen("Store Buttons");
    }
    public void SetCollectionsState()
    {
        CurrentStore.SetActive(false);
        collectionsWindow.SetActive(true);
        CurrentStore = collectionsWindow;

        AnalitycsSystemComponent.MainComponent.LogScreen("Store Collections");
    }
    public void SetAvatarsState()
    {
        CurrentStore.SetActive(false);
        avatarsWindow.SetActive(true);
        CurrentStore = avatarsWindow;

        AnalitycsSystemComponent.MainComponent.LogScreen("Store Avatars");
    }
    public void SetPremiumState()
    {
        CurrentStore.SetActive(false);
        premiumWindow.SetActive(true);
        CurrentStore = premiumWindow;

        AnalitycsSystemComponent.MainComponent.LogScreen("Store Premium");
    }
}
