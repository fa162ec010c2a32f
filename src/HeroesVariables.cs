using System.Collections.Generic;

/// <summary>
/// The player's card collection and the card tables of the design document. Every owned card
/// gets the next index ("posInMassive") in AvailableCarts, infoOfCart and UpdateCarts;
/// getPosBagId finds that index from the server bag id. Cards are never removed.
/// </summary>
public static class HeroesVariables
{
	#region Collection
	// Stats of each owned card by index.
	public static List<CartInfo> infoOfCart = new List<CartInfo>();

	// Card type id of each owned card by index.
	public static List<int> AvailableCarts = new List<int>();

	// Bag id -> index.
	public static Dictionary<int, int> getPosBagId = new Dictionary<int, int>();

	// Index -> level -> card stats and upgrade price at that level.
	public static List<Dictionary<int, CartUpdate>> UpdateCarts = new List<Dictionary<int, CartUpdate>>();

	public static DeckData[] decksPlayer = new DeckData[0];

	// Number of owned cards at login.
	public static int amountCart;
	#endregion

	#region Tables
	// Hero id -> stats of each level, [0] = level 1 (server "heroes").
	public static Dictionary<string, HeroesInf[]> heroesData;

	// Highest card level.
	public static int levelCards;

	// Experience a card needs for an upgrade.
	public static int expCards;

	// Rarity -> target level -> upgrade price.
	public static Dictionary<string, DataBasePlayer>[] costCards;

	// Prices of the deck slots after the three free ones (index = slot - 3).
	public static SlotsPlayer[] paySlots;
	#endregion

	#region Methods
	public static void InitVariables()
	{
		infoOfCart = new List<CartInfo>();
		AvailableCarts = new List<int>();
		getPosBagId = new Dictionary<int, int>();
		UpdateCarts = new List<Dictionary<int, CartUpdate>>();
		decksPlayer = new DeckData[0];
		amountCart = 0;
	}

	public static void AddCardsDataHeroes(DataOfHeroes[] heroes)
	{
		for (int i = 0; i < heroes.Length; i++)
		{
			AddCardDataHeroes(heroes[i]);
		}
	}

	/// <summary>
	/// Adds an owned card given by bag id, type, level and exp; the stats come from heroesData.
	/// </summary>
	public static int AddCardDataHeroes(DataOfHeroes hero)
	{
		return AddCartInfo(new CartInfo(hero, heroesData[hero.heroId][hero.level - 1]), hero.heroId);
	}

	/// <summary>
	/// Adds an owned card given with its stats (battle reward, promo code).
	/// </summary>
	public static int AddCart(HeroesInf hero)
	{
		return AddCartInfo(new CartInfo(hero), hero.id);
	}

	/// <summary>
	/// Refreshes an owned card after an upgrade or a battle.
	/// </summary>
	public static void UpdateInfoCart(HeroesInf hero)
	{
		infoOfCart[getPosBagId[hero.inBagId]].Refresh(hero);
	}

	// Design "cards_slots": keys "1", "2", ... in slot order; id is the level that unlocks it.
	public static void UpdateDataSlots(Dictionary<string, DataBasePlayer> cardsSlots)
	{
		paySlots = new SlotsPlayer[cardsSlots.Count];
		for (int i = 0; i < paySlots.Length; i++)
		{
			DataBasePlayer slot = cardsSlots[(i + 1).ToString()];
			paySlots[i] = new SlotsPlayer(slot.gold, slot.silver, slot.id);
		}
	}

	// Design "cards_levels": keys are the rarities "0", "1", "2".
	public static void InitCostCards(Dictionary<string, Dictionary<string, DataBasePlayer>> cardsLevels)
	{
		costCards = new Dictionary<string, DataBasePlayer>[cardsLevels.Count];
		for (int i = 0; i < costCards.Length; i++)
		{
			costCards[i] = cardsLevels[i.ToString()];
		}
	}

	private static int AddCartInfo(CartInfo cart, string heroId)
	{
		int pos = infoOfCart.Count;
		infoOfCart.Add(cart);
		AvailableCarts.Add(cart.id);
		getPosBagId[cart.inBagId] = pos;

		Dictionary<int, CartUpdate> levels = new Dictionary<int, CartUpdate>();
		HeroesInf[] levelsData = heroesData[heroId];
		for (int i = 0; i < levelsData.Length; i++)
		{
			levels[i + 1] = new CartUpdate(levelsData[i]);
		}
		UpdateCarts.Add(levels);
		return pos;
	}
	#endregion
}
