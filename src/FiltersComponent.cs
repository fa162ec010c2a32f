/*
 * Shows and hides cards in the pack editor's grid by rarity, by type and by duplication. Each
 * toggle flips a flag and reruns its filter over every index in transformCart. A hidden card is
 * deactivated and moved under the UI root, and its index goes into that filter's list. The lists
 * check each other: rarity filters move a card only when no type or repeat list holds it, and type
 * filters only when no rarity or repeat list holds it, so a card returns only after every filter
 * that hid it lets go. GridTransform and TransformCart must be set before any toggle, and
 * transformCart indices match infoOfCart indices.
 */
using UnityEngine;
using System.Collections.Generic;

public class FiltersComponent : ComponentObject
{
    /// <summary>
    /// Each flag is true while its category is shown, and all categories start shown.
    /// </summary>
    private bool IsSimple = true;
    private bool IsFew = true;
    private bool IsUnique = true;
    private bool IsHero = true;
    private bool IsSpell = true;
    private bool InRepeat = true;

    /// <summary>
    /// Card indices that each filter is currently holding hidden.
    /// </summary>
    private List<int> simpleCart = new List<int>();
    private List<int> fewCart = new List<int>();
    private List<int> uniqueCart = new List<int>();
    private List<int> heroCart = new List<int>();
    private List<int> spellCart = new List<int>();
    private List<int> repeatCards = new List<int>();
    private List<int> cartHave = new List<int>();
    private List<int> repeatCardCurrent = new List<int>();

    private Transform gridTransform;
    private Transform rootTransform;
    private List<Transform> transformCart;

    private bool InSlot;

    private string simpleName = "button_green_",
    fewName = "button_blue_",
    uniqueName = "button_red_",
    heroName = "heroes_",
    spellName = "spells_",
    repeatName = "same_";

    /// <summary>
    /// Maps a card id to the index of the copy kept visible while duplicates are hidden.
    /// </summary>
    private Dictionary<int, int> maxRepeatCard = new Dictionary<int, int>();

    public UIButton repeatCardButton1;
    public UIButton repeatCardButton2;

    void Awake()
    {
        // Hidden cards are reparented here, outside the grid, so the grid no longer lays them out.
        rootTransform = UIRoot.list[0].transform;
    }

    public Transform GridTransform
    {
        set
        {
            gridTransform = value;
        }
    }

    public List<Transform> TransformCart
    {
        set
        {
            transformCart = value;
        }
    }

    public void ChangeFilterSimple()
    {
        // UIButton.current is the button that fired, and its sprite becomes simpleName plus "on"
        // or "off", such as "button_green_off". It is read without a null check, so this toggle
        // must be called from a button event.
        IsSimple = !IsSimple;
        if (IsSimple)
        {
            UIButton.current.normalSprite = simpleName + "on";
        }
        else
        {
            UIButton.current.normalSprite = simpleName + "off";
        }
        for (int i = 0; i < transformCart.Count; i++)
        {
            FilterSimple(i);
        }
    }

    public void ChangeFilterFew()
    {
        IsFew = !IsFew;
        if (IsFew)
        {
            UIButton.current.normalSprite = fewName + "on";
        }
        else
        {
            UIButton.current.normalSprite = fewName + "off";
        }
        for (int i = 0; i < transformCart.Count; i++)
        {
            FilterFew(i);
        }
    }

    public void ChangeFilterUnique()
    {
        IsUnique = !IsUnique;
        if (IsUnique)
        {
            UIButton.current.normalSprite = uniqueName + "on";
        }
        else
        {
            UIButton.current.normalSprite = uniqueName + "off";
        }
        for (int i = 0; i < transformCart.Count; i++)
        {
            FilterUnique(i);
        }
    }

    public void ChangeFilterHero()
    {
        IsHero = !IsHero;
        if (IsHero)
        {
            UIButton.current.normalSprite = heroName + "on";
        }
        else
        {
            UIButton.current.normalSprite = heroName + "off";
        }
        for (int i = 0; i < transformCart.Count; i++)
        {
            FilterHero(i);
        }
    }

    public void ChangeFilterSpell()
    {
        IsSpell = !IsSpell;
        // This toggle tolerates a null UIButton.current, which lets ActivateTrainingFilter call it
        // directly.
        if (UIButton.current != null)
        {
            if (IsSpell)
            {			
				UIButton.current.normalSprite = spellName + "on";
            }
            else
            {
                UIButton.current.normalSprite = spellName + "off";
            }
        }
        for (int i = 0; i < transformCart.Count; i++)
        {
            FilterSpell(i);
        }
    }

