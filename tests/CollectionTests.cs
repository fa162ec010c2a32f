/*
 * Drives the Menu scene's collection windows with simulated clicks and drags against the
 * in-process game server. Each test starts from a fresh account whose server-side fields are set
 * under the server's lock before the client logs in. Helpers find UI children by transform path,
 * list which grid children are active, and count the requests the player sent or the replies the
 * client logged. Tests wait on those counters or on labels before checking both the UI and the
 * server's Account. The static player field ties the counters to the current test's login, so
 * LogIn (or a manual login) must run before Sent is used.
 */
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>J8-J12, J22-J24: card library, decks, upgrades, sales, slots and the store, run through the Menu scene.</summary>
public class CollectionTests : GameTest
{
	/// <summary>
	/// Login whose requests Sent counts. LogIn sets it, and so does the slot test that logs in by
	/// hand; being static, it keeps the last test's value until reset.
	/// </summary>
	static string player;

	/// <summary>A fresh account, logged in through the login window until the menu opened.</summary>
	static Menu LogIn(out Account account, Action<Account> setup = null)
	{
		account = NewAccount("col");
		// The setup runs under the server's lock before the client logs in, so the client reads
		// the changed account at login; a null setup leaves the account's defaults.
		lock (Server.State.Sync) setup?.Invoke(account);
		// Recorded before logging in so that Sent counts this account's requests from the first
		// one.
		player = account.Login;
		return LoggedIn(account);
	}

	/// <summary>
	/// A path with no matching child makes Find return null, so the test fails on GetComponent
	/// instead of getting a null back.
	/// </summary>
	static T Find<T>(Component parent, string path) where T : Component { return parent.transform.Find(path).GetComponent<T>(); }

	/// <summary>
	/// Names of the grid's active children, sorted as strings, so "13" comes before "2"; a card
	/// held twice appears twice, as in { "0", "0", "13", "2", "4", "9" }.
	/// </summary>
	static string[] Shown(UIGrid grid)
	{
		return Enumerable.Range(0, grid.transform.childCount).Select(i => grid.transform.GetChild(i))
			.Where(t => t.gameObject.activeSelf).Select(t => t.name).OrderBy(n => n).ToArray();
	}

	static string Text(Component parent, string path) { return Find<UILabel>(parent, path).text; }

	/// <summary>
	/// Only active cards are searched, and with duplicates the first in child order wins; if no
	/// card has the name, First throws.
	/// </summary>
	static CartLibrary LibraryCard(string id) { return ShowWindowLibrary.component.gridCarts.GetComponentsInChildren<CartLibrary>().First(c => c.name == id); }

	/// <summary>Requests of one op the logged-in player sent.</summary>
	static int Sent(string op) { return Sent(player, op).Count; }

	/// <summary>Replies of one op the game has read (it logs each incoming message on a line of its own).</summary>
	static int Replies(string op) { return System.Text.RegularExpressions.Regex.Matches(Log, "\n\\{\"_op\":\"" + op + "\",\"_status\"").Count; }

	static StoreWindow OpenStore(Menu menu, string tab)
	{
		// The store opens from the main menu; the one-frame wait lets its window activate before
		// the static component is read and checked.
		Click(menu.MainMenu.transform.Find("ButtonOpenShop"));
		Frames(1);
		StoreWindow store = StoreWindow.component;
		Assert.True(store.gameObject.activeSelf);
		// The tab is clicked only after the window is confirmed open, so a tab name that does not
		// exist fails at Find.
		Click(store.transform.Find(tab));
		return store;
	}

