using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Deck list of the library: one button per deck (titles from HeroesVariables.decksPlayer),
/// buying a new deck, loading a deck into the CreatePackWindow slots, saving and renaming it.
/// </summary>
public class DeckComponent : ComponentObject
{
	#region Public Variables

	/// <summary>
	/// Null until the deck window is first opened.
	/// </summary>
	public static DeckComponent componentDeck;

	// Children are the deck buttons, each with a UILabel for the title.
	public Transform containerButton;

	#endregion

	#region Private Variables

	private PayDeck messagePay = new PayDeck();
	private OperationDeckCarts messageCarts = new OperationDeckCarts();
	private RenameDeck messageRename = new RenameDeck();

	private Dictionary<UIButton, int> buttonsDeck = new Dictionary<UIButton, int>();
	private UILabel[] labelComponents;
	private DeckData[] dataDecks;
	private GameObject MainCamera;

	private int currentDeck = -1;

	#endregion

	#region Logic

	void Awake()
	{
		componentDeck = this;
		MainCamera = Camera.main.gameObject;

		labelComponents = new UILabel[containerButton.childCount];
		for (int i = 0; i < labelComponents.Length; i++)
		{
			labelComponents[i] = containerButton.GetChild(i).GetComponentInChildren<UILabel>();
			buttonsDeck.Add(containerButton.GetChild(i).GetComponent<UIButton>(), i);
		}

		UpdateData();
	}

	/// <summary>
	/// True when the selected button holds a bought deck.
	/// </summary>
	bool IsDeckSelected
	{
		get
		{
			return currentDeck >= 0 && currentDeck < dataDecks.Length;
		}
	}

	#endregion

	#region Comunications

	/// <summary>
	/// Re-reads the decks after get_all_decks, create_deck, update_deck and rename_deck replies;
	/// buttons past the bought decks show no title.
	/// </summary>
	public void UpdateData()
	{
		dataDecks = HeroesVariables.decksPlayer;

		for (int i = 0; i < labelComponents.Length; i++)
		{
			labelComponents[i].text = i < dataDecks.Length ? dataDecks[i].title : string.Empty;
		}
	}

	/// <summary>
	/// Buys one more deck ("New Deck"); the server checks the price. One deck per button.
	/// </summary>
	public void PayDeckGold()
	{
		messagePay.isGold = true;
		PayNewDeck();
	}

	public void PayDeckSilver()
	{
		messagePay.isGold = false;
		PayNewDeck();
	}

	void PayNewDeck()
	{
		if (dataDecks.Length >= labelComponents.Length)
		{
			return;
		}
		MainCamera.SendMessage("SendOnServer", messagePay);
	}

	/// <summary>
	/// The pressed deck button's deck goes into the slots; a button without a deck empties them.
	/// </summary>
	public void SelectDeck()
	{
		currentDeck = buttonsDeck[UIButton.current];
		CreatePackWindow.createPackComponent.ShowDeck(IsDeckSelected ? dataDecks[currentDeck].cards : new int[0]);
	}

	/// <summary>
	/// Sends the cards now in the slots as the selected deck.
	/// </summary>
	public void SaveDeck()
	{
		if (!IsDeckSelected)
		{
			return;
		}
		messageCarts.deck = dataDecks[currentDeck].id;
		messageCarts.cards = CreatePackWindow.createPackComponent.GetDeckCards();
		MainCamera.SendMessage("SendOnServer", messageCarts);
	}

	/// <summary>
	/// Input submit: the typed text becomes the selected deck's title.
	/// </summary>
	public void RenameCurrentDeck()
	{
		if (!IsDeckSelected)
		{
			return;
		}
		messageRename.deck = dataDecks[currentDeck].id;
		messageRename.title = UIInput.current.value;
		MainCamera.SendMessage("SendOnServer", messageRename);
	}

	#endregion
}
