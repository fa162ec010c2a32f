/*
 * Pre-battle version of SlotRoot with the same one-card slot logic. A displaced or reset card goes
 * back to PreBattleWindow.component.TransformCart, and newGrid is repositioned when a card is
 * pushed out. The drop sound plays through the pre-battle effect source, and the apply button is
 * refreshed whenever the slot's card changes.
 */
using UnityEngine;

public class SlotCart : SlotRoot {
    public UIGrid newGrid;

    /// <summary>
    /// Runs every frame: a newly dropped card is adopted, a second child pushes the older card out,
    /// and a card that is not being dragged snaps back to the slot centre.
    /// </summary>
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
        if (mainTransform.childCount > 1)  //если в слоте оказался еще 1 объект
        {
            // The old card is reparented first, so GetChild(0) in InitNewCart returns the card
            // just dropped.
            child.parent = PreBattleWindow.component.TransformCart;
            child.position = positionCart;
            child.SendMessage("ChangeParent");
            if (newGrid != null)
            {
                newGrid.Reposition();
            }
            InitNewCart();
        }
        if ((child != null) && (child.position != mainTransform.position) && !IsDrag)
        {
            child.position = mainTransform.position;
        }
    }

    protected override void InitNewCart()
    {
        child = mainTransform.GetChild(0);  //инят дочерний объект
        child.position = mainTransform.position;
        MainSprite.enabled = false;
        child.SendMessage("SetInSlot");
        // Random.Range with ints excludes the upper bound, so one of clips 0 to 2 plays.
        PreBattleWindow.component.effectSource.clip = clipInSlot[Random.Range(0, 3)];
        PreBattleWindow.component.effectSource.Play();
        PreBattleWindow.component.UpdateApplyButton();
    }

    public override void ResetSlot()
    {
        if (child != null)
        {
            child.parent = PreBattleWindow.component.TransformCart;
            child.position = positionCart;
            child.SendMessage("ChangeParent");
            ZeroingChild(true);
            PreBattleWindow.component.UpdateApplyButton();
        }
    }

    public override void NonePaySlot()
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
    /// Unlike the base version, this does not activate paySlot.
    /// </summary>
    public override void SetPayNumber(int number)
    {
        currentPay = number;
        payButton = GetComponent<UIButton>();
        MainSprite.spriteName = "locked_slot";
        payButton.enabled = true;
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
    /// Does nothing for an empty slot.
    /// </summary>
    public void SendCart()
    {
        if (child != null)
        {
            child.SendMessage("GetMassivePos");
        }
    }
}
