using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>J8-J12, J22-J24: card library, decks, upgrades, sales, slots and the store, run through the Menu scene.</summary>
public class CollectionTests : GameTest
{
	static int accounts;

	/// <summary>A fresh account on the server stand-in, logged in through the login window until the menu opened.</summary>
	static Account LogIn(Menu menu, Action<Account> setup = null)
	{
		string login = "col" + (++accounts) + "_" + Environment.ProcessId % 1000;
		Account account = Server.State.AddAccount(login, "pass" + accounts);
		lock (Server.State.Sync) setup?.Invoke(account);
		// The first frame's ping reply is read before the user types (Connect would take it for the login reply).
		Until(() => Log.Contains("\n{\"_op\":\"connect\",\"_status\":200}"));
		menu.loginField.value = login;
		menu.passwordField.value = account.Password;
		menu.ConnectToServer();
		Until(() => menu.MainMenu.activeSelf && ShowWindowLibrary.component != null);
		return account;
	}

	/// <summary>What NGUI does on a click: the button is current while its onClick runs.</summary>
	static void Click(Component button) { button.SendMessage("OnClick"); }

	static T Find<T>(Component parent, string path) where T : Component { return parent.transform.Find(path).GetComponent<T>(); }

	static string[] Shown(UIGrid grid)
	{
		return Enumerable.Range(0, grid.transform.childCount).Select(i => grid.transform.GetChild(i))
			.Where(t => t.gameObject.activeSelf).Select(t => t.name).OrderBy(n => n).ToArray();
	}

	[Fact]
	public void J8LibraryShowsEveryCardAndFiltersHideByRarityTypeAndDuplicates()
	{
		Menu menu = StartMenu();
		LogIn(menu);
		Click(menu.MainMenu.transform.Find("ButtonLibrary").GetComponent<UIButton>());
		ShowWindowLibrary library = ShowWindowLibrary.component;
		Assert.False(menu.MainMenu.activeSelf);
		Assert.Equal(new[] { "0", "0", "13", "2", "4", "9" }, Shown(library.gridCarts));
		CartLibrary unique = library.gridCarts.GetComponentsInChildren<CartLibrary>().Single(c => c.name == "4");
		Assert.Equal("CartBlue", unique.mainSprite.spriteName);
		Assert.Equal("220", unique.health.text);

		Transform filters = library.componentFilters.transform;
		Click(filters.Find("ButtonSpell"));
		Assert.Equal("spells_off", filters.Find("ButtonSpell").GetComponent<UISprite>().spriteName);
		Assert.Equal(new[] { "0", "0", "2", "4" }, Shown(library.gridCarts));
		Click(filters.Find("ButtonFew"));
		Assert.Equal(new[] { "0", "0", "2" }, Shown(library.gridCarts));
		Click(filters.Find("ButtonRepeat1"));
		Assert.Equal(new[] { "0", "2" }, Shown(library.gridCarts));
		Click(filters.Find("ButtonSpell"));
		Click(filters.Find("ButtonFew"));
		Assert.Equal(new[] { "0", "13", "2", "4", "9" }, Shown(library.gridCarts));
		Click(filters.Find("ButtonRepeat1"));
		Assert.Equal(6, Shown(library.gridCarts).Length);
		Click(library.transform.Find("ButtonClose"));
		Assert.True(menu.MainMenu.activeSelf);
	}

	/// <summary>A drag as NGUI sends it: pressed on the card, released over the slot.</summary>
	static void Drag(Component card, Component slot)
	{
		UICamera.mRayHitObject = card.gameObject;
		card.SendMessage("OnDragStart");
		UICamera.mRayHitObject = slot.gameObject;
		card.SendMessage("OnDragEnd");
		Frames(1);
	}

	static string Text(Component parent, string path) { return Find<UILabel>(parent, path).text; }

	[Fact]
	public void J9DeckIsBoughtFilledRenamedAndShownInThePreBattleWindow()
	{
		Menu menu = StartMenu();
		Account account = LogIn(menu, a => a.Silver = 5000);
		Click(menu.MainMenu.transform.Find("ButtonLibrary"));
		CreatePackWindow pack = CreatePackWindow.createPackComponent;
		Click(pack.transform.Find("ButtonDecks"));
		Transform decks = DeckComponent.componentDeck.transform;
		Assert.Equal("Deck 1", Text(decks, "Decks/Deck0/Label"));

		Click(decks.Find("ButtonPaySilver"));
		Until(() => Text(decks, "Decks/Deck1/Label") == "New Deck");
		Assert.Equal("2000", menu.silverLabel.text);
		Assert.Equal(2000, account.Silver);

		Click(decks.Find("Decks/Deck1"));
		CartLibraryPack[] cards = pack.gridCartsUp.GetComponentsInChildren<CartLibraryPack>();
		Drag(cards.First(c => c.name == "4"), pack.slotMassive[0]);
		Drag(cards.First(c => c.name == "9"), pack.slotMassive[1]);
		Assert.Equal("4", pack.slotMassive[0].Child.name);
		Assert.Equal(4, pack.gridCartsUp.transform.childCount);
		Click(decks.Find("ButtonSave"));
		Until(() => HeroesVariables.decksPlayer[1].cards.Length == 2);
		Assert.Equal(new[] { 4, 5 }, account.Decks[1].Cards);

		UIInput title = Find<UIInput>(decks, "InputTitle");
		title.value = "Rush";
		title.Submit();
		Until(() => Text(decks, "Decks/Deck1/Label") == "Rush");
		Assert.Equal("Rush", account.Decks[1].Title);

		PreBattleWindow preBattle = PreBattleWindow.component;
		menu.PreBattleWindowObj.GetComponent<NGUIAnimWindow>().WindowActivate();
		Frames(1);
		Assert.Equal("Rush", Text(preBattle.containerButton, "Deck1/Label"));
		Click(preBattle.containerButton.GetChild(1));
		Frames(1);
		Assert.Equal(new[] { "4", "9" }, preBattle.SlotMassive.Take(2).Select(s => s.Child.name));
		Assert.Null(preBattle.SlotMassive[2].Child);
	}

	[Fact]
	public void Smoke()
	{
		Menu menu = StartMenu();
		Account a = LogIn(menu);
		Assert.Equal(6, HeroesVariables.amountCart);
	}
}