    public void ChangeFilterRepeatCards()
    {
        InRepeat = !InRepeat;
        if (InRepeat)
        {
            UIButton.current.normalSprite = repeatName + "on";
        }
        else
        {
            UIButton.current.normalSprite = repeatName + "off";
        }
        // The hiding pass walks indices in order. The first copy of each id becomes its keeper
        // until a copy with a higher level, or equal level and higher exp, replaces it.
        for (int i = 0; i < transformCart.Count; i++)
        {
            FilterRepeatCards(i);
        }
        // Showing duplicates again clears the bookkeeping, so the next hiding pass picks keepers
        // from scratch.
        if (InRepeat)
        {
            cartHave.Clear();
            repeatCardCurrent.Clear();
            maxRepeatCard.Clear();
        }
    }

    public void SetStateRepeat(bool repeat)
    {
        // Works like ChangeFilterRepeatCards but sets the state instead of flipping it, and
        // updates both repeat buttons directly, so it needs no button event.
        InRepeat = repeat;
        if (InRepeat)
        {
            repeatCardButton1.normalSprite = repeatCardButton2.normalSprite = repeatName + "on";
        }
        else
        {
            repeatCardButton1.normalSprite = repeatCardButton2.normalSprite = repeatName + "off";
        }

        for (int i = 0; i < transformCart.Count; i++)
        {
            FilterRepeatCards(i);
        }
        if (InRepeat)
        {
            cartHave.Clear();
            repeatCardCurrent.Clear();
            maxRepeatCard.Clear();
        }
    }
	
	public void UpdateCart(int pos)
	{
		// Reapplies to one card the rarity filter that matches its unique value and the type
		// filter that matches IsSpell, then the repeat filter. Any unique value other than 0 or 1
		// goes to FilterUnique.
		if(HeroesVariables.infoOfCart[pos].unique == 0)
		{
			FilterSimple(pos);
		}
		else if(HeroesVariables.infoOfCart[pos].unique == 1)
		{
			FilterFew(pos);
		}
		else
		{
			FilterUnique(pos);
		}
		if(!HeroesVariables.infoOfCart[pos].IsSpell)
		{
			FilterHero(pos);
		}
		else
		{
			FilterSpell(pos);
		}
		FilterRepeatCards(pos);
	}

    private void FilterSimple(int i)
    {
        if (HeroesVariables.infoOfCart[i].IsSold)
        {
            return;
        }
		
		// InSlot is refreshed here, and this filter leaves a card in a slot alone.
		InSlot = transformCart[i].parent.CompareTag("Slot");
        if (HeroesVariables.infoOfCart[i].unique == 0 && !InSlot)
        {
		
            if (!IsSimple)
            {
                // The card is hidden only if no type or repeat filter already hid it. Either way
                // its index joins simpleCart, so a later type toggle will not show it.
                if (!heroCart.Contains(i) && !spellCart.Contains(i) && !repeatCards.Contains(i))
                {
                    transformCart[i].gameObject.SetActive(false);
                    transformCart[i].parent = rootTransform;
                }
                simpleCart.Add(i);
            }
            else
            {
                // The card is shown again only when no type or repeat list still holds it. Its
                // index leaves simpleCart either way.
                if (!heroCart.Contains(i) && !spellCart.Contains(i) && !repeatCards.Contains(i))
                {
                    transformCart[i].parent = gridTransform;
                    transformCart[i].gameObject.SetActive(true);
					transformCart[i].SendMessage("ChangeParent");
                }
                simpleCart.Remove(i);
            }
        }
    }

    private void FilterFew(int i)
    {
        if (HeroesVariables.infoOfCart[i].IsSold)
        {
            return;
        }
		
		InSlot = transformCart[i].parent.CompareTag("Slot");
        if (HeroesVariables.infoOfCart[i].unique == 1 && !InSlot)
        {
            if (!IsFew)
            {
                if (!heroCart.Contains(i) && !spellCart.Contains(i) && !repeatCards.Contains(i))
                {
                    transformCart[i].gameObject.SetActive(false);
                    transformCart[i].parent = rootTransform;
                    transformCart[i].localPosition = Vector3.right * 1000;
                }
                fewCart.Add(i);
            }
            else
            {
                if (!heroCart.Contains(i) && !spellCart.Contains(i) && !repeatCards.Contains(i))
                {
                    transformCart[i].parent = gridTransform;
                    transformCart[i].gameObject.SetActive(true);
					transformCart[i].SendMessage("ChangeParent");
                }
                fewCart.Remove(i);
            }
        }
    }

