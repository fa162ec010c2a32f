/*
 * Drag-and-drop behaviour for one card in the pre-battle deck builder. While the card is held,
 * Update follows the UI raycast, snaps the card onto any slot under the pointer and shrinks it. On
 * release, OnRelease decides whether the card stays in a slot or goes back to the card grid. It
 * tells the previous slot through SendMessage and asks the shared FiltersComponent to refresh the
 * card or remove duplicates. Awake reads PreBattleWindow.component, so that window must already be
 * set.
 */
using UnityEngine;

public class PreBattleCart : CardRoot
{
	Transform parentSlot;
	Transform slot;
    FiltersComponent filters;
	UIScrollView scrollView;
	bool isPress;
    bool isSlot;
	float downScale = 0.5f;

	void Awake()
	{
		filters = PreBattleWindow.component.componentFilters;
		scrollView = PreBattleWindow.component.ScrollView;
		SettingsModule.ComponentWindow.updateName += UpdateCartName;
	}

	void OnDestroy()
	{
		SettingsModule.ComponentWindow.updateName -= UpdateCartName;
	}
	
	void Update()
	{
		if(isPress)
		{
			if(UICamera.mRayHitObject != null)
			{
				slot = UICamera.mRayHitObject.transform;
			
				if(slot.parent != null)
				{
                    // A hit on a child of a slot counts as a hit on the slot itself.
                    isSlot = slot.parent.CompareTag("Slot");
				}
                else
                {
                    isSlot = false;
                }

				if(slot.CompareTag("Slot") || isSlot)
				{
					if(mainTransform.localScale.x != downScale)
					{
						// Scale moves 0.1 per frame toward downScale, so shrinking from 1 to 0.5
						// takes five frames.
						mainTransform.localScale = Vector3.one * Mathf.MoveTowards(mainTransform.localScale.x, downScale, 0.1f);
					}
					
					mainTransform.position = slot.position;
				}
				else
				{
					if(mainTransform.localScale.x != 1)
					{
						mainTransform.localScale = Vector3.one * Mathf.MoveTowards(mainTransform.localScale.x, 1, 0.1f);
					}
				}
			}
		}
		else
		{
			if(mainTransform.localScale.x != 1)
			{
				// Cards resting in a slot keep their reduced scale and only grow back once they
				// are parented elsewhere.
				if(!mainTransform.parent.CompareTag("Slot"))
				{
					mainTransform.localScale = Vector3.one * Mathf.MoveTowards(mainTransform.localScale.x, 1, 0.1f);
				}
			}
		}
	}

	void SetInSlot()
	{
		mainTransform.localScale = Vector3.one * downScale;
		parentSlot = mainTransform.parent;
		Destroy(GetComponent<SpringPosition>());
	}
	
	void UpdateCartName()
	{
		nameCart.atlas = Menu.atlasLaunguage[Localization.language];
	}
					
	void OnMoved()
	{
		isPress = true;
		
		if(parentSlot != null)
		{
			// The slot the card was lifted from is told it is being dragged, and its child is not
			// cleared yet.
			parentSlot.SendMessage("SetDrag", true);
			parentSlot.SendMessage("ZeroingChild", false);
		}
	}
	
	void OnRelease()
	{
		isPress = false;
		// Null when the pointer is over nothing on release.
		Transform current = UICamera.mRayHitObject != null ? UICamera.mRayHitObject.transform : null;
		
		// If the card is released over nothing, or over an object that is neither its own slot, a
		// slot, nor a slot's child, it is reparented to the card grid.
		if(current == null || current != parentSlot && !current.CompareTag("Slot"))
		{
			if(current == null || current.parent == null || !current.parent.CompareTag("Slot"))
			{
				mainTransform.parent = PreBattleWindow.component.TransformCart;
				SendMessage("ChangeParent");
			}
		}
		
		// Leaving the original slot tells that slot to clear its child and forgets it, so the next
		// drag starts without a source slot.
		if(mainTransform.parent != parentSlot)
		{
			if(parentSlot != null)
			{
				parentSlot.SendMessage("ZeroingChild", true);
				parentSlot = null;
			}
		}

		if(mainTransform.parent == parentSlot)
		{
			parentSlot.SendMessage("SetDrag", false);
		}
		
		// A card back in the grid is refreshed by the filters. A card in a slot nudges the scroll
		// view and has its repeated copies filtered out.
		if(!mainTransform.parent.CompareTag("Slot"))
		{
			filters.UpdateCart(posInMassive);
			
		}
		else
		{
			scrollView.Scroll(0.01f);
			filters.RemoveRepeatCard(posInMassive);
		}
		
	}

	void GetMassivePos()
	{
		// Adds this card's bag id to the outgoing ready message; posInMassive indexes
		// HeroesVariables.infoOfCart.
		InteractionNetwork.ReadyMessage.heroes.Add(HeroesVariables.infoOfCart[posInMassive].inBagId);
	}

	void OnEnable()
	{
        // Finishes an interrupted spring move at once, so a re-enabled card does not glide from a
        // stale position.
        SpringPosition spring = GetComponent<SpringPosition>();
        if (spring != null && spring.enabled)
        {
            mainTransform.localPosition = spring.target;
            spring.enabled = false;
        }
	}
}