	[Fact]
	public void J8LibraryShowsEveryCardAndFiltersHideByRarityTypeAndDuplicates()
	{
		// The card at index 1 becomes level 2, so once duplicates are folded, the library keeps
		// one visible "0" and its level reads "2".
		Menu menu = LogIn(out _, a => a.Cards[1].Level = 2);
		Click(menu.MainMenu.transform.Find("ButtonLibrary"));
		ShowWindowLibrary library = ShowWindowLibrary.component;
		// The starting account holds six cards with two copies of hero 0, so the sorted list
		// repeats "0".
		Assert.Equal(new[] { "0", "0", "13", "2", "4", "9" }, Shown(library.gridCarts));
		Assert.Equal(("CartBlue", "220"), (LibraryCard("4").mainSprite.spriteName, LibraryCard("4").health.text));

		Transform filters = library.componentFilters.transform;
		// ButtonSpell switches spells off (its sprite becomes "spells_off"), which hides cards 13
		// and 9 and leaves four.
		Click(filters.Find("ButtonSpell"));
		Assert.Equal("spells_off", filters.Find("ButtonSpell").GetComponent<UISprite>().spriteName);
		Assert.Equal(new[] { "0", "0", "2", "4" }, Shown(library.gridCarts));
		// ButtonFew then hides card 4, and ButtonRepeat1 folds the two "0" copies into one.
		Click(filters.Find("ButtonFew"));
		Assert.Equal(new[] { "0", "0", "2" }, Shown(library.gridCarts));
		Click(filters.Find("ButtonRepeat1"));
		Assert.Equal(new[] { "0", "2" }, Shown(library.gridCarts));
		Assert.Equal("2", LibraryCard("0").level.text);
		// Turning spells and the other filter back on restores 13, 4 and 9, but the fold stays, so
		// five names show until ButtonRepeat1 is clicked again and all six return.
		Click(filters.Find("ButtonSpell"));
		Click(filters.Find("ButtonFew"));
		Assert.Equal(new[] { "0", "13", "2", "4", "9" }, Shown(library.gridCarts));
		Click(filters.Find("ButtonRepeat1"));
		Assert.Equal(6, Shown(library.gridCarts).Length);
		Click(library.transform.Find("ButtonClose"));
		Assert.True(menu.MainMenu.activeSelf);
	}

	[Fact]
	public void J9DeckIsBoughtFilledRenamedAndShownInThePreBattleWindow()
	{
		// 5000 silver covers one extra deck; the label check below shows the price is 3000 (5000
		// to 2000).
		Menu menu = LogIn(out Account account, a => a.Silver = 5000);
		Click(menu.MainMenu.transform.Find("ButtonLibrary"));
		CreatePackWindow pack = CreatePackWindow.createPackComponent;
		Click(pack.transform.Find("ButtonDecks"));
		Transform decks = DeckComponent.componentDeck.transform;
		Assert.Equal("Deck 1", Text(decks, "Decks/Deck0/Label"));

		Click(decks.Find("ButtonPaySilver"));
		// The new deck's label appears only after the server's reply, so waiting on it also waits
		// for the silver to change.
		Until(() => Text(decks, "Decks/Deck1/Label") == "New Deck");
		Assert.Equal(("2000", 2000), (menu.silverLabel.text, account.Silver));

		Click(decks.Find("Decks/Deck1"));
		CartLibraryPack[] cards = pack.gridCartsUp.GetComponentsInChildren<CartLibraryPack>();
		// The cards go into the first two slots of the newly selected deck. The account then
		// stores ids 4 and 5, not the hero names "4" and "9" that the cards show.
		Drag(cards.First(c => c.name == "4"), pack.slotMassive[0]);
		Drag(cards.First(c => c.name == "9"), pack.slotMassive[1]);
		Click(decks.Find("ButtonSave"));
		// Saving is complete only when the client's own deck list holds two cards, so the account
		// is read after that.
		Until(() => HeroesVariables.decksPlayer[1].cards.Length == 2);
		Assert.Equal(new[] { 4, 5 }, account.Decks[1].Cards);

		UIInput title = Find<UIInput>(decks, "InputTitle");
		title.value = "Rush";
		// Submit sends the new title; the deck label changes only when the reply comes back.
		title.Submit();
		Until(() => Text(decks, "Decks/Deck1/Label") == "Rush");
		Assert.Equal("Rush", account.Decks[1].Title);

		PreBattleWindow preBattle = PreBattleWindow.component;
		// The pre-battle window is opened directly, without a search, and the one-frame wait lets
		// it build its deck buttons before they are read.
		menu.PreBattleWindowObj.GetComponent<NGUIAnimWindow>().WindowActivate();
		Frames(1);
		Assert.Equal(("Rush", "1/2"), (Text(preBattle.containerButton, "Deck1/Label"), preBattle.lbPages.labelPage.text));
		// The second deck button fills the slots in saved order; with two cards, the third slot
		// stays empty.
		Click(preBattle.containerButton.GetChild(1));
		Frames(1);
		Assert.Equal(new[] { "4", "9" }, preBattle.SlotMassive.Take(2).Select(s => s.Child.name));
		Assert.Null(preBattle.SlotMassive[2].Child);
	}

