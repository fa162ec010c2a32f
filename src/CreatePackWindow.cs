using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Deck editor: the card pool (gridCartsUp, one CartLibraryPack per owned card) and the deck
/// slots the cards are dragged into. DeckComponent loads a deck into the slots and saves them.
/// </summary>
public class CreatePackWindow : CardGridWindow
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

	// Bag ids the slot cards answer with, in slot order.
	private List<int> deckCards;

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

		BuildCards(gridCartsUp, cartPack, componentFilters);
		Menu.component.updateSlotInfo += UpdateSlotInfo;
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

	/// <summary>
	/// Empties the slots, then puts the deck's cards (bag ids) into them in order.
	/// </summary>
	public void ShowDeck(int[] bagIds)
	{
		for (int i = 0; i < slotMassive.Length; i++)
		{
			slotMassive[i].ResetSlot();
		}

		for (int i = 0; i < bagIds.Length; i++)
		{
			int pos = HeroesVariables.getPosBagId[bagIds[i]];
			cards[pos].gameObject.SetActive(true);
			cards[pos].mainTransform.parent = slotMassive[i].transform;
			cards[pos].GetComponent<UIDragDropCart>().ChangeParent();
			Destroy(cards[pos].GetComponent<SpringPosition>());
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