    private void FilterUnique(int i)
    {
        if (HeroesVariables.infoOfCart[i].IsSold)
        {
            return;
        }
        // An index with no entry in transformCart is ignored instead of throwing.
        if (i > transformCart.Count - 1)
        {
            return;
        }
		
		InSlot = transformCart[i].parent.CompareTag("Slot");
		
        if (HeroesVariables.infoOfCart[i].unique == 2 && !InSlot)
        {
            if (!IsUnique)
            {
                if (!heroCart.Contains(i) && !spellCart.Contains(i) && !repeatCards.Contains(i))
                {
                    transformCart[i].gameObject.SetActive(false);
                    transformCart[i].parent = rootTransform;
                    transformCart[i].localPosition = Vector3.right * 1000;
                }
                uniqueCart.Add(i);			
            }
            else
            {
                if (!heroCart.Contains(i) && !spellCart.Contains(i) && !repeatCards.Contains(i))
                {
                    transformCart[i].parent = gridTransform;
                    transformCart[i].gameObject.SetActive(true);
					transformCart[i].SendMessage("ChangeParent");
                }
                uniqueCart.Remove(i);
            }			
        }
    }

    private void FilterHero(int i)
    {
        if (HeroesVariables.infoOfCart[i].IsSold)
        {
            return;
        }
		
		InSlot = transformCart[i].parent.CompareTag("Slot");
        if (!HeroesVariables.infoOfCart[i].IsSpell && !InSlot)
        {
            if (!IsHero)
            {
                // Type filters check all three rarity lists and repeatCards, mirroring the rarity
                // filters.
                if (!simpleCart.Contains(i) && !fewCart.Contains(i) && !uniqueCart.Contains(i) && !repeatCards.Contains(i))
                {
                    transformCart[i].gameObject.SetActive(false);
                    transformCart[i].parent = rootTransform;
                    transformCart[i].localPosition = Vector3.right * 1000;
                }
                heroCart.Add(i);
            }
            else
            {
                if (!simpleCart.Contains(i) && !fewCart.Contains(i) && !uniqueCart.Contains(i) && !repeatCards.Contains(i))
                {
                    transformCart[i].parent = gridTransform;
                    transformCart[i].gameObject.SetActive(true);
					transformCart[i].SendMessage("ChangeParent");
                }
                heroCart.Remove(i);
            }
        }
    }

    private void FilterSpell(int i)
    {
        if (HeroesVariables.infoOfCart[i].IsSold)
        {
            return;
        }
		
		InSlot = transformCart[i].parent.CompareTag("Slot");
        if (HeroesVariables.infoOfCart[i].IsSpell && !InSlot)
        {
            if (!IsSpell)
            {
                if (!simpleCart.Contains(i) && !fewCart.Contains(i) && !uniqueCart.Contains(i) && !repeatCards.Contains(i))
                {
                    transformCart[i].gameObject.SetActive(false);
                    transformCart[i].parent = rootTransform;
                    transformCart[i].localPosition = Vector3.right * 1000;
                }
                spellCart.Add(i);
            }
            else
            {
                if (!simpleCart.Contains(i) && !fewCart.Contains(i) && !uniqueCart.Contains(i) && !repeatCards.Contains(i))
                {
                    transformCart[i].parent = gridTransform;
                    transformCart[i].gameObject.SetActive(true);
					transformCart[i].SendMessage("ChangeParent");
                }
                spellCart.Remove(i);
            }
        }
    }

