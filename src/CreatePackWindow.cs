using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Deck editor: the card pool (gridCartsUp, one CartLibraryPack per owned card) and the deck
/// slots the cards are dragged into. DeckComponent loads a deck into the slots and saves them.
/// </summary>
public class CreatePackWindow : WindowCardsRoot
{
	#region Public Variables

	public static CreatePackWindow createPackComponent;

	public UIScrollView scrollView;
	public UIGrid gridCartsUp;
	// Card template carrying CartLibraryPack and UIDragDropCart (a prefab, not an active scene object).
	public GameObject cartPack;
	public FiltersComponent componentFilters;
	// The deck slots, laid out like the pre-battle ones: open, for sale, locked.
	public SlotRoot[] slotMassive = new SlotRoot[9];

	#endregion

	#region Private Variables

	// Indexed like HeroesVariables.infoOfCart; sold cards keep a null entry.
	private List<CartLibraryPack> InstCarts = new List<CartLibraryPack>();
	private List<Transform> cartTransform = new List<Transform>();
	// Bag ids the slot cards answer with, in slot order.
	private List<int> deckCards;
	private int minDepth = int.MinValue;

	#endregion

	public FiltersComponent ComponentFilter
	{
		get
		{
			return componentFilters;
		}
	}

	#region Logic

	/// <summary>
	/// Set before any card exists, because CartLibraryPack.Awake reads the scroll view and filters.
	/// </summary>
	void Awake()
	{
		createPackComponent = this;
	}

	void Start()
	{
		UpdateSlotInfo();
		for (int countBlock = GameVariables.variables.AvailableSlots + GameVariables.variables.AmountPaySlots; countBlock < slotMassive.Length; countBlock++)
		{
			slotMassive[countBlock].BlockedSlot(countBlock - 3);
		}

		for (int i = 0; i < HeroesVariables.amountCart; i++)
		{
			if (!HeroesVariables.infoOfCart[i].IsSold)
			{
				AddCart(i);
			}
			else
			{
				InstCarts.Add(null);
				cartTransform.Add(null);
			}
		}

		componentFilters.TransformCart = cartTransform;
		componentFilters.GridTransform = gridCartsUp.transform;
		gridCartsUp.Reposition();

		Menu.component.updateCartInfo += UpdateCartInfo;
		Menu.component.updateSlotInfo += UpdateSlotInfo;
	}

	void AddCart(int pos)
	{
		CartLibraryPack cart = NGUITools.AddChild(gridCartsUp.gameObject, cartPack).GetComponent<CartLibraryPack>();
		InstCarts.Add(cart);
		cartTransform.Add(cart.mainTransform);

		if (minDepth == int.MinValue)
		{
			minDepth = cart.mainSprite.depth;
		}

		cart.PosInMassive(pos);
		minDepth = cart.ChangeDepth(minDepth);
	}

	void UpdateCartInfo(int posMassive)
	{
		if (HeroesVariables.infoOfCart[posMassive].IsSold)
		{
			Destroy(InstCarts[posMassive].gameObject);
		}
		else
		{
			InstCarts[posMassive].PosInMassive(posMassive);
		}
	}

	/// <summary>
	/// The first AvailableSlots slots take cards, the next AmountPaySlots are for sale.
	/// </summary>
	void UpdateSlotInfo()
	{
		for (int countNone = 0; countNone < GameVariables.variables.AvailableSlots; countNone++)
		{
			slotMassive[countNone].NonePaySlot();
		}
		for (int countPay = GameVariables.variables.AvailableSlots; countPay < GameVariables.variables.AvailableSlots + GameVariables.variables.AmountPaySlots; countPay++)
		{
			slotMassive[countPay].SetPayNumber(countPay - 3);
		}
	}

	#endregion

	#region Comunications

	public void AddNewCards(int[] cards)
	{
		for (int i = 0; i < cards.Length; i++)
		{
			AddCart(cards[i]);
		}
		gridCartsUp.repositionNow = true;
	}

	/// <summary>
	/// Empties the slots, then puts the deck's cards (bag ids) into them in order.
	/// </summary>
	public void ShowDeck(int[] cards)
	{
		for (int i = 0; i < slotMassive.Length; i++)
		{
			slotMassive[i].ResetSlot();
		}

		for (int i = 0; i < cards.Length; i++)
		{
			int pos = HeroesVariables.getPosBagId[cards[i]];
			InstCarts[pos].gameObject.SetActive(true);
			InstCarts[pos].mainTransform.parent = slotMassive[i].transform;
			InstCarts[pos].GetComponent<UIDragDropCart>().ChangeParent();
			Destroy(InstCarts[pos].GetComponent<SpringPosition>());
		}
	}

	/// <summary>
	/// Bag ids of the cards now in the slots: each card answers GetBagID with SetBagID.
	/// </summary>
	public List<int> GetDeckCards()
	{
		deckCards = new List<int>();
		for (int i = 0; i < slotMassive.Length; i++)
		{
			if (slotMassive[i].Child != null)
			{
				slotMassive[i].Child.SendMessage("GetBagID", mainGameObject);
			}
		}
		return deckCards;
	}

	void SetBagID(int inBagId)
	{
		deckCards.Add(inBagId);
	}

	#endregion
}
