/*
 * Slot in the create-pack window that holds at most one card as its child transform. Update checks
 * the child count every frame: it adopts a dropped card through InitNewCart and pushes an older
 * card back to the create-pack grid, and ResetSlot empties the slot the same way. A slot is either
 * open, tagged Slot with a drop container, or locked for purchase, tagged SlotLocked and showing
 * gold and silver prices from HeroesVariables.paySlots. LoadResources must fill the shared clips
 * before a card is dropped, or no sound can play.
 */
using UnityEngine;

public class SlotRoot : ComponentObject
{
    public Transform paySlot;
    protected UIDragDropContainer container;
    protected UIButton payButton;
    protected UISprite mainSprite;

    /// <summary>
    /// Shared by every slot and filled by LoadResources.
    /// </summary>
    protected static AudioClip[] clipInSlot = new AudioClip[3];

    protected Transform child;
    protected Transform parent;
    protected bool IsDrag = false;

    protected UILabel goldLabel;
    protected UILabel silverLabel;

    protected int currentPay = -1;

    /// <summary>
    /// Displaced cards are parked at (1000, 1000, 0).
    /// </summary>
    protected Vector3 positionCart = (Vector3.right + Vector3.up)*1000;

    /// <summary>
    /// The sprite is looked up on first use and then cached.
    /// </summary>
    protected UISprite MainSprite
    {
        get
        {
            if (mainSprite == null) mainSprite = GetComponent<UISprite>();
            return mainSprite;
        }
    }

    public Transform Child
    {
        get { return child; }
    }

    private void Update()
    {
        if (mainTransform.childCount > 0)
        {
            if (child == null)
            {
                InitNewCart();
            }
            if (MainSprite.enabled)
            {
                MainSprite.enabled = false;
            }
        }
        if (mainTransform.childCount > 1) //если в слоте оказался еще 1 объект
        {
            // The old card is reparented first, so GetChild(0) in InitNewCart returns the card
            // just dropped.
            child.parent = CreatePackWindow.createPackComponent.gridCartsUp.transform;
            child.position = positionCart;
            child.SendMessage("ChangeParent");
            InitNewCart();
        }
        // Keeps the card centred unless a drag is in progress, as set by SetDrag.
        if ((child != null) && (child.position != mainTransform.position) && !IsDrag)
        {
            child.position = mainTransform.position;
        }
    }

    protected virtual void InitNewCart()
    {
        child = mainTransform.GetChild(0); //инят дочерний объект
        // An inactive card is switched on before it is placed.
        if (!child.gameObject.activeInHierarchy) child.gameObject.SetActive(true);
        child.position = mainTransform.position;
        MainSprite.enabled = false;
        child.SendMessage("SetInSlot");
        ShowWindowLibrary.effectSource.clip = clipInSlot[Random.Range(0, 3)];
        ShowWindowLibrary.effectSource.Play();
    }

    protected virtual void SetParent(Transform parent)
    {
        this.parent = parent;
    }

    /// <summary>
    /// When a drag ends with a card still held, the card is told it is back in the slot and the
    /// empty-slot sprite is hidden again.
    /// </summary>
    protected virtual void SetDrag(bool drag)
    {
        IsDrag = drag;
        if ((drag == false) && (child != null))
        {
            child.SendMessage("SetInSlot");
            MainSprite.enabled = false;
        }
    }

    /// <summary>
    /// Showing MainSprite again reveals the empty-slot art; child is cleared only when IsChildOff
    /// is true.
    /// </summary>
    protected virtual void ZeroingChild(bool IsChildOff)
    {
        if (IsChildOff) child = null;
        MainSprite.enabled = true;
    }

    public virtual void ResetSlot()
    {
        if (child != null)
        {
            child.parent = CreatePackWindow.createPackComponent.gridCartsUp.transform;
            child.position = positionCart;
            child.SendMessage("ChangeParent");
            child.SendMessage("OnRelease");
            ZeroingChild(true);
        }
    }

    /// <summary>
    /// Makes the slot open: the drop container is added only once, the price display is hidden and
    /// the purchase button component is destroyed.
    /// </summary>
    public virtual void NonePaySlot()
    {
        if (container == null)
        {
            container = mainGameObject.AddComponent<UIDragDropContainer>();
        }
        if (paySlot != null)
            paySlot.gameObject.SetActive(false);
        if (payButton != null)
            Destroy(payButton);

        MainSprite.spriteName = "empty_slot";
        tag = "Slot";
    }

    /// <summary>
    /// number indexes HeroesVariables.paySlots. A price above the player's balance is drawn red, so
    /// 50 gold against 30 owned gives a red gold label. The labels are looked up once and then
    /// cached.
    /// </summary>
    public virtual void SetPayNumber(int number)
    {
        currentPay = number;
        payButton = GetComponent<UIButton>();
        payButton.enabled = true;
        MainSprite.spriteName = "locked_slot";
        paySlot.gameObject.SetActive(true);
        if (goldLabel == null)
        {
            goldLabel = paySlot.FindChild("LabelGold").GetComponent<UILabel>();
            silverLabel = paySlot.FindChild("LabelSilver").GetComponent<UILabel>();
        }

        int gold = HeroesVariables.paySlots[currentPay].gold;
        int silver = HeroesVariables.paySlots[currentPay].silver;

        goldLabel.color = (gold > GameVariables.variables.Gold) ? Color.red : Color.white;
        silverLabel.color = (silver > GameVariables.variables.Silver) ? Color.red : Color.white;

        goldLabel.text = gold.ToString();
        silverLabel.text = silver.ToString();
        paySlot.FindChild("LabelUnlock").gameObject.SetActive(false);
        paySlot.FindChild("LabelLevelUnlock").gameObject.SetActive(false);
        tag = "SlotLocked";
    }

    /// <summary>
    /// Shows the level needed to unlock the slot at index numberBlocked.
    /// </summary>
    public virtual void BlockedSlot(int numberBlocked)
    {
        paySlot.FindChild("LabelLevelUnlock").GetComponent<UILabel>().text = HeroesVariables.paySlots[numberBlocked].levelUnlock.ToString();
    }

    public static void LoadResources()
    {
        clipInSlot[0] = Resources.Load("Music/Menu/card_place_01") as AudioClip;
        clipInSlot[1] = Resources.Load("Music/Menu/card_place_02") as AudioClip;
        clipInSlot[2] = Resources.Load("Music/Menu/card_place_03") as AudioClip;
    }
}