	[Fact]
	public void J10CardIsUpgradedForSilverAndGoldAndRefusedWithoutExperienceOrMoney()
	{
		// Gold 12 and silver 600 pay for exactly one silver upgrade (500) and one gold upgrade
		// (10). Card index 2 has 250 experience for two levels; card index 3 has 100 experience
		// but will lack the money.
		Menu menu = LogIn(out Account account, a => { a.Gold = 12; a.Silver = 600; a.Cards[2].Exp = 250; a.Cards[3].Exp = 100; });
		Click(menu.MainMenu.transform.Find("ButtonLibrary"));
		Click(LibraryCard("2").mainButton);
		UpgradeCart upgrade = CartLibrary.upgradeCart;
		// At level 1 of 10, the next level costs 500 silver or 5 gold.
		Assert.Equal(("1/10", "500", "5"), (upgrade.labellevelToMax.text, upgrade.silverPay.text, upgrade.goldPay.text));

		Click(upgrade.silverButton);
		Until(() => upgrade.labelLevel.text == "2");
		// 600 minus 500 leaves 100 silver, and the gold price for the next level doubles to 10.
		Assert.Equal("100", menu.silverLabel.text);
		Assert.Equal("10", upgrade.goldPay.text);
		Click(upgrade.goldButton);
		Until(() => upgrade.labelLevel.text == "3");
		// 12 minus 10 leaves 2 gold.
		Assert.Equal("2", menu.goldLabel.text);
		Assert.Equal("3", LibraryCard("2").level.text);
		// After two upgrades the card is at level 3 with 50 experience left; gold and silver match
		// the labels on the server side.
		Assert.Equal((3, 50, 2, 100), (account.Cards[2].Level, account.Cards[2].Exp, account.Gold, account.Silver));
		// The 50 experience left shows as a half-filled bar.
		Assert.Equal(0.5f, upgrade.expSprite.fillAmount);

		// Short of experience: the hint pulses, nothing is sent.
		Assert.True(upgrade.labelDefExp.enabled);
		// The client checks experience itself: the click only pulses the hint, and the request
		// count stays where it was.
		int sent = Sent("updateHero");
		Click(upgrade.goldButton);
		Assert.True(upgrade.labelDefExp.GetComponent<TweenScale>().enabled);
		Assert.Equal(sent, Sent("updateHero"));

		// Short of money: the prices show red and the server refuses.
		Click(LibraryCard("4").mainButton);
		// Card "4" has enough experience, so the hint is off, but 2 gold and 100 silver are below
		// both prices, which turn red.
		Assert.False(upgrade.labelDefExp.enabled);
		Assert.Equal((Color.red, Color.red), (upgrade.goldPay.color, upgrade.silverPay.color));
		// Here the client still sends the request; waiting for one more logged reply proves the
		// refusal came back before level and gold are checked unchanged.
		int replies = Replies("updateHero");
		Click(upgrade.goldButton);
		Until(() => Replies("updateHero") > replies);
		Assert.Equal("1", upgrade.labelLevel.text);
		Assert.Equal((1, 2), (account.Cards[3].Level, account.Gold));
	}

