/// <summary>
/// Loads the shared static assets of each scene; the classes' LoadResources must run before
/// their objects start.
/// </summary>
public static class StaticResourcesComponent
{
	// Deck slot sounds of the pre-battle window.
	public static void LoadMenuResources()
	{
		SlotRoot.LoadResources();
	}

	// Bases, buildings, crossbows and build icons of the battle.
	public static void LoadBattleResources()
	{
		Base.LoadResources();
		ResourcePlaceLoad.LoadResources();
		BasicBuilding.LoadResources();
		Forge.LoadResources();
		ShopBuilders.LoadResources();
		CrossbowRoot.LoadResources();
		IconBuildTexture.LoadResources();
	}
}
