/*
 * A draggable card in the pack editor. While it is pressed, Update snaps it onto any slot under
 * the pointer and shrinks it, and grows it back when it is elsewhere. OnRelease decides where the
 * card lands and informs the filters and the slot it left. Awake reads the scroll view and filters
 * from CreatePackWindow.createPackComponent, so that component must exist before any card awakes.
 * parentSlot remembers the card's slot from SetInSlot until the card is released somewhere else.
 */
using UnityEngine;

public class CartLibraryPack : CardRoot
{
    private bool isPress;
    private bool isSlot;
    private Transform slot;
    private FiltersComponent filters;
    private Transform parentSlot;
    private UIScrollView scrollView;

    /// <summary>
    /// The scale a card takes inside a slot. Update moves the scale 0.1 per frame, so going from 1
    /// down takes four frames: 0.9, 0.8, 0.7, 0.66.
    /// </summary>
    private float downScale = 0.66f;

    void Awake()
    {
        SettingsModule.ComponentWindow.updateName += UpdateCartName;
        scrollView = CreatePackWindow.createPackComponent.scrollView;
        filters = CreatePackWindow.createPackComponent.ComponentFilter;
    }

    void OnDestroy()
    {
        SettingsModule.ComponentWindow.updateName -= UpdateCartName;
    }

    void Update()
    {
        if (isPress)
        {
            if (UICamera.mRayHitObject != null)
            {
                slot = UICamera.mRayHitObject.transform;
                if (slot.parent != null)
                {
                    // A hit on a slot's child counts as being over that slot.
                    isSlot = slot.parent.CompareTag("Slot");
                }
                else
                {
                    isSlot = false;
                }
                if (slot.CompareTag("Slot") || isSlot)
                {
                    if (mainTransform.localScale.x != downScale)
                    {
                        mainTransform.localScale = Vector3.one * Mathf.MoveTowards(mainTransform.localScale.x, downScale, 0.1f);
                    }
                    // While over a slot, the card sits on the slot's position rather than
                    // following the pointer.
                    mainTransform.position = slot.position;
                }
                else if (mainTransform.localScale.x != 1f)
                {
                    mainTransform.localScale = Vector3.one * Mathf.MoveTowards(mainTransform.localScale.x, 1f, 0.1f);
                }
            }
        }
        else
        {
            // After release, the card grows back to full size unless its parent is a slot, where
            // it keeps the slot scale.
            if (mainTransform.localScale.x != 1 && !mainTransform.parent.CompareTag("Slot"))
            {
                mainTransform.localScale = Vector3.one * Mathf.MoveTowards(mainTransform.localScale.x, 1f, 0.1f);
            }
        }
    }

    void UpdateCartName()
    {
        nameCart.atlas = Menu.atlasLaunguage[Localization.language];
    }

    void SetInSlot()
    {
        // The slot scale is applied at once and the current parent is recorded as the slot.
        // Removing SpringPosition stops the spring from pulling the card back out.
        mainTransform.localScale = Vector3.one * downScale;
        parentSlot = mainTransform.parent;
        Destroy(GetComponent<SpringPosition>());
    }

    public void OnMoved()
    {
        isPress = true;
        if (parentSlot != null)
        {
            // Only a card that came out of a slot notifies anything; a card dragged from the grid
            // sends no messages.
            parentSlot.SendMessage("SetDrag", true);
            parentSlot.SendMessage("ZeroingChild", false);
        }
    }

    public void OnRelease()
    {
        isPress = false;
        // Null when the pointer is over nothing on release.
        Transform current = UICamera.mRayHitObject != null ? UICamera.mRayHitObject.transform : null;
        // Dropped on nothing, or on neither a slot nor a slot's child, the card goes back to the
        // upper grid.
        if (current == null || current != parentSlot && current.CompareTag("Slot") == false)
        {
            if (current == null || current.parent == null || current.parent.CompareTag("Slot") == false)
            {
                mainTransform.parent = CreatePackWindow.createPackComponent.gridCartsUp.transform;
                SendMessage("ChangeParent");
            }
        }

        // When the card ended up anywhere other than its old slot, that slot is told with
        // ZeroingChild true and the card forgets it.
        if (mainTransform.parent != parentSlot && parentSlot != null)
        {
            parentSlot.SendMessage("ZeroingChild", true);
            parentSlot = null;
        }

        // Dropped back on its own slot, the card only ends that slot's drag state.
        if (mainTransform.parent == parentSlot)
        {
            parentSlot.SendMessage("SetDrag", false);
        }

        // A card outside any slot is run through the filters again, so the current toggles apply
        // to it. A card in a slot nudges the scroll view and is dropped from the filters' repeat
        // tracking.
        if (!mainTransform.parent.CompareTag("Slot"))
        {
			filters.UpdateCart(posInMassive);
        }
        else
        {
            scrollView.Scroll(0.01f);
			filters.RemoveRepeatCard(posInMassive);
        }
    }

    void GetBagID(GameObject sender)
    {
        // Answers the sender's request by sending this card's bag id back to it.
        sender.SendMessage("SetBagID", HeroesVariables.infoOfCart[posInMassive].inBagId);
    }

    void OnEnable()
    {
        SpringPosition spring = GetComponent<SpringPosition>();
        if (spring != null && spring.enabled)
        {
            mainTransform.localPosition = spring.target;
            spring.enabled = false;
        }
    }
}