	[Fact]
	public void J11CardIsSoldForSilverAndLeavesEveryWindowAndItsDeck()
	{
		Menu menu = LogIn(out Account account);
		Click(menu.MainMenu.transform.Find("ButtonLibrary"));
		Click(LibraryCard("0").mainButton);
		UpgradeCart upgrade = CartLibrary.upgradeCart;
		Click(upgrade.transform.Find("ButtonStartSell"));
		// The starting account sells a card for 200 silver.
		Assert.Equal("Sell this card for 200 silver?", upgrade.areYouSellCard.text);
		Assert.True(upgrade.areYouSellCard.gameObject.activeInHierarchy);
		Click(upgrade.transform.Find("WindowConfirmSell/ButtonSell"));
		// Confirming hides the upgrade window at once, before the server replies; the result
		// window shows only after the reply.
		Assert.False(upgrade.gameObject.activeSelf);
		Until(() => upgrade.windowSellCard.gameObject.activeInHierarchy);
		Assert.Equal("Card sold. You get 200 silver", upgrade.labelSellCard.text);
		// 1000 starting silver plus 200 gives 1200.
		Assert.Equal("1200", menu.silverLabel.text);
		Frames(1);
		// One copy of card 0 is left in the library, the deck editor and the pre-battle window (hidden cards wait under the UI root).
		Transform root = menu.transform.parent;
		// Inactive children are included because hidden windows still hold their card objects;
		// each of the three listings keeps exactly one copy of hero 0.
		Assert.Equal(new[] { 1, 1, 1 }, new CardRoot[][] { root.GetComponentsInChildren<CartLibrary>(true), root.GetComponentsInChildren<CartLibraryPack>(true),
			root.GetComponentsInChildren<PreBattleCart>(true) }.Select(cards => cards.Count(c => c.name == "0")));
		// The sold copy had bag id 1, so the account no longer finds it.
		Assert.Equal((1200, null), (account.Silver, account.Card(1)));
		// Deck 0 held bag ids 1, 2 and 3 and keeps only 2 and 3.
		Assert.Equal(new[] { 2, 3 }, account.Decks[0].Cards);
		// The server sends the decks again, so the deck that held the card shows the other two.
		Until(() => HeroesVariables.decksPlayer[0].cards.Length == 2);
		PreBattleWindow preBattle = PreBattleWindow.component;
		menu.PreBattleWindowObj.GetComponent<NGUIAnimWindow>().WindowActivate();
		Frames(1);
		Click(preBattle.containerButton.GetChild(0));
		Frames(1);
		// The remaining copy of hero 0 (bag 2) and hero 2 (bag 3) fill the first two slots.
		Assert.Equal(new[] { "0", "2" }, preBattle.SlotMassive.Take(2).Select(s => s.Child.name));
		Assert.Null(preBattle.SlotMassive[2].Child);
	}

	[Fact]
	public void J12DeckSlotsAreBoughtForGoldAndForSilver()
	{
		// A shared preset account is used here. Its slots, gold and silver are saved first and
		// restored in the finally block, so other tests see its values unchanged even if this one
		// fails.
		Account rich = Server.State.FindAccount("richman");
		(int slots, int gold, int silver) before = (rich.Slots, rich.Gold, rich.Silver);
		try
		{
			// With 3 slots owned, the fourth and fifth slots become the ones for sale.
			lock (Server.State.Sync) rich.Slots = 3;
			// The account may still be logged in from an earlier test, so the login waits until
			// the server no longer holds a session for it.
			Until(() => !Server.State.IsLoggedIn("richman"));
			player = "richman";
			Menu menu = Login("richman", "secret3");
			Until(() => menu.MainMenu.activeSelf);
			Click(menu.MainMenu.transform.Find("ButtonLibrary"));
			SlotRoot[] slots = CreatePackWindow.createPackComponent.slotMassive;
			// From index 2: slot 2 is usable, slots 3 and 4 are locked and for sale, and slot 5
			// carries neither tag.
			Assert.Equal(new[] { "Slot", "SlotLocked", "SlotLocked", "Untagged" }, slots.Skip(2).Take(4).Select(s => s.tag));
			PaySlotWindow window = Find<PaySlotWindow>(menu.transform.parent, "WindowPaySlot");

			Click(slots[3]);
			Assert.True(window.gameObject.activeSelf);
			// The next slot costs 20 gold or 2000 silver, and the account shows 5000 gold.
			Assert.Equal(("20", "2000", "5000"), (window.payGold.text, window.paySilver.text, window.currentGold.text));
			Click(window.transform.Find("ButtonGold"));
			Assert.False(window.gameObject.activeSelf);
			Until(() => slots[3].tag == "Slot");
			// 5000 minus 20 is 4980; the bought slot's sprite becomes an empty slot.
			Assert.Equal(("4980", "empty_slot"), (menu.goldLabel.text, slots[3].GetComponent<UISprite>().spriteName));
			// The pre-battle window's slot of the same index is unlocked as well.
			Assert.Equal("Slot", PreBattleWindow.component.SlotMassive[3].tag);

			Click(slots[4]);
			// The following slot's silver price doubles to 4000.
			Assert.Equal("4000", window.paySilver.text);
			Click(window.transform.Find("ButtonSilver"));
			Until(() => slots[4].tag == "Slot");
			// Two slots bought take the account from 3 to 5 slots, costing 20 gold and 4000
			// silver.
			Assert.Equal((5, before.gold - 20, before.silver - 4000), (rich.Slots, rich.Gold, rich.Silver));
			Assert.Equal((before.silver - 4000).ToString(), menu.silverLabel.text);
		}
		finally
		{
			// The tuple is assigned under the lock, so all three fields return to their saved
			// values together.
			lock (Server.State.Sync) (rich.Slots, rich.Gold, rich.Silver) = before;
		}
	}

