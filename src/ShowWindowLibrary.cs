using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The card library: one CartLibrary card per owned card, in the order of HeroesVariables
/// indexes. A click on a card opens the upgrade window.
/// </summary>
public class ShowWindowLibrary : WindowCardsRoot
{
	#region Public Variables

	public static ShowWindowLibrary component;

	/// <summary>
	/// Library UI sounds (card put in a slot, card window opened, card upgraded).
	/// </summary>
	public static AudioSource effectSource;

	public UIGrid gridCarts;
	// Card template carrying CartLibrary (a prefab, not an active scene object).
	public GameObject cartLibrary;
	public FiltersComponent componentFilters;
	public UpgradeCart upgradeCart;

	#endregion

	#region Private Variables

	// Indexed like HeroesVariables.infoOfCart; sold cards keep a null entry.
	private List<CartLibrary> InstCarts = new List<CartLibrary>();
	private List<Transform> cartTransform = new List<Transform>();
	private int minDepth = int.MinValue;

	#endregion

	#region Logic

	void Awake()
	{
		component = this;
		effectSource = mainSource;
		CartLibrary.upgradeCart = upgradeCart;
	}

	/// <summary>
	/// Built on the first activation, which Menu makes after the login data arrived.
	/// </summary>
	void Start()
	{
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
		componentFilters.GridTransform = gridCarts.transform;
		gridCarts.Reposition();

		Menu.component.updateCartInfo += UpdateCartInfo;
		// The library is the last window Menu.ResetWindows builds: the menu can open now.
		Menu.component.InitMenu = true;
	}

	void AddCart(int pos)
	{
		CartLibrary cart = NGUITools.AddChild(gridCarts.gameObject, cartLibrary).GetComponent<CartLibrary>();
		InstCarts.Add(cart);
		cartTransform.Add(cart.mainTransform);

		if (minDepth == int.MinValue)
		{
			minDepth = cart.mainSprite.depth;
		}

		cart.PosInMassive(pos);
		// Each card draws above the previous one.
		minDepth = cart.ChangeDepth(minDepth);
		cart.mainButton.onClick.Add(new EventDelegate(cart.ActiveUpgrade));
	}

	/// <summary>
	/// After an upgrade the card is redrawn; a sold card leaves the library.
	/// </summary>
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

	#endregion

	#region Comunications

	/// <summary>
	/// Cards from collections and promo codes; indexes come in the order they were added.
	/// </summary>
	public void AddNewCards(int[] cards)
	{
		for (int i = 0; i < cards.Length; i++)
		{
			AddCart(cards[i]);
		}
		gridCarts.repositionNow = true;
	}

	#endregion
}