    /// <summary>
    /// With duplicates hidden, keeps one copy per card id, the one with the highest level, or the
    /// highest exp when levels tie, and hides the rest in repeatCards.
    /// </summary>
    private void FilterRepeatCards(int i)
    {
        if (HeroesVariables.infoOfCart[i].IsSold)
        {
            return;
        }
		
		InSlot = transformCart[i].parent.CompareTag("Slot");
		
        if (!InSlot)
        {
            if (!InRepeat)
            {
                // The first copy seen for an id becomes that id's keeper.
                if (!maxRepeatCard.ContainsKey(HeroesVariables.AvailableCarts[i]))
                {
                    maxRepeatCard.Add(HeroesVariables.AvailableCarts[i], i);
                }
                else if (!maxRepeatCard.ContainsValue(i) && !repeatCards.Contains(i))
                {
                    // Keepers and copies already hidden are skipped, so rerunning the pass over
                    // the same indices changes nothing.
                    int positionMaxCart = maxRepeatCard[HeroesVariables.AvailableCarts[i]];
                    // Example: if the keeper is level 2 and this copy is level 3, the keeper is
                    // hidden, its index goes into repeatCards, and this copy becomes the keeper.
                    if (HeroesVariables.infoOfCart[i].level > HeroesVariables.infoOfCart[positionMaxCart].level)
                    {
                        transformCart[positionMaxCart].gameObject.SetActive(false);
                        transformCart[positionMaxCart].parent = rootTransform;
                        transformCart[positionMaxCart].localPosition = Vector3.right * 1000;
                        repeatCards.Add(maxRepeatCard[HeroesVariables.AvailableCarts[i]]);
                        maxRepeatCard[HeroesVariables.AvailableCarts[i]] = i;
                    }
                    else if (HeroesVariables.infoOfCart[i].level == HeroesVariables.infoOfCart[positionMaxCart].level)
                    {
                        // On equal levels the higher exp wins. An exact tie keeps the existing
                        // keeper.
                        if (HeroesVariables.infoOfCart[i].exp > HeroesVariables.infoOfCart[positionMaxCart].exp)
                        {
                            transformCart[positionMaxCart].gameObject.SetActive(false);
                            transformCart[positionMaxCart].parent = rootTransform;
                            transformCart[positionMaxCart].localPosition = Vector3.right * 1000;
                            repeatCards.Add(maxRepeatCard[HeroesVariables.AvailableCarts[i]]);
                            maxRepeatCard[HeroesVariables.AvailableCarts[i]] = i;
                        }
                        else
                        {
                            transformCart[i].gameObject.SetActive(false);
                            transformCart[i].parent = rootTransform;
                            transformCart[i].localPosition = Vector3.right * 1000;
                            repeatCards.Add(i);
                        }
                    }
                    else
                    {
                        // A copy with a lower level than the keeper is hidden.
                        transformCart[i].gameObject.SetActive(false);
                        transformCart[i].parent = rootTransform;
                        transformCart[i].localPosition = Vector3.right * 1000;
                        repeatCards.Add(i);
                    }
                }
            }
            else
            {
                // Showing duplicates again restores each index in repeatCards unless a rarity or
                // type list still holds it. Keepers were never in repeatCards, so they are
                // untouched.
                if (repeatCards.Contains(i))
                {
                    if (!heroCart.Contains(i) && !spellCart.Contains(i) && !simpleCart.Contains(i) && !fewCart.Contains(i) && !uniqueCart.Contains(i))
                    {
                        transformCart[i].parent = gridTransform;
                        transformCart[i].gameObject.SetActive(true);
						transformCart[i].SendMessage("ChangeParent");
                    }
                    repeatCards.Remove(i);
                }
            }
        }
    }
	
	public void RemoveRepeatCard(int i)
	{
		// This acts only while duplicates are hidden and the index is in repeatCardCurrent. It
		// drops the index there, and the card's id from cartHave.
		if (HeroesVariables.infoOfCart[i].IsSold)
        {
            return;
        }
		
        if(!InRepeat && repeatCardCurrent.Contains(i))
		{
			repeatCardCurrent.Remove(i);
			cartHave.Remove(HeroesVariables.AvailableCarts[i]);
		}
	}
	
	public void ActivateTrainingFilter()
	{
		// Does nothing until TransformCart has been set. Setting IsSpell to true first makes the
		// toggle flip it to false, so spell cards are hidden.
		if(transformCart == null)
		{
			return;
		}
		
		IsSpell = true;
		ChangeFilterSpell();
		
		for(int i = 0; i < transformCart.Count;i++)
		{
			if(!HeroesVariables.infoOfCart[i].IsSpell)
			{
				// Hero cards with cloth or mana above 200, or tree above 210, are hidden: cloth
				// 201 hides, while 200/200/210 stays. They go into no filter list, so a later
				// toggle that shows hero cards brings them back too.
				if(HeroesVariables.infoOfCart[i].cloth > 200 || HeroesVariables.infoOfCart[i].mana > 200 || HeroesVariables.infoOfCart[i].tree > 210)
				{
					if(transformCart[i] != null)
					{
						transformCart[i].gameObject.SetActive(false);
                    	transformCart[i].parent = rootTransform;
                    	transformCart[i].localPosition = Vector3.right * 1000;
					}
				}
			}
		}
	}
}