	[Fact]
	public void J22CurrencyPackPurchaseIsRefusedByBillingAndCreditsNothing()
	{
		Menu menu = LogIn(out Account account, a => a.Gold = 30);
		StoreWindow store = OpenStore(menu, "TabButtons");
		ButtonsSection buttons = ButtonsSection.component;
		Assert.Equal("30", buttons.labelCurrentGold.text);
		Click(buttons.transform.Find("2"));
		// The click opens the wait window and sets IsPay while billing runs; the refusal then
		// closes it, clears IsPay and shows no thanks window.
		Assert.True(buttons.windowWait.openState && menu.IsPay);
		Until(() => !buttons.windowWait.openState);
		Assert.False(menu.IsPay);
		Assert.False(store.windowThanksPay.openState);
		// Thirty frames give any late request time to be sent before the test checks that none
		// was, and that gold stayed at 30.
		Frames(30);
		Assert.Equal(0, Sent("buy_buttons"));
		Assert.Equal(("30", 30), (menu.goldLabel.text, account.Gold));
	}

	[Fact]
	public void J23CardPackAvatarAndPremiumAreBoughtInTheStore()
	{
		// 200 gold and 22000 silver pay for two packs at 10000 silver, one 20-gold avatar and
		// 100-gold premium.
		Menu menu = LogIn(out Account account, a => { a.Gold = 200; a.Silver = 22000; });
		StoreWindow store = OpenStore(menu, "TabCollections");
		CollectionsInfo info = menu.collectionsInfoComponent;
		CollectionsSection pack = CollectionsSection.MainComponent;
		// The pack's hero ids are read from a field of the component through SceneKit, to check
		// every card received against them.
		int[] packIds = (int[])SceneKit.Get(info, "idSecondPack");
		// Each pack bought shows its cards, all from the pack's preview, and the flying card.
		for (int bought = 1; bought <= 2; bought++)
		{
			Click(store.transform.Find("Collections/Second"));
			Assert.True(info.objectSecondPack.activeSelf);
			// The second pack costs 70 gold or 10000 silver, and its silver button is named "2".
			Assert.Equal(("70", "10000", "2"), (info.labelGold.text, info.labelSilver.text, info.buttonSilver.name));
			// The preview spreads eight cards over two grids.
			Assert.Equal(8, info.grid1SecondPack.transform.childCount + info.grid2SecondPack.transform.childCount);
			Click(info.buttonSilver);
			Click(store.windowPayConfirm.transform.Find("ButtonConfirm"));
			Assert.False(store.windowPayConfirm.openState);
			Until(() => pack.panelPay.activeSelf);
			Assert.False(info.objectSecondPack.activeSelf);
			Assert.True(pack.componentAnimCard.gameObject.activeInHierarchy);
			// Each pack adds three cards after the starting six, so purchase 1 reads from index 6
			// and purchase 2 from index 9.
			string[] added = account.Cards.Skip(3 + 3 * bought).Select(c => c.HeroId).ToArray();
			Assert.Equal(added, pack.componentCards.Select(c => c.name));
			Assert.All(added, id => Assert.Contains(int.Parse(id), packIds));
			Click(pack.panelPay.transform.Find("ButtonClose"));
		}
		// Six starting cards plus two packs of three gives 12 in the library.
		Assert.Equal(12, ShowWindowLibrary.component.gridCarts.transform.childCount);
		// 22000 minus two 10000 packs leaves 2000 silver.
		Assert.Equal((2000, "2000"), (account.Silver, menu.silverLabel.text));

		Click(store.transform.Find("TabAvatars"));
		AvatarObjectComponent[] tiles = store.GetComponentsInChildren<AvatarObjectComponent>();
		// Avatar 3 is not yet owned, so its tile shows the pay block.
		AvatarObjectComponent third = tiles.Single(t => t.GetComponent<UISprite>().spriteName == "Avatar_big_3");
		Assert.True(third.PayContainer.activeSelf);
		Click(third);
		Click(store.windowPayConfirm.transform.Find("ButtonConfirm"));
		Until(() => third.SelectContainer.activeSelf);
		// 200 minus the 20-gold avatar is 180.
		Assert.Equal("180", menu.goldLabel.text);
		Assert.Equal(new[] { 0, 3 }, account.Avatars);
		// A second click on an owned avatar selects it, which changes the menu's avatar button and
		// the account's avatar.
		Click(third);
		Until(() => menu.buttonAvatar.normalSprite == "Avatar_big_3");
		Assert.Equal(3, account.Avatar);

		Click(store.transform.Find("TabPremium"));
		Assert.Equal("100", Text(store, "Premium/1/Label"));
		Click(store.transform.Find("Premium/1"));
		Click(store.windowPayConfirm.transform.Find("ButtonConfirm"));
		Until(() => store.windowThanksPay.openState);
		Assert.True(menu.premiumInfoObject.activeSelf);
		// The label reads "7d 0h" or "6d 23h", depending on how much time passes before it is
		// read.
		Assert.Matches("^(6d 23h|7d 0h)$", menu.labelPremium.text);
		// 180 minus 100 for premium leaves 80.
		Assert.Equal(("80", 80), (menu.goldLabel.text, account.Gold));
		// 86400000 ms is one day, so the remaining time must be between 6.9 and 7 days.
		Assert.InRange(account.PremiumLeftMs, 6.9 * 86400000, 7 * 86400000);
	}

