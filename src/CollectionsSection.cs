/*
 * Handles buying a card collection with gold or silver and shows the cards received. The name of
 * the clicked price button ("1" to "3") picks the price. Purchase either opens the shortfall
 * window or fills a CollectionPay message and hands ConfirmPay to the shared confirmation window.
 * ConfirmPay sends that message. NewCards is then given the granted cards: it logs the purchase,
 * closes the pack previews and plays the card animation from the chosen collection's position.
 * Prices are static and are also forwarded to CollectionsInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionsSection : MonoBehaviour
{
    private const int COUNT_COLLECTIONS = 3;

    public CardStoreComponent[] componentCards = new CardStoreComponent[COUNT_COLLECTIONS];
    public CollectionsInfo collectionsInfoComponent;

    /// <summary>
    /// Assigned in Awake, so MainComponent refers to the most recently awakened instance.
    /// </summary>
    private static CollectionsSection mainComponent;
    public static CollectionsSection MainComponent { get { return mainComponent; } }
    public UILabel[] labelsCostCollect = new UILabel[COUNT_COLLECTIONS];
    public UILabel[] labelsCostCollectSilver = new UILabel[COUNT_COLLECTIONS];
    public GameObject panelPay;
    public CollectionAnimComponent componentAnimCard;
    public Transform[] transCollections = new Transform[COUNT_COLLECTIONS];
    public UISprite spriteCollection;



    private CollectionPay collectionMessage = new CollectionPay();
    private static int[] costCollections = new int[] { 70, 70, 200 };
    private static int[] costCollectionsSilver = new int[] { 10000, 10000, 50000 };
    private Vector3 currentPosition;
    private string typeCollection ;

    private Dictionary<string,string> typeCollect = new Dictionary<string, string>
    {
        {"1","Random Heroes"},
        {"2","Random Spells"},
        {"3","Cards from new update"}
    };
    private Dictionary<string, string> spriteNameCollect = new Dictionary<string, string>
    {
        { "1", "Heroes" },
        {"2","Spells"},
        {"3","NewPack"}
    };

    void Awake()
    {
        mainComponent = GetComponent<CollectionsSection>();
    }

    void Start()
    {
        // Each label array needs all COUNT_COLLECTIONS entries assigned in the inspector, or this
        // loop throws.
        for (int i = 0; i < COUNT_COLLECTIONS; i++)
        {
            labelsCostCollect[i].text = costCollections[i].ToString();
            labelsCostCollectSilver[i].text = costCollectionsSilver[i].ToString();
        }
    }

    public void PayCollection()
    {
        Purchase(costCollections,GameVariables.variables.Gold, StoreWindow.KeyEnough);    
    }
    public void PayCollectionSilver()
    {
        Purchase(costCollectionsSilver,GameVariables.variables.Silver, StoreWindow.KeyEnoughSilver);    
    }
    public void Purchase(int[] costType,int value,string key)
    {
        typeCollection = UIButton.current.name;
        // Example: a button named "2" with 50 gold against a cost of 70 shows "20 " plus the
        // localized text and returns without preparing a purchase.
        int currentGlod = costType[int.Parse(typeCollection) - 1];
        if (value < currentGlod)
        {
            StoreWindow.component.labelWindowPay.text = (currentGlod - value).ToString() + " " + Localization.Get(key);
            StoreWindow.component.windowPayButtons.WindowActivate();
            return;
        }
        // The position and pack number are stored here because NewCards, which runs after the
        // server replies, needs them.
        currentPosition = transCollections[int.Parse(typeCollection) - 1].position;
        collectionMessage.collection = int.Parse(UIButton.current.name);
        // The flag is true for every key except the silver one, so gold is the default currency.
        collectionMessage.is_gold = key == StoreWindow.KeyEnoughSilver ? false : true;
        spriteCollection.spriteName = spriteNameCollect[typeCollection];
        StoreWindow.component.windowPayConfirm.WindowActivate();
        // Replaces whatever callback the confirm window held, so its Confirm button now runs
        // ConfirmPay for this purchase.
        StoreWindow.component.componentConfirm.confirmPurchase = ConfirmPay;
    }
    public void ConfirmPay()
    {
        Menu.component.SendOnServer(collectionMessage);
        StoreWindow.component.mainSource.Play();
    }

    public void NewCards(int[] cards)
    {
        // typeCollection still holds the pack number set by the last Purchase, which selects the
        // analytics label.
        AnalitycsSystemComponent.MainComponent.LogItem(collectionMessage.is_gold ? "Gold" : "Silver", 1, "Collections", typeCollect[typeCollection]);
        panelPay.SetActive(true);
        collectionsInfoComponent.CloseAllPacks();
        // cards.Length must not exceed the number of entries in componentCards.
        for (int i = 0; i < cards.Length; i++)
        {
            componentCards[i].PosInMassive(cards[i]);
        }
        componentAnimCard.UpdateCart(currentPosition);
    }
    public void ClosePay()
    {
        panelPay.SetActive(false);
    }
    public static void SetCostCollection(Dictionary<string, DataBasePlayer> data)
    {
        costCollections = new int[data.Count];
        for (int i = 0; i < data.Count; i++)
        {
            costCollections[i] = data[(i + 1).ToString()].gold;
            costCollectionsSilver[i] = data[(i + 1).ToString()].silver;
        }
        // Forwards the same data so the preview prices in CollectionsInfo match these labels.
        CollectionsInfo.SetCostCollection(data);
    }
}
