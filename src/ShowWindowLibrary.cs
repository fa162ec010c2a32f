using UnityEngine;

/// <summary>
/// The card library: one CartLibrary card per owned card, in the order of HeroesVariables
/// indexes. A click on a card opens the upgrade window.
/// </summary>
public class ShowWindowLibrary : CardGridWindow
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
		BuildCards(gridCarts, cartLibrary, componentFilters);
		// The library is the last window Menu.ResetWindows builds: the menu can open now.
		Menu.component.InitMenu = true;
	}

	protected override CardRoot AddCard(int pos)
	{
		CartLibrary cart = (CartLibrary)base.AddCard(pos);
		cart.mainButton.onClick.Add(new EventDelegate(cart.ActiveUpgrade));
		return cart;
	}

	#endregion
}