	[Fact]
	public void J24PromoCodesGiveCardsGoldAndPremiumAndWarnWhenUsedOrUnknown()
	{
		Menu menu = LogIn(out Account account);
		Click(menu.buttonPromo);
		PromoWindow promo = menu.windowPromo.GetComponent<PromoWindow>();
		UIInput input = Find<UIInput>(promo, "InputPromo");
		Frames(1);
		// Each code waits for one more logged promo_code reply, so every check reads the result of
		// that code and not the previous one.
		void Redeem(string code)
		{
			int replies = Replies("promo_code");
			input.value = code;
			Click(promo.transform.Find("ButtonActivate"));
			Until(() => Replies("promo_code") > replies);
		}

		Redeem("CARDS3");
		Assert.True(promo.panelPay.activeSelf);
		// CARDS3 adds three cards to the six, giving nine in the library.
		Assert.Equal(9, ShowWindowLibrary.component.gridCarts.transform.childCount);
		// The cards shown are the account's cards from index 6 on, in the same order.
		Assert.Equal(account.Cards.Skip(6).Select(c => c.HeroId), promo.componentCards.Select(c => c.name));
		Click(promo.componentCards[0].transform.Find("ButtonHide"));
		// Hide removes only the clicked card from view.
		Assert.Equal(new[] { false, true, true }, promo.componentCards.Select(c => c.gameObject.activeSelf));
		Click(promo.transform.Find("PanelCards/ButtonClose"));

		Redeem("gold100");
		Assert.True(promo.windowPromo.openState);
		Assert.Equal("You receive 100", promo.labelGold.text);
		// 0 plus 100 gives 100 gold, matching label and account.
		Assert.Equal(("100", "2000", 100), (menu.goldLabel.text, menu.silverLabel.text, account.Gold));

		Redeem("PREMIUM7");
		Assert.Equal("Premium is active for 7 days", promo.labelPremium.text);
		// The premium result uses its own label and turns the gold label off.
		Assert.True(promo.labelPremium.enabled && !promo.labelGold.enabled);
		Assert.True(menu.premiumInfoObject.activeSelf);

		Redeem("CARDS3");
		// A reused code and an unknown code each set the alert text, and neither adds a card, so
		// the count stays at nine.
		Assert.Equal("This promo code is used", promo.labelAlert.text);
		Redeem("NOSUCHCODE");
		Assert.Equal("This promo code does not exist", promo.labelAlert.text);
		Assert.Equal(9, account.Cards.Count);
	}

	[Fact]
	public void NothingIsBoughtWithoutTheMoneyOrWithAnUncheckedReceipt()
	{
		// 10 gold and 500 silver fall short of every price checked here.
		Menu menu = LogIn(out Account account, a => { a.Gold = 10; a.Silver = 500; a.Level = 2; });
		StoreWindow store = OpenStore(menu, "TabCollections");
		// Without the funds, a purchase opens the currency window instead of the confirm window;
		// its text names the amount missing.
		void Shortfall(Action buy, string text)
		{
			buy();
			Assert.True(store.windowPayButtons.openState);
			Assert.False(store.windowPayConfirm.openState);
			Assert.Equal(text, store.labelWindowPay.text);
			Click(store.windowPayButtons.transform.Find("ButtonClose"));
		}
		CollectionsInfo info = menu.collectionsInfoComponent;
		Click(store.transform.Find("Collections/First"));
		// Pack one costs 70 gold or 10000 silver: 70 minus 10 is 60, and 10000 minus 500 is 9500.
		Shortfall(() => Click(info.buttonGold), "60 buttons are missing");
		Shortfall(() => Click(info.buttonSilver), "9500 silver is missing");
		Click(store.transform.Find("TabPremium"));
		// Premium option 3 costs 340 gold, so 330 is missing; avatar tile 1 costs 20, so 10 is
		// missing.
		Shortfall(() => Click(store.transform.Find("Premium/3")), "330 buttons are missing");
		Click(store.transform.Find("TabAvatars"));
		Shortfall(() => Click(store.GetComponentsInChildren<AvatarObjectComponent>()[1]), "10 buttons are missing");

		// A slot for sale the player cannot pay: prices in red, the window closes, nothing is asked.
		Click(menu.MainMenu.transform.Find("ButtonLibrary"));
		// With 3 slots, slot 3 is for sale at 20 gold or 2000 silver, both above what the account
		// has.
		Click(CreatePackWindow.createPackComponent.slotMassive[3]);
		PaySlotWindow window = Find<PaySlotWindow>(menu.transform.parent, "WindowPaySlot");
		Assert.Equal((Color.red, Color.red), (window.payGold.color, window.paySilver.color));
		Click(window.transform.Find("ButtonSilver"));
		// The silver button just closes the window; the count below shows buySlot was never sent.
		Assert.False(window.gameObject.activeSelf);

		// A receipt the billing reports paid goes to the server, which cannot check it and credits nothing.
		OpenIABEventManager.RaisePurchaseSucceeded(new OnePF.Purchase { OrderId = "GPA.test", Sku = "buttons_hand", Signature = "sig" });
		Until(() => Replies("buy_buttons") > 0);
		Frames(5);
		Assert.False(store.windowThanksPay.openState || menu.IsPay);
		// None of the four purchase requests went out during the shortfall steps.
		Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { "buy_collection", "buy_premium", "buyAvatar", "buySlot" }.Select(Sent));
		// The last buy_buttons message the server recorded from this player carries the raised
		// order id.
		lock (Server.State.Sync) Assert.Contains("\"orderId\":\"GPA.test\"", Server.State.Received.Last(m => m.StartsWith(player + ": ") && m.Contains("buy_buttons")));
		// Gold and slots are unchanged after both the refused receipt and the unpaid slot.
		Assert.Equal(("10", 10, 3), (menu.goldLabel.text, account.Gold, account.Slots));
	}

	[Fact]
	public void DeckSlotsHoldOneCardAndDecksAreSavedOnlyWhenOwned()
	{
		Menu menu = LogIn(out Account account);
		Click(menu.MainMenu.transform.Find("ButtonLibrary"));
		CreatePackWindow pack = CreatePackWindow.createPackComponent;
		Click(pack.transform.Find("ButtonDecks"));
		Transform decks = DeckComponent.componentDeck.transform;
		Click(decks.Find("Decks/Deck0"));
		Frames(1);
		// Deck 0 fills the slots with 0, 0 and 2, leaving three of the six cards in the upper
		// grid.
		Assert.Equal(new[] { "0", "0", "2" }, pack.slotMassive.Take(3).Select(s => s.Child.name));
		Assert.Equal(3, pack.gridCartsUp.transform.childCount);

		// A second card dropped on a taken slot sends the first back to the cards; one dropped beside the slots returns there too.
		CartLibraryPack spell = pack.gridCartsUp.GetComponentsInChildren<CartLibraryPack>().First(c => c.name == "13");
		// A slot holds one card: dropping 13 onto slot 2 sends its card 2 back to the grid.
		Drag(spell, pack.slotMassive[2]);
		Frames(1);
		Assert.Equal("13", pack.slotMassive[2].Child.name);
		Assert.Contains("2", Shown(pack.gridCartsUp));
		Drag(pack.slotMassive[0].Child, pack.gridCartsUp);
		Frames(1);
		Assert.Null(pack.slotMassive[0].Child);
		// The grid had 13, 4 and 9; 13 left and 2 and 0 came back, giving 0, 2, 4, 9.
		Assert.Equal(new[] { "0", "2", "4", "9" }, Shown(pack.gridCartsUp));
		Click(decks.Find("ButtonSave"));
		Until(() => HeroesVariables.decksPlayer[0].cards.Length == 2);
		// The saved deck holds bag id 2 (the "0" in slot 1) and bag id 6 (card 13).
		Assert.Equal(new[] { 2, 6 }, account.Decks[0].Cards);
		// One dropped over nothing leaves its slot for the cards as well.
		Drag(pack.slotMassive[1].Child, null);
		Assert.Null(pack.slotMassive[1].Child);
		Assert.Equal(new[] { "0", "0", "2", "4", "9" }, Shown(pack.gridCartsUp));

		// A button without a deck empties the slots and saves nothing; a second deck without the money is refused.
		Click(decks.Find("Decks/Deck3"));
		Frames(1);
		Assert.All(pack.slotMassive, s => Assert.Null(s.Child));
		// The save on an unowned deck must not send update_deck.
		int saves = Sent("update_deck");
		Click(decks.Find("ButtonSave"));
		// The account has no gold for a second deck; the client sends create_deck anyway, and the
		// reply is a refusal, so the label stays empty and the account keeps one deck.
		Click(decks.Find("ButtonPayGold"));
		Until(() => Replies("create_deck") > 0);
		Assert.Equal(saves, Sent("update_deck"));
		Assert.Equal("", Text(decks, "Decks/Deck1/Label"));
		Assert.Single(account.Decks);
	}

	[Fact]
	public void UpgradeWindowShowsTheSpellPanelAndNoPricesAtTheHighestLevel()
	{
		// Card index 5 is at level 10, the top level shown as "10/10".
		Menu menu = LogIn(out _, a => { a.Cards[4].Exp = 100; a.Cards[5].Level = 10; a.Cards[5].Exp = 300; });
		Click(menu.MainMenu.transform.Find("ButtonLibrary"));
		UpgradeCart upgrade = CartLibrary.upgradeCart;
		// Card 9 is a spell, so the spell panel shows instead of the hero panel, with no health
		// text.
		Click(LibraryCard("9").mainButton);
		Frames(6);
		Assert.Equal((false, true, true), (upgrade.objectHero.activeSelf, upgrade.objectSpell.activeSelf, upgrade.payObject.activeSelf));
		Assert.Equal(("SpellCartGreen", "", "20"), (upgrade.spriteCart.spriteName, upgrade.health.text, upgrade.newManaSpell.text));
		Click(LibraryCard("13").mainButton);
		// At the top level, both the pay block and the spell panel are hidden and the max-level
		// label shows.
		Assert.Equal(("10/10", false, false), (upgrade.labellevelToMax.text, upgrade.payObject.activeSelf, upgrade.objectSpell.activeSelf));
		Assert.True(upgrade.maxLevel.enabled);
	}
}
