// The "Menu" scene's objects, as the start builds them: the UI root with the main camera (Menu,
// ChatComponent), the menu windows and singletons, the objects the code finds by name, the links a
// scene holds and the data values it sets. Objects are built under inactive roots, so nothing
// wakes before its references are set; the roots are then activated in order (camera first).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static SceneKit;

public static class MenuScene
{
	#region Helpers
	/// <summary>
	/// Creates a named object through SceneKit.Make; a null parent passes a null transform, so the
	/// object is placed at the top of the scene rather than under another object. Pass active false
	/// for windows and states that must stay hidden until code opens them.
	/// </summary>
	static GameObject Obj(string name, GameObject parent, bool active = true)
	{
		return SceneKit.Make(name, parent == null ? null : parent.transform, active);
	}

	/// <summary>
	/// Thin wrapper that keeps component creation in one place, so every section below adds
	/// components the same way.
	/// </summary>
	static T Add<T>(GameObject go) where T : Component
	{
		return SceneKit.Add<T>(go);
	}

	/// <summary>
	/// Shorthand for an object holding a single component. The caller gets the component back and
	/// reaches the object through its gameObject, as the grids and colliders below do.
	/// </summary>
	static T Comp<T>(string name, GameObject parent, bool active = true) where T : Component
	{
		return Add<T>(Obj(name, parent, active));
	}

	// A label whose text follows a localization key.
	static UILocalize Localized(string name, GameObject parent, string key)
	{
		// The UILabel goes on first, so the UILocalize on the same object has a label to drive.
		// Callers that need the label itself take it back with GetComponent<UILabel>.
		GameObject go = Obj(name, parent);
		Add<UILabel>(go);
		UILocalize loc = Add<UILocalize>(go);
		loc.key = key;
		return loc;
	}

	static UIInput Input(string name, GameObject parent)
	{
		GameObject go = Obj(name, parent);
		// The BoxCollider gives the input field a hit area, so clicks and typing can reach it.
		Add<BoxCollider>(go);
		UIInput input = Add<UIInput>(go);
		// The text is drawn by a child named "Label" that is set as the input's label. Handlers
		// are attached by each caller to onChange or onSubmit.
		input.label = Label("Label", go);
		return input;
	}

	// A popup window: closed (inactive) until opened.
	static NGUIAnimWindow Window(string name, GameObject parent, bool active = false)
	{
		// The UIPanel is added before NGUIAnimWindow, and the window component is returned so
		// callers can hook its WindowActivate and WindowClose to buttons.
		GameObject go = Obj(name, parent, active);
		Add<UIPanel>(go);
		return Add<NGUIAnimWindow>(go);
	}

	static AudioSource Audio(string name, GameObject parent, AudioSourceSettings.AudioSourceType type)
	{
		GameObject go = Obj(name, parent);
		// Only the AudioSource is returned. The AudioSourceSettings beside it carries just the
		// source's type.
		AudioSource source = Add<AudioSource>(go);
		Add<AudioSourceSettings>(go).typeSource = type;
		return source;
	}

	static CollectionAnimComponent AnimCard(CollectionAnimComponent anim)
	{
		// Both events are replaced with fresh, empty UnityEvent instances, so any listener present
		// before this call is dropped. The store pack panel and each promo card go through this.
		anim.eventStart = new UnityEvent();
		anim.eventHide = new UnityEvent();
		return anim;
	}

	// The fields of a card view (CardRoot and the store cards) as children of its object.
	static void CardViews(GameObject card, out UISprite exp, out UISprite face, out UISprite nameCart, out UILabel[] labels, out UILocalize description)
	{
		exp = Sprite("Exp", card);
		face = Sprite("Face", card);
		nameCart = Sprite("Name", card);
		// labels and names are filled by the same index, so the order fixes the meaning of each
		// slot: labels[0] is "Mana" and labels[5] is "Level". SetCardRoot and StoreCard unpack the
		// array by those positions.
		labels = new UILabel[6];
		string[] names = { "Mana", "Health", "Damage", "Tree", "Cloth", "Level" };
		for (int i = 0; i < names.Length; i++) labels[i] = Label(names[i], card);
		// The description starts with an empty key; the card's own code is left to choose the
		// text.
		description = Localized("Description", card, "");
	}

	static void SetCardRoot(CardRoot card, UISprite main)
	{
		card.mainSprite = main;
		// The card's fields are passed straight to CardViews as out arguments, so each child view
		// lands in its field with no temporaries. Only the label array needs unpacking.
		CardViews(card.gameObject, out card.expSprite, out card.faceCart, out card.nameCart, out UILabel[] l, out card.description);
		// Unpacking follows the names order in CardViews: l[2] is the "Damage" label, so it
		// becomes card.damage. Reordering that array without changing this line would swap the
		// stats.
		card.mana = l[0]; card.health = l[1]; card.damage = l[2]; card.tree = l[3]; card.cloth = l[4]; card.level = l[5];
	}

	static CardStoreComponent StoreCard(string name, GameObject parent)
	{
		GameObject go = Obj(name, parent);
		CardStoreComponent card = Add<CardStoreComponent>(go);
		// Unlike SetCardRoot, whose caller passes in the main sprite, a store card makes its main
		// sprite here on the card object itself.
		card.mainSprite = Add<UISprite>(go);
		CardViews(go, out card.expSprite, out card.faceCart, out card.nameCart, out UILabel[] l, out card.description);
		card.mana = l[0]; card.health = l[1]; card.damage = l[2]; card.tree = l[3]; card.cloth = l[4]; card.level = l[5];
		// Store cards carry an extra "Ability" label that library and pack cards do not have.
		card.ability = Localized("Ability", go, "");
		return card;
	}

	// A deck slot: sprite, button (enabled when the slot is for sale) and the price panel beside it
	// (not a child: a slot's children are the cards put in it).
	static T Slot<T>(string name, GameObject parent, GameObject payParent, NGUIAnimWindow payWindow) where T : SlotRoot
	{
		GameObject go = Obj(name, parent);
		// Every slot starts drawn with the "empty_slot" sprite.
		Add<UISprite>(go).spriteName = "empty_slot";
		Add<UIWidget>(go);
		Add<BoxCollider>(go);
		UIButton button = Add<UIButton>(go);
		// The click handler is attached even though the button starts disabled. Once other code
		// enables the button, a click opens the shared pay-slot window with no further wiring.
		button.enabled = false;
		EventDelegate.Add(button.onClick, payWindow.WindowActivate);
		T slot = Add<T>(go);
		// The price panel's name is the slot name with a "Pay" prefix, so "Slot3" gets "PaySlot3".
		// It starts hidden under payParent.
		GameObject pay = Obj("Pay" + name, payParent, false);
		Label("LabelGold", pay);
		Label("LabelSilver", pay);
		Localized("LabelUnlock", pay, "");
		Label("LabelLevelUnlock", pay);
		// The slot reaches its price panel only through this transform.
		slot.paySlot = pay.transform;
		return slot;
	}

	static FiltersComponent Filters(string name, GameObject parent)
	{
		GameObject go = Obj(name, parent);
		FiltersComponent filters = Add<FiltersComponent>(go);
		// buttons and calls are paired by index: i = 3 makes "ButtonHero" call ChangeFilterHero.
		// Both arrays must keep the same length and order.
		string[] buttons = { "Simple", "Few", "Unique", "Hero", "Spell" };
		EventDelegate.Callback[] calls = { filters.ChangeFilterSimple, filters.ChangeFilterFew, filters.ChangeFilterUnique, filters.ChangeFilterHero, filters.ChangeFilterSpell };
		for (int i = 0; i < buttons.Length; i++) Button("Button" + buttons[i], go, calls[i]);
		// The two repeat-card buttons share one handler and are kept as fields, which suggests the
		// filter component changes them itself.
		filters.repeatCardButton1 = Button("ButtonRepeat1", go, filters.ChangeFilterRepeatCards);
		filters.repeatCardButton2 = Button("ButtonRepeat2", go, filters.ChangeFilterRepeatCards);
		return filters;
	}

	// A scroll view with a centred grid inside.
	static UIGrid ScrollGrid(string name, GameObject parent, out UIScrollView view)
	{
		GameObject scroll = Obj(name, parent);
		// The UIPanel on the scroll object is the panel the UIScrollView works within. The grid is
		// its child and is the object the scrolled items go into.
		Add<UIPanel>(scroll);
		view = Add<UIScrollView>(scroll);
		GameObject grid = Obj("Grid", scroll);
		// UICenterOnChild sits on the grid object beside UIGrid, so the view centres on one of the
		// grid's children.
		Add<UICenterOnChild>(grid);
		return Add<UIGrid>(grid);
	}
	#endregion

	/// <summary>
	/// Sections are built in an order that later sections rely on. Examples: menu and chat come
	/// from the camera; main from the main menu; paySlotWindow from the pay-slot window, used by
	/// every Slot call; preBattle and apply from the pre-battle window, used by training. Moving a
	/// region above the one it reads would fail to compile or pass null.
	/// </summary>
	public static void Build()
	{
		// Prefab-like templates the scene refers to (kept under an inactive holder, never awake).
		GameObject prefabs = Obj("Prefabs", null, false);

		// The library card template is complete with button, collider and scale component.
		// ShowWindowLibrary receives it later through cartLibrary.
		GameObject cartLibrary = Obj("CartLibrary", prefabs);
		CartLibrary library = Add<CartLibrary>(cartLibrary);
		Add<BoxCollider>(cartLibrary);
		library.mainButton = Add<UIButton>(cartLibrary);
		Add<CartScaleComponent>(cartLibrary);
		// The sprite on the template object itself becomes its main sprite; SetCardRoot builds the
		// rest as children.
		SetCardRoot(library, Add<UISprite>(cartLibrary));

		// The pack-editor card template can be dragged (UIDragDropCart) and has no button.
		// CreatePackWindow receives it through cartPack.
		GameObject cartPack = Obj("CartPack", prefabs);
		CartLibraryPack pack = Add<CartLibraryPack>(cartPack);
		Add<UIDragDropCart>(cartPack);
		Add<BoxCollider>(cartPack);
		SetCardRoot(pack, Add<UISprite>(cartPack));

		// The UI root: every menu object is under it.
		GameObject root = Obj("UI Root", null, false);
		// UIRoot and a UIPanel on the same object make the root the top of the NGUI hierarchy for
		// everything built below.
		Add<UIRoot>(root);
		Add<UIPanel>(root);

		#region Main camera
		GameObject cam = Obj("Main Camera", root);
		// The "MainCamera" tag is what Unity's Camera.main looks for.
		cam.tag = "MainCamera";
		Add<Camera>(cam);
		Add<UICamera>(cam);
		Add<AudioSource>(cam);
		// Menu and ChatComponent live on the camera, and most sections below fill fields of these
		// two components.
		Menu menu = Add<Menu>(cam);
		ChatComponent chat = Add<ChatComponent>(cam);
		// nameAtlas and atlasesLaunguage are paired by index: entry 0 "English" goes with the
		// atlas named "NamesEnglish". New languages must be added to both arrays at the same
		// position.
		menu.nameAtlas = new string[] { "English", "Русский" };
		GameObject atlases = Obj("Atlases", root);
		menu.atlasesLaunguage = new UIAtlas[] { Comp<UIAtlas>("NamesEnglish", atlases), Comp<UIAtlas>("NamesRussian", atlases) };
		#endregion

		#region Sound sources
		// The alert and music sources are not stored in any field here; only their
		// AudioSourceSettings type marks them. The effects source is the one Menu keeps.
		Audio("Alerts", root, AudioSourceSettings.AudioSourceType.AlertSource);
		Audio("Music", root, AudioSourceSettings.AudioSourceType.MusicSource);
		menu.effectSource = Audio("Effects", root, AudioSourceSettings.AudioSourceType.EffectSource);
		#endregion

		#region Backgrounds and curtains
		// Both background variants are built. Menu keeps the two objects, which suggests it
		// chooses between them.
		menu.backgroundNormal = Sprite("BackgroundNormal", root, "background").gameObject;
		menu.backgroundMobile = Sprite("BackgroundMobile", root, "background_mobile").gameObject;
		menu.darkBackground = Sprite("DarkBackground", root, "black");
		// The dark background's widget is disabled, not its object, so it stays in the hierarchy
		// but is not drawn until enabled.
		menu.darkBackground.enabled = false;

		GameObject curtains = Obj("Curtains", root);
		// Both curtains share the "new_0010" sprite. Each gets an NGUIAnimation on its own object
		// for its movement.
		menu.LeftCurtain = Sprite("LeftCurtain", curtains, "new_0010").gameObject;
		Add<NGUIAnimation>(menu.LeftCurtain);
		menu.RightCurtain = Sprite("RightCurtain", curtains, "new_0010").gameObject;
		Add<NGUIAnimation>(menu.RightCurtain);
		#endregion

		#region Login window
		// The login window is active, with three alternative children: LoginContainer visible, and
		// the two registration containers hidden. Menu switches between them through the fields
		// set here.
		GameObject login = Obj("LoginWindow", root);
		menu.LoginWindow = login;

		GameObject loginContainer = Obj("LoginContainer", login);
		menu.LoginContainer = loginContainer;
		menu.loginField = Input("InputLogin", loginContainer);
		// Each keystroke in the login field reaches Menu through onChange, and the password field
		// below works the same way.
		EventDelegate.Add(menu.loginField.onChange, menu.ChangeLoginField);
		// Localized returns the UILocalize. The UILabel added on the same object is fetched back,
		// because Menu keeps the label.
		menu.loginLabel = Localized("LabelLogin", loginContainer, "login").GetComponent<UILabel>();
		menu.passwordField = Input("InputPassword", loginContainer);
		EventDelegate.Add(menu.passwordField.onChange, menu.ChangePasswordField);
		menu.passwordLabel = Localized("LabelPassword", loginContainer, "password").GetComponent<UILabel>();
		GameObject toggle = Obj("ToggleSave", loginContainer);
		Add<BoxCollider>(toggle);
		// Flipping the save toggle calls SaveData on each change, whether it is turned on or off.
		EventDelegate.Add(Add<UIToggle>(toggle).onChange, menu.SaveData);
		Button("ButtonLogin", loginContainer, menu.ConnectToServer);
		Button("ButtonRegistration", loginContainer, menu.ToRegistrationWindow);
		Button("ButtonTermsOfUse", loginContainer, menu.ContinueReading);

		GameObject registrStart = Obj("RegistrationStartContainer", login, false);
		menu.RegistrationStartContainer = registrStart;
		menu.inputLogin = Input("InputRegistrationLogin", registrStart);
		EventDelegate.Add(menu.inputLogin.onChange, menu.ChangeRegistrationLogin);
		menu.labelNewLogin = Localized("LabelNewLogin", registrStart, "loginUsed").GetComponent<UILabel>();
		// The "login used" notice is built but hidden by disabling its label.
		menu.labelNewLogin.enabled = false;
		// The suggested-name label is a hidden object that is also made clickable: it gets a
		// collider and a UIButton whose click runs SetNewLogin.
		menu.labelNameNewLogin = Label("LabelNameNewLogin", registrStart);
		menu.labelNameNewLogin.gameObject.SetActive(false);
		Add<BoxCollider>(menu.labelNameNewLogin.gameObject);
		EventDelegate.Add(Add<UIButton>(menu.labelNameNewLogin.gameObject).onClick, menu.SetNewLogin);
		Button("ButtonNext", registrStart, menu.ToDoneRegistrationWindow);
		Button("ButtonBack", registrStart, menu.ToLoginWindow);

		GameObject registrDone = Obj("RegistrationDoneContainer", login, false);
		menu.RegistrationDoneContainer = registrDone;
		// The registration password field has no onChange handler; Menu keeps the field itself.
		menu.passwordRegistrationField = Input("InputRegistrationPassword", registrDone);
		Button("ButtonRegistration", registrDone, menu.Registration);
		Button("ButtonBack", registrDone, menu.ToBackRegistr);

		// The warning sits directly under LoginWindow, outside all three containers, so it can be
		// shown whichever container is active. Its label starts disabled.
		menu.warningLocalize = Localized("LabelWarning", login, "");
		menu.warningLocalize.GetComponent<UILabel>().enabled = false;

		GameObject recover = Obj("WindowRecoverPassword", login, false);
		// NGUIAnimWindow is added before WindowRecoverPassword, and the two GetComponent calls
		// below fetch this instance to open and close the window.
		Add<NGUIAnimWindow>(recover);
		WindowRecoverPassword recoverPassword = Add<WindowRecoverPassword>(recover);
		// The recovery window has two states: Start (active) holds the login input and recover
		// button, and Done starts hidden.
		recoverPassword.objectStart = Obj("Start", recover);
		EventDelegate.Add(Input("InputLogin", recoverPassword.objectStart).onChange, recoverPassword.SetLoginRecover);
		Button("ButtonRecover", recoverPassword.objectStart, recoverPassword.RecoverPassword);
		recoverPassword.objectDone = Obj("Done", recover, false);
		// The back button runs ToStartState first, then WindowClose, in the order added, so the
		// window is reset to Start before it closes.
		EventDelegate.Add(Button("ButtonBack", recover, recoverPassword.ToStartState).onClick, recover.GetComponent<NGUIAnimWindow>().WindowClose);
		// The opening button lives on the login window, outside the hidden recovery window, so it
		// can be clicked while that window is inactive.
		Button("ButtonRecoverPassword", login, recover.GetComponent<NGUIAnimWindow>().WindowActivate);
		#endregion

		#region Main menu
		// The main menu starts hidden behind the login window. Its currency, level and rating
		// labels show the placeholder text given here until Menu fills them.
		GameObject main = Obj("MainMenu", root, false);
		menu.MainMenu = main;
		menu.goldLabel = Label("LabelGold", main, "0");
		menu.silverLabel = Label("LabelSilver", main, "0");
		menu.labelLevel = Label("LabelLevel", main, "1");
		menu.nameLabel = Label("LabelName", main);
		menu.labelExp = Label("LabelExp", main);
		menu.labelRating = Label("LabelRating", main, "0");
		menu.barExp = Sprite("BarExp", main, "exp_bar");
		menu.barEnergy = Sprite("BarEnergy", main, "energy_bar");
		menu.buttonAvatar = Button("ButtonAvatar", main);
		// The sprite on the button's object is set to the default avatar.
		menu.buttonAvatar.GetComponent<UISprite>().spriteName = "Avatar_big_0";
		menu.premiumInfoObject = Obj("PremiumInfo", main, false);
		menu.labelPremium = Label("LabelPremium", menu.premiumInfoObject);
		// Promo and top buttons are built without handlers and kept as transforms. Their click
		// handlers are added once the promo and top windows exist, further down.
		menu.buttonPromo = Button("ButtonPromo", main).transform;
		menu.buttonTop = Button("ButtonTop", main).transform;
		Button("ButtonTraining", main, menu.SingleBattle);
		Button("ButtonMultiplayer", main, menu.MultyBattle);
		Button("ButtonLibrary", main, menu.OpenLibrary);
		Button("ButtonSite", main, menu.GoToSite);
		GameObject chatWindow = Obj("Chat", main);
		// ChatComponent lives on the camera, but its label and input are children of the main
		// menu's Chat object.
		chat.chatLabel = Label("LabelChat", chatWindow);
		chat.inputMessage = Input("InputChat", chatWindow);
		// Pressing submit in the chat input and clicking ButtonSend both run SendedMessage.
		EventDelegate.Add(chat.inputMessage.onSubmit, chat.SendedMessage);
		Button("ButtonSend", chatWindow, chat.SendedMessage);

		// The social bars sit under the root, not the main menu, so hiding MainMenu does not hide
		// them. Menu reaches them through its two fields.
		GameObject socialLeft = Obj("SocialLeft", root);
		GameObject socialRight = Obj("SocialRight", root);
		menu.objectSocialLeft = socialLeft;
		menu.objectSocialRight = socialRight;
		// Each bar has its own SocialComponent, and its buttons call that instance: store links on
		// the left, networks on the right.
		SocialComponent social = Add<SocialComponent>(socialLeft);
		Button("ButtonSteam", socialLeft, social.SteamSite);
		Button("ButtonGooglePlay", socialLeft, social.GooglePlay);
		Button("ButtonAppleStore", socialLeft, social.AppleStore);
		SocialComponent socialR = Add<SocialComponent>(socialRight);
		Button("ButtonFB", socialRight, socialR.FB);
		Button("ButtonTwitter", socialRight, socialR.Twitter);
		Button("ButtonVK", socialRight, socialR.VK);
		#endregion

		#region Card info panel
		// The info panel gets only its component here; no field is filled and nothing links to it.
		Add<InfoComponent>(Obj("InfoComponent", root));
		#endregion

		#region Pay slot window
		// The pay-slot window must exist before the library and pre-battle regions, because every
		// Slot call there hooks its button to paySlotWindow.WindowActivate.
		GameObject paySlotObject = Obj("WindowPaySlot", root, false);
		NGUIAnimWindow paySlotWindow = Add<NGUIAnimWindow>(paySlotObject);
		PaySlotWindow paySlot = Add<PaySlotWindow>(paySlotObject);
		// Current-balance labels and price labels are kept apart, and a pay button is built for
		// each currency.
		paySlot.currentGold = Label("LabelCurrentGold", paySlotObject);
		paySlot.currentSilver = Label("LabelCurrentSilver", paySlotObject);
		paySlot.payGold = Label("LabelPayGold", paySlotObject);
		paySlot.paySilver = Label("LabelPaySilver", paySlotObject);
		Button("ButtonGold", paySlotObject, paySlot.PayForGold);
		Button("ButtonSilver", paySlotObject, paySlot.PayForSilver);
		CloseButton(paySlotWindow);
		#endregion

		#region Library (card collection, upgrade, deck editor)
		// The library window starts hidden. Its close button calls Menu.CloseLibrary rather than a
		// window close.
		GameObject libraryWindow = Obj("WindowLibrary", root, false);
		menu.libraryWindow = libraryWindow;
		Add<AudioSource>(libraryWindow);
		ShowWindowLibrary showLibrary = Add<ShowWindowLibrary>(libraryWindow);
		// The scroll view reference is discarded; only the grid is kept for the cards.
		showLibrary.gridCarts = ScrollGrid("ScrollView", libraryWindow, out UIScrollView _);
		// The library is handed the inactive template from Prefabs, not an object under the UI
		// root.
		showLibrary.cartLibrary = cartLibrary;
		showLibrary.componentFilters = Filters("Filters", libraryWindow);
		Button("ButtonClose", libraryWindow, menu.CloseLibrary);

		// The upgrade window is a hidden child of the library, with two variants: Hero (active)
		// and Spell (hidden).
		GameObject upgradeObject = Obj("WindowUpgradeCart", libraryWindow, false);
		UpgradeCart upgrade = Add<UpgradeCart>(upgradeObject);
		showLibrary.upgradeCart = upgrade;
		upgrade.objectHero = Obj("Hero", upgradeObject);
		upgrade.objectSpell = Obj("Spell", upgradeObject, false);
		upgrade.payObject = Obj("Pay", upgradeObject);
		GameObject cartPicture = Obj("Cart", upgradeObject);
		// The upgrade card's picture is built field by field, with the same child names CardViews
		// uses, on an object that also carries LibraryCartUpgrade.
		upgrade.cartSprite = Add<LibraryCartUpgrade>(cartPicture);
		upgrade.spriteCart = Add<UISprite>(cartPicture);
		upgrade.expSprite = Sprite("Exp", cartPicture);
		upgrade.nameCart = Sprite("Name", cartPicture);
		upgrade.faceCart = Sprite("Face", cartPicture);
		upgrade.mana = Label("Mana", cartPicture);
		upgrade.health = Label("Health", cartPicture);
		upgrade.damage = Label("Damage", cartPicture);
		upgrade.tree = Label("Tree", cartPicture);
		upgrade.cloth = Label("Cloth", cartPicture);
		upgrade.level = Label("Level", cartPicture);
		upgrade.description = Localized("Description", cartPicture, "");
		upgrade.labelGold = Label("LabelGold", upgrade.payObject);
		upgrade.labelSilver = Label("LabelSilver", upgrade.payObject);
		upgrade.goldPay = Label("GoldPay", upgrade.payObject);
		upgrade.silverPay = Label("SilverPay", upgrade.payObject);
		upgrade.goldButton = Button("ButtonGold", upgrade.payObject, upgrade.PayAtGold);
		// Each pay button gets a child "Label" that no field keeps.
		Label("Label", upgrade.goldButton.gameObject);
		upgrade.silverButton = Button("ButtonSilver", upgrade.payObject, upgrade.PayAtSilver);
		Label("Label", upgrade.silverButton.gameObject);
		upgrade.newMana = Label("NewMana", upgrade.objectHero);
		upgrade.newTree = Label("NewTree", upgrade.objectHero);
		upgrade.newCloth = Label("NewCloth", upgrade.objectHero);
		upgrade.oldMana = Label("OldMana", upgrade.objectHero);
		upgrade.oldTree = Label("OldTree", upgrade.objectHero);
		upgrade.oldCloth = Label("OldCloth", upgrade.objectHero);
		// The spell variant reuses the names "NewMana" and "OldMana", but under objectSpell, so
		// they do not clash with the hero's labels.
		upgrade.newManaSpell = Label("NewMana", upgrade.objectSpell);
		upgrade.oldManaSpell = Label("OldMana", upgrade.objectSpell);
		upgrade.labelLevel = Label("LabelLevel", upgradeObject);
		upgrade.labellevelToMax = Label("LabelLevelToMax", upgradeObject);
		upgrade.labelDefExp = Label("LabelDefExp", upgradeObject);
		TweenScale defExp = Add<TweenScale>(upgrade.labelDefExp.gameObject);
		// The scale tween on the experience label is disabled so it does not play on wake; it
		// stays idle until enabled.
		defExp.enabled = false;
		upgrade.maxLevel = Label("LabelMaxLevel", upgradeObject);
		// Selling: the button fills the question and opens it; the result window belongs to the
		// library, since the card window closes when the sale is confirmed.
		NGUIAnimWindow confirmSell = Window("WindowConfirmSell", upgradeObject);
		upgrade.areYouSellCard = Label("LabelAreYouSell", confirmSell.gameObject);
		// SellCard runs first, then the confirmation closes.
		EventDelegate.Add(Button("ButtonSell", confirmSell.gameObject, upgrade.SellCard).onClick, confirmSell.WindowClose);
		CloseButton(confirmSell, "ButtonCancel");
		// StartSell runs before WindowActivate, so the question text is set by the time the window
		// opens.
		EventDelegate.Add(Button("ButtonStartSell", upgradeObject, upgrade.StartSell).onClick, confirmSell.WindowActivate);
		upgrade.windowSellCard = Window("WindowSellCard", libraryWindow);
		upgrade.labelSellCard = Label("LabelSellCard", upgrade.windowSellCard.gameObject);
		CloseButton(upgrade.windowSellCard);
		// The upgrade window closes through its own CloseUpgrade, not through an NGUIAnimWindow;
		// the object has none.
		Button("ButtonClose", upgradeObject, upgrade.CloseUpgrade);

		// The pack editor is active but sits under the hidden library window, so it shows whenever
		// the library does.
		GameObject createPackObject = Obj("CreatePackWindow", libraryWindow);
		CreatePackWindow createPack = Add<CreatePackWindow>(createPackObject);
		// Unlike the library, the pack editor keeps its scroll view, filled through the out
		// argument.
		createPack.gridCartsUp = ScrollGrid("ScrollView", createPackObject, out createPack.scrollView);
		createPack.cartPack = cartPack;
		createPack.componentFilters = Filters("Filters", createPackObject);
		GameObject packSlots = Obj("Slots", createPackObject);
		GameObject packPaySlots = Obj("PaySlots", createPackObject);
		// The number of slots comes from the length of the component's own slotMassive array, so
		// that array must exist and be sized before this loop runs. Each slot's price panel goes
		// under PaySlots.
		for (int i = 0; i < createPack.slotMassive.Length; i++)
			createPack.slotMassive[i] = Slot<SlotRoot>("Slot" + i, packSlots, packPaySlots, paySlotWindow);

		// The deck list is a hidden child of the pack editor. Its NGUIAnimWindow is added only
		// where ButtonDecks is hooked below.
		GameObject deckObject = Obj("WindowDecks", createPackObject, false);
		DeckComponent decks = Add<DeckComponent>(deckObject);
		decks.containerButton = Obj("Decks", deckObject).transform;
		// Five deck buttons, Deck0 to Deck4, all call SelectDeck. Only their names and positions
		// tell them apart.
		for (int i = 0; i < 5; i++)
		{
			UIButton deckButton = Button("Deck" + i, decks.containerButton.gameObject, decks.SelectDeck);
			Label("Label", deckButton.gameObject);
		}
		Button("ButtonSave", deckObject, decks.SaveDeck);
		Button("ButtonPayGold", deckObject, decks.PayDeckGold);
		Button("ButtonPaySilver", deckObject, decks.PayDeckSilver);
		// Renaming happens when the title input is submitted, not on each change.
		EventDelegate.Add(Input("InputTitle", deckObject).onSubmit, decks.RenameCurrentDeck);
		Button("ButtonDecks", createPackObject, Add<NGUIAnimWindow>(deckObject).WindowActivate);
		#endregion

		#region Pre-battle window
		// The pre-battle window starts hidden. It gets a UIPanel, later read by training, and a
		// scale tween from zero that is disabled so it does not play on wake.
		GameObject preBattleObject = Obj("WindowPreBattle", root, false);
		menu.PreBattleWindowObj = preBattleObject;
		Add<UIPanel>(preBattleObject);
		Add<AudioSource>(preBattleObject);
		TweenScale preBattleScale = Add<TweenScale>(preBattleObject);
		preBattleScale.from = Vector3.zero;
		preBattleScale.enabled = false;
		Add<NGUIAnimWindow>(preBattleObject);
		PreBattleWindow preBattle = Add<PreBattleWindow>(preBattleObject);
		preBattle.gridCarts = ScrollGrid("ScrollView", preBattleObject, out UIScrollView preBattleView);
		GameObject slots = Obj("Slots", preBattleObject);
		GameObject paySlots = Obj("PaySlots", preBattleObject);
		// The pre-battle always has nine slots, fixed here and not taken from any array. The slots
		// are not stored, but each one's newGrid points at the pre-battle card grid.
		for (int i = 0; i < 9; i++)
			Slot<SlotCart>("Slot" + i, slots, paySlots, paySlotWindow).newGrid = preBattle.gridCarts;
		GameObject pages = Obj("Pages", preBattleObject);
		preBattle.gridPage = Add<UIGrid>(pages);
		// The LibraryPage component is wired to the same scroll view and page grid as the
		// pre-battle, plus its own page label.
		preBattle.lbPages = Comp<LibraryPage>("LibraryPage", preBattleObject);
		preBattle.lbPages.scrollView = preBattleView;
		preBattle.lbPages.gridPage = preBattle.gridPage;
		preBattle.lbPages.labelPage = Label("LabelPage", preBattle.lbPages.gameObject);
		preBattle.nameOpponent = Label("LabelNameOpponent", preBattleObject);
		// The timer label starts showing "120" but disabled.
		preBattle.timeLabel = Label("LabelTime", preBattleObject, "120");
		preBattle.timeLabel.enabled = false;
		preBattle.typeBattle = Localized("LabelTypeBattle", preBattleObject, "standart");
		preBattle.spriteReadyEnemy = Sprite("SpriteReadyEnemy", preBattleObject, "icon_in_process");
		preBattle.spriteAvatarEnemy = Sprite("SpriteAvatarEnemy", preBattleObject, "Avatar_small_0");
		// The enemy-ready sprite gets a scale tween that stays disabled until used.
		preBattle.scaleReadyOpponent = Add<TweenScale>(preBattle.spriteReadyEnemy.gameObject);
		preBattle.scaleReadyOpponent.enabled = false;
		UIButton apply = Button("ButtonApply", preBattleObject, preBattle.StartBattle);
		// applyButton holds the apply button's TweenScale, not the button. The UIButton is kept in
		// apply, because training reads its sprite.
		preBattle.applyButton = Add<TweenScale>(apply.gameObject);
		preBattle.applyButton.enabled = false;
		preBattle.containerButton = Obj("Decks", preBattleObject).transform;
		// Each deck button also carries a "locked" sprite. Every one calls ActiveDeck.
		for (int i = 0; i < 5; i++)
		{
			UIButton deckButton = Button("Deck" + i, preBattle.containerButton.gameObject, preBattle.ActiveDeck);
			Label("Label", deckButton.gameObject);
			Sprite("SpriteLocked", deckButton.gameObject, "locked");
		}
		preBattle.componentFilters = Filters("Filters", preBattleObject);
		preBattle.filters = preBattle.componentFilters.gameObject;
		// Two further filter objects start hidden beside the regular filters.
		preBattle.filtersMulty1 = Obj("FiltersMulty1", preBattleObject, false);
		preBattle.filtersMulty2 = Obj("FiltersMulty2", preBattleObject, false);
		// Leaving the pre-battle (cancel: multiplayer, exit: training) also closes it and brings the
		// main menu back (CloseWindow is called from the buttons only).
		UIButton cancel = Button("ButtonCancel", preBattleObject, menu.CancelPreBattle);
		UIButton exit = Button("ButtonExit", preBattleObject);
		// Both buttons get the same three handlers, run in the order added. Cancel runs
		// CancelPreBattle before them; exit runs only these.
		foreach (UIButton leave in new[] { cancel, exit })
		{
			EventDelegate.Add(leave.onClick, menu.ExitSingleBattle);
			EventDelegate.Add(leave.onClick, preBattle.CloseWindow);
			EventDelegate.Add(leave.onClick, preBattleObject.GetComponent<NGUIAnimWindow>().WindowClose);
		}
		#endregion

		#region Store
		// The store window is active at start, unlike the library. Its sections below (other than
		// Buttons) and its popups start hidden.
		GameObject storeObject = Obj("WindowStore", root);
		menu.storeWindow = storeObject;
		Add<AudioSource>(storeObject);
		Add<NGUIAnimWindow>(storeObject);
		StoreWindow store = Add<StoreWindow>(storeObject);
		store.windowPayButtons = Window("WindowPayButtons", storeObject);
		store.labelWindowPay = Label("LabelWindowPay", store.windowPayButtons.gameObject);
		store.windowPayConfirm = Window("WindowPayConfirm", storeObject);
		// ConfirmPurchase sits on the confirm popup itself.
		ConfirmPurchase confirm = Add<ConfirmPurchase>(store.windowPayConfirm.gameObject);
		// Confirming runs the section's purchase and closes the question.
		EventDelegate.Add(Button("ButtonConfirm", store.windowPayConfirm.gameObject, confirm.Confirm).onClick, store.windowPayConfirm.WindowClose);
		CloseButton(store.windowPayConfirm, "ButtonNo");
		CloseButton(store.windowPayButtons);
		store.windowThanksPay = Window("WindowThanksPay", storeObject);
		CloseButton(store.windowThanksPay, "ButtonOk");
		// The store's own close button comes after the popups' close buttons.
		CloseButton(storeObject.GetComponent<NGUIAnimWindow>());
		// Menu, the store and the premium section all share one thanks window.
		menu.windowThanksPay = store.windowThanksPay;
		// The four tabs switch sections through StoreWindow's state methods. Only the Buttons
		// section starts visible.
		Button("TabButtons", storeObject, store.SetButtonsState);
		Button("TabCollections", storeObject, store.SetCollectionsState);
		Button("TabAvatars", storeObject, store.SetAvatarsState);
		Button("TabPremium", storeObject, store.SetPremiumState);
		// The shop button is placed on the main menu. It runs OpenShop, then opens the store
		// window.
		EventDelegate.Add(Button("ButtonOpenShop", main, menu.OpenShop).onClick, storeObject.GetComponent<NGUIAnimWindow>().WindowActivate);

		// Real-money packs: button names are the pack numbers.
		GameObject buttonsObject = Obj("Buttons", storeObject);
		store.buttonsWindows = buttonsObject;
		ButtonsSection buttons = Add<ButtonsSection>(buttonsObject);
		buttons.windowWait = Window("WindowWait", buttonsObject);
		buttons.labelCurrentGold = Label("LabelCurrentGold", buttonsObject, "0");
		for (int i = 0; i < 4; i++)
		{
			// Button names are the loop index, "0" to "3". Label i goes to labelsButtons[i], so
			// button "2" shows labelsButtons[2]. All four call PayPack.
			UIButton packButton = Button(i.ToString(), buttonsObject, buttons.PayPack);
			buttons.labelsButtons[i] = Label("Label", packButton.gameObject);
		}

		// Card packs.
		GameObject collectionsObject = Obj("Collections", storeObject, false);
		store.collectionsWindow = collectionsObject;
		CollectionsSection collections = Add<CollectionsSection>(collectionsObject);
		CollectionsInfo collectionsInfo = Add<CollectionsInfo>(collectionsObject);
		// One CollectionsInfo instance is shared by the collections section and Menu.
		menu.collectionsInfoComponent = collections.collectionsInfoComponent = collectionsInfo;
		string[] packNames = { "First", "Second", "Third" };
		for (int i = 0; i < 3; i++)
		{
			// Index i ties together a pack button, its transform and its gold and silver price
			// labels. Button "Second" fills slot 1 of all three arrays.
			UIButton packButton = Button(packNames[i], collectionsObject, collectionsInfo.ActivatePack);
			collections.transCollections[i] = packButton.transform;
			collections.labelsCostCollect[i] = Label("LabelGold", packButton.gameObject);
			collections.labelsCostCollectSilver[i] = Label("LabelSilver", packButton.gameObject);
		}
		collections.panelPay = Obj("PanelPay", collectionsObject, false);
		// The pack-opening panel holds three store cards and an animation component with fresh
		// events.
		for (int i = 0; i < 3; i++) collections.componentCards[i] = StoreCard("Card" + i, collections.panelPay);
		collections.componentAnimCard = AnimCard(Comp<CollectionAnimComponent>("AnimCard", collections.panelPay));
		collections.spriteCollection = Sprite("SpriteCollection", collections.panelPay);
		Button("ButtonClose", collections.panelPay, collections.ClosePay);
		collectionsInfo.objectCollections = Obj("PackInfo", collectionsObject, false);
		GameObject packInfo = collectionsInfo.objectCollections;
		// The gold button runs PayCollection and the silver button runs PayCollectionSilver, both
		// on the collections section.
		collectionsInfo.buttonGold = Button("1", packInfo, collections.PayCollection);
		collectionsInfo.buttonSilver = Button("1", packInfo, collections.PayCollectionSilver);
		collectionsInfo.labelGold = Label("LabelGold", packInfo);
		collectionsInfo.labelSilver = Label("LabelSilver", packInfo);
		Button("ButtonClose", packInfo, collectionsInfo.CloseAllPacks);
		// Each pack has a hidden detail object. The first two have two card grids and a page grid;
		// the third has a single grid.
		collectionsInfo.objectFirstPack = Obj("FirstPack", collectionsObject, false);
		collectionsInfo.grid1FirstPack = Comp<UIGrid>("Grid1", collectionsInfo.objectFirstPack).gameObject;
		collectionsInfo.grid2FirstPack = Comp<UIGrid>("Grid2", collectionsInfo.objectFirstPack).gameObject;
		collectionsInfo.gridPageFirstPack = Comp<UIGrid>("Pages", collectionsInfo.objectFirstPack).gameObject;
		collectionsInfo.objectSecondPack = Obj("SecondPack", collectionsObject, false);
		collectionsInfo.grid1SecondPack = Comp<UIGrid>("Grid1", collectionsInfo.objectSecondPack).gameObject;
		collectionsInfo.grid2SecondPack = Comp<UIGrid>("Grid2", collectionsInfo.objectSecondPack).gameObject;
		collectionsInfo.gridPageSecondPack = Comp<UIGrid>("Pages", collectionsInfo.objectSecondPack).gameObject;
		collectionsInfo.objectThirdPack = Obj("ThirdPack", collectionsObject, false);
		collectionsInfo.gridThirdPack = Comp<UIGrid>("Grid", collectionsInfo.objectThirdPack).gameObject;
		collectionsInfo.gridPageThirdPack = Comp<UIGrid>("Pages", collectionsInfo.objectThirdPack).gameObject;
		// Three hidden colliders, one per pack, are kept as objects.
		collectionsInfo.objectColliderFirst = Comp<BoxCollider>("ColliderFirst", collectionsObject, false).gameObject;
		collectionsInfo.objectColliderSecond = Comp<BoxCollider>("ColliderSecond", collectionsObject, false).gameObject;
		collectionsInfo.objectColliderThird = Comp<BoxCollider>("ColliderThird", collectionsObject, false).gameObject;

		// Avatars.
		GameObject avatarsObject = Obj("Avatars", storeObject, false);
		store.avatarsWindow = avatarsObject;
		AvatarSection avatars = Add<AvatarSection>(avatarsObject);
		// Only the two grids' transforms are kept.
		avatars.transformGridUp = Comp<UIGrid>("GridUp", avatarsObject).transform;
		avatars.transformGridDown = Comp<UIGrid>("GridDown", avatarsObject).transform;

		// Premium: button names are the premium numbers.
		GameObject premiumObject = Obj("Premium", storeObject, false);
		store.premiumWindow = premiumObject;
		PremiumSection premium = Add<PremiumSection>(premiumObject);
		// The premium section receives the same thanks window the store created above.
		premium.windowThanksPay = store.windowThanksPay;
		for (int i = 0; i < 4; i++)
		{
			// Names run "1" to "4" while labels are indexed from 0: i = 0 makes button "1", whose
			// label is labelPremium[0].
			UIButton premiumButton = Button((i + 1).ToString(), premiumObject, premium.PayPremium);
			premium.labelPremium[i] = Label("Label", premiumButton.gameObject);
		}
		#endregion

		#region Settings
		GameObject settingsObject = Obj("WindowSettings", root);
		menu.settingsWindow = settingsObject;
		Add<NGUIAnimWindow>(settingsObject);
		SettingsModule settings = Add<SettingsModule>(settingsObject);
		// Standart is the visible start page. The audio, graphics, general and language pages
		// start hidden, and the back button is hidden until a page is chosen.
		settings.standartSettings = Obj("Standart", settingsObject);
		settings.audioSettings = Obj("Audio", settingsObject, false);
		settings.graphSettings = Obj("Graphics", settingsObject, false);
		settings.generalSettings = Obj("General", settingsObject, false);
		settings.languageSettings = Obj("Language", settingsObject, false);
		Add<UIGrid>(settings.languageSettings);
		settings.buttonBackSettings = Button("ButtonBack", settingsObject, settings.ToStartState).gameObject;
		settings.buttonBackSettings.SetActive(false);
		Button("ButtonGraphics", settings.standartSettings, settings.SetGraphics);
		Button("ButtonAudio", settings.standartSettings, settings.SetAudio);
		Button("ButtonGeneral", settings.standartSettings, settings.SetGeneral);
		Button("ButtonLanguage", settings.standartSettings, settings.SetLanguageState);
		// The exit label is a localized child of the exit button, and the settings component keeps
		// its UILocalize.
		settings.exitLocalize = Localized("LabelExit", Button("ButtonExit", settings.standartSettings, settings.ExitGame).gameObject, "exit");
		Button("ButtonReplyTraining", settings.generalSettings, settings.ReplyTraining);
		settings.buttonGraphicSettings = Obj("GraphicSettings", settings.graphSettings);
		GameObject quality = Obj("Quality", settings.graphSettings);
		// The quality label starts with the "LowGraph" key. The higher and lower buttons change
		// it, and ButtonAccept applies the choice.
		settings.graphLocalize = Localized("LabelQuality", quality, "LowGraph");
		Button("ButtonHigher", quality, settings.SetHigherGraph);
		Button("ButtonLower", quality, settings.SetLowerGraph);
		Button("ButtonAccept", settings.graphSettings, settings.AcceptGraphics);
		GameObject windowed = Obj("Windowed", settings.graphSettings);
		settings.checkWindow = Sprite("Check", windowed, "check");
		settings.resolutionsList = Comp<UIPopupList>("Resolutions", settings.graphSettings);
		settings.ratioList = Comp<UIPopupList>("Ratio", settings.graphSettings);
		// The dust particle object sits under the root, not under settings, and starts hidden. The
		// settings module keeps it to switch it.
		settings.dustParticle = Obj("DustParticle", root, false);
		// The dust check sprite is a child of its toggle button.
		settings.checkDustParticle = Sprite("CheckDust", Button("ButtonDust", settings.generalSettings, settings.ChangeDustParticle).gameObject, "check");
		// The hover, press and dragging buttons are kept as their UISprite.
		settings.spriteHoverCurtain = Button("ButtonHover", settings.generalSettings, settings.SetStateHoverMouse).GetComponent<UISprite>();
		settings.spritePressCurtain = Button("ButtonPress", settings.generalSettings, settings.SetStatePressMouse).GetComponent<UISprite>();
		settings.spriteDragging = Button("ButtonDragging", settings.generalSettings, settings.SetStateDragging).GetComponent<UISprite>();
		settings.containerTouch = Obj("Touch", settings.generalSettings);
		settings.spriteTouchYes = Button("ButtonTouchYes", settings.containerTouch, settings.ActiveTouch).GetComponent<UISprite>();
		settings.spriteTouchNo = Button("ButtonTouchNo", settings.containerTouch, settings.DeactiveTouch).GetComponent<UISprite>();
		settings.speedCameraSlider = Comp<UISlider>("SliderSpeedCamera", settings.generalSettings);
		// The camera speed slider reports every change to SetLevelSpeedCamera. The three audio
		// sliders below do the same for their own levels.
		EventDelegate.Add(settings.speedCameraSlider.onChange, settings.SetLevelSpeedCamera);
		settings.MusicSlide = Comp<UISlider>("SliderMusic", settings.audioSettings);
		settings.EffectSlide = Comp<UISlider>("SliderEffects", settings.audioSettings);
		settings.AlertSlide = Comp<UISlider>("SliderAlerts", settings.audioSettings);
		EventDelegate.Add(settings.MusicSlide.onChange, settings.SetMusicLevel);
		EventDelegate.Add(settings.EffectSlide.onChange, settings.SetEffectLevel);
		EventDelegate.Add(settings.AlertSlide.onChange, settings.SetAlertsLevel);
		settings.windowTrainingError = Window("WindowTrainingError", settingsObject);
		settings.windowNoneRecomended = Window("WindowNoneRecomended", settingsObject);
		CloseButton(settings.windowTrainingError, "ButtonOk");
		CloseButton(settings.windowNoneRecomended, "ButtonOk");
		// The settings button on the main menu opens the window, then calls Menu.OpenWindow. The
		// settings close button first runs the handler CloseButton attaches, then
		// Menu.CloseWindow.
		EventDelegate.Add(Button("ButtonSettings", main, settingsObject.GetComponent<NGUIAnimWindow>().WindowActivate).onClick, menu.OpenWindow);
		EventDelegate.Add(CloseButton(settingsObject.GetComponent<NGUIAnimWindow>()).onClick, menu.CloseWindow);
		#endregion

		#region News, feedback, promo, top, e-mail, duel windows
		// The news window is active. Its list and description are swapped through panelNews and
		// descriptionNews, with the back button hidden at start.
		GameObject newsObject = Obj("WindowNews", root);
		WindowNews news = Add<WindowNews>(newsObject);
		news.panelNews = Obj("PanelNews", newsObject);
		news.containerNews = Comp<UIGrid>("Grid", news.panelNews).gameObject;
		news.descriptionNews = Obj("Description", newsObject, false);
		news.labelNameNews = Label("LabelName", news.descriptionNews);
		news.labelDesNews = Label("LabelDescription", news.descriptionNews);
		news.typeNews = Sprite("SpriteType", news.descriptionNews);
		news.buttonBack = Button("ButtonBack", newsObject, news.StartState).gameObject;
		news.buttonBack.SetActive(false);
		// The news window's NGUIAnimWindow is added after its fields and kept for the close button
		// and the main-menu button.
		NGUIAnimWindow newsWindow = Add<NGUIAnimWindow>(newsObject);
		CloseButton(newsWindow);
		Button("ButtonNews", main, newsWindow.WindowActivate);

		GameObject feedbackObject = Obj("WindowFeedback", root, false);
		menu.windowRecall = feedbackObject;
		Add<NGUIAnimWindow>(feedbackObject);
		FeedbackWindow feedback = Add<FeedbackWindow>(feedbackObject);
		feedback.themeLoc = Localized("LabelTheme", feedbackObject, "errorRequest");
		UIPopupList themes = Comp<UIPopupList>("PopupTheme", feedbackObject);
		// The popup's single item is the same key the theme label starts with.
		themes.items = new List<string> { "errorRequest" };
		EventDelegate.Add(themes.onChange, feedback.ChangeTheme);
		// Each feedback input reports every change; the feedback is only sent by ButtonSend.
		EventDelegate.Add(Input("InputText", feedbackObject).onChange, feedback.SetTextFeedback);
		EventDelegate.Add(Input("InputEmail", feedbackObject).onChange, feedback.SetEmail);
		Button("ButtonSend", feedbackObject, feedback.SendFeedback);
		CloseButton(feedbackObject.GetComponent<NGUIAnimWindow>());
		Button("ButtonFeedback", main, feedbackObject.GetComponent<NGUIAnimWindow>().WindowActivate);

		GameObject promoObject = Obj("WindowPromo", root, false);
		menu.windowPromo = promoObject;
		Add<NGUIAnimWindow>(promoObject);
		PromoWindow promo = Add<PromoWindow>(promoObject);
		EventDelegate.Add(Input("InputPromo", promoObject).onChange, promo.SetPromoCode);
		Button("ButtonActivate", promoObject, promo.ActivatePromocode);
		promo.labelAlert = Localized("LabelAlert", promoObject, "").GetComponent<UILabel>();
		// The result popup has a gold label and sprite and a premium label. It closes by its OK
		// button.
		promo.windowPromo = Window("WindowResult", promoObject);
		promo.labelGold = Label("LabelGold", promo.windowPromo.gameObject);
		promo.goldSprite = Sprite("SpriteGold", promo.windowPromo.gameObject, "gold");
		promo.labelPremium = Label("LabelPremium", promo.windowPromo.gameObject);
		CloseButton(promo.windowPromo, "ButtonOk");
		CloseButton(promoObject.GetComponent<NGUIAnimWindow>());
		// The card panel starts hidden, with three store cards. Each card carries its own
		// animation component on the card object.
		promo.panelPay = Obj("PanelCards", promoObject, false);
		for (int i = 0; i < 3; i++)
		{
			promo.componentCards[i] = StoreCard("Card" + i, promo.panelPay);
			CollectionAnimComponent cardAnim = AnimCard(Add<CollectionAnimComponent>(promo.componentCards[i].gameObject));
			// IsInfoUpgrade is set true for each promo card's animation. The store pack animation
			// above is not given it.
			Set(cardAnim, "IsInfoUpgrade", true);
			// Each card gets a hide button that runs its animation's HideCartInfo.
			Button("ButtonHide", promo.componentCards[i].gameObject, cardAnim.HideCartInfo);
		}
		Button("ButtonClose", promo.panelPay, promo.Close);
		// This hooks the promo button built in the main-menu region, now that the promo window
		// exists.
		EventDelegate.Add(menu.buttonPromo.GetComponent<UIButton>().onClick, promoObject.GetComponent<NGUIAnimWindow>().WindowActivate);

		// WindowTop stays awake to take the rating sent after login; its window opens from the menu.
		GameObject topObject = Obj("Top", root);
		WindowTop top = Add<WindowTop>(topObject);
		// The actual window is a hidden child, also named WindowTop. It carries the NGUIAnimWindow
		// that the top button opens.
		top.panelWithGrid = Obj("WindowTop", topObject, false);
		CloseButton(Add<NGUIAnimWindow>(top.panelWithGrid));
		menu.topWindowObject = top.panelWithGrid;
		top.gridPlayers = Comp<UIGrid>("Grid", top.panelWithGrid).gameObject;
		// This hooks the top button built in the main-menu region to the hidden child window.
		EventDelegate.Add(menu.buttonTop.GetComponent<UIButton>().onClick, top.panelWithGrid.GetComponent<NGUIAnimWindow>().WindowActivate);

		// The e-mail window is built hidden. It has two states, SetMail (active) and MailIsSet
		// (hidden), and a "not set" label that starts disabled.
		NGUIAnimWindow emailWindow = Window("WindowEmail", root);
		menu.windowEmail = emailWindow;
		WindowEmail email = Add<WindowEmail>(emailWindow.gameObject);
		email.objectSetMail = Obj("SetMail", emailWindow.gameObject);
		EventDelegate.Add(Input("InputEmail", email.objectSetMail).onChange, email.SetEmail);
		Button("ButtonConfirm", email.objectSetMail, email.ConfirmMessage);
		Button("ButtonNotAsk", email.objectSetMail, email.NotSetMessage);
		email.objectMailIsSet = Obj("MailIsSet", emailWindow.gameObject, false);
		email.labelNotSet = Localized("LabelNotSet", emailWindow.gameObject, "emailNotSet").GetComponent<UILabel>();
		email.labelNotSet.enabled = false;
		CloseButton(emailWindow);

		// The duel windows close themselves when they wake or start.
		NGUIAnimWindow friendlyWindow = Window("WindowFriendlyBattle", root, true);
		// The invite form (General) is active and the waiting state (Await) is hidden. The message
		// label sits outside both.
		FriendlyBattleComponent friendly = Add<FriendlyBattleComponent>(friendlyWindow.gameObject);
		friendly.objectGeneral = Obj("General", friendlyWindow.gameObject);
		EventDelegate.Add(Input("InputName", friendly.objectGeneral).onChange, friendly.SetNameOpponent);
		Button("ButtonInvite", friendly.objectGeneral, friendly.InvitePlayer);
		friendly.objectAwait = Obj("Await", friendlyWindow.gameObject, false);
		friendly.labelTime = Label("LabelTime", friendly.objectAwait);
		friendly.labelMessage = Localized("LabelMessage", friendlyWindow.gameObject, "");
		CloseButton(friendlyWindow);
		Button("ButtonFriendlyBattle", main, friendlyWindow.WindowActivate);

		NGUIAnimWindow acceptWindow = Window("WindowAcceptInvite", root, true);
		WindowAcceptInvite accept = Add<WindowAcceptInvite>(acceptWindow.gameObject);
		accept.labelTimeToStart = Label("LabelTimeToStart", acceptWindow.gameObject);
		accept.labelNameOpponent = Label("LabelNameOpponent", acceptWindow.gameObject);
		// Either answer also closes the invite window.
		EventDelegate.Add(Button("ButtonAccept", acceptWindow.gameObject, accept.AcceptInvite).onClick, acceptWindow.WindowClose);
		EventDelegate.Add(Button("ButtonRefuse", acceptWindow.gameObject, accept.RefusedInvite).onClick, acceptWindow.WindowClose);
		#endregion

		#region Advertising and tutorial
		// The advertising object is active; its pay popup is hidden.
		GameObject advertObject = Obj("Advertising", root);
		AdvertisingComponent advert = Add<AdvertisingComponent>(advertObject);
		advert.windowAdsPay = Window("WindowAdsPay", advertObject);
		CloseButton(advert.windowAdsPay);

		GameObject trainingObject = Obj("Training", root);
		TrainingComponent training = Add<TrainingComponent>(trainingObject);
		// Training points into the pre-battle window, so this region must come after it. It uses
		// the pre-battle's filters, grid, panel and the apply button's sprite.
		training.componentFilter = preBattle.componentFilters;
		training.transGrid = preBattle.gridCarts.transform;
		training.preBattlePanel = preBattleObject.GetComponent<UIPanel>();
		training.readyButton = apply.GetComponent<UISprite>();
		training.trainingButton = Button("ButtonTraining", trainingObject).transform;
		training.windowApplyTraining = Window("WindowApplyTraining", trainingObject);
		// Each answer also closes the offer window.
		EventDelegate.Add(Button("ButtonYes", training.windowApplyTraining.gameObject, training.ConfirmedTraining).onClick, training.windowApplyTraining.WindowClose);
		EventDelegate.Add(Button("ButtonNo", training.windowApplyTraining.gameObject, training.CloseTraining).onClick, training.windowApplyTraining.WindowClose);
		training.windowReplyTraining = Window("WindowReplyTraining", trainingObject);
		// The reply-training popup has only a Yes button, which confirms and closes it.
		EventDelegate.Add(Button("ButtonYes", training.windowReplyTraining.gameObject, training.ConfirmedTraining).onClick, training.windowReplyTraining.WindowClose);
		// The NoneScroll collider is placed inside the pre-battle window but starts hidden.
		training.noneScrollObject = Comp<BoxCollider>("NoneScroll", preBattleObject, false).gameObject;
		training.blackBackground = Sprite("BlackBackground", trainingObject, "black");
		training.blackBackground.enabled = false;
		// The tutorial arrows and hint labels live inside the pre-battle window, and each starts
		// with its widget disabled.
		training.spriteArrowPrebattle = Sprite("ArrowPreBattle", preBattleObject, "arrow");
		training.spriteArrowPrebattle.enabled = false;
		training.labeltrainingPreBattle = Localized("LabelTrainingPreBattle", preBattleObject, "trainingPreBattle").GetComponent<UILabel>();
		training.labeltrainingPreBattle.enabled = false;
		training.arrowApply = Sprite("ArrowApply", preBattleObject, "arrow");
		training.arrowApply.enabled = false;
		training.labelTrainingApply = Localized("LabelTrainingApply", preBattleObject, "trainingApply").GetComponent<UILabel>();
		training.labelTrainingApply.enabled = false;
		#endregion

		#region Menu windows and battle loading
		// The finding-battle indicator is a hidden clickable object. A click runs
		// ActiveFindBattleWindow.
		menu.findingBattle = Obj("FindingBattle", root, false);
		Add<BoxCollider>(menu.findingBattle);
		EventDelegate.Add(Add<UIButton>(menu.findingBattle).onClick, menu.ActiveFindBattleWindow);
		// The connect and old-version windows are plain hidden objects with no NGUIAnimWindow, so
		// Menu shows them by activating the objects.
		menu.windowConnect = Obj("WindowConnect", root, false);
		Button("ButtonReload", menu.windowConnect, menu.ReloadGame);
		menu.oldVersionWindow = Obj("WindowOldVersion", root, false);
		Button("ButtonUpdate", menu.oldVersionWindow, menu.VersionGameIsOld);

		// The find-game window starts with the timer at "0". It can be cancelled or turned
		// (TurnFindBattleWindow).
		menu.findGameWindow = Window("WindowFindGame", root);
		menu.labelTimer = Label("LabelTimer", menu.findGameWindow.gameObject, "0");
		Button("ButtonCancel", menu.findGameWindow.gameObject, menu.CancelFindGame);
		Button("ButtonTurn", menu.findGameWindow.gameObject, menu.TurnFindBattleWindow);
		menu.windowCancelOpponent = Window("WindowCancelOpponent", root);
		menu.windowServerShutdown = Window("WindowServerShutdown", root);
		menu.labelShutdown = Label("LabelShutdown", menu.windowServerShutdown.gameObject);
		menu.windowStopFindBattle = Window("WindowStopFindBattle", root);
		menu.windowServerUnavailable = Window("WindowServerUnavailable", root);
		// The server-unavailable notice has a site button rather than an OK button.
		Button("ButtonSite", menu.windowServerUnavailable.gameObject, menu.GoToSite);
		menu.windowLoadMenu = Window("WindowLoadMenu", root);
		menu.windowBanned = Window("WindowBanned", root);
		menu.labelBanned = Label("LabelBanned", menu.windowBanned.gameObject);
		menu.windowTryAgain = Window("WindowTryAgain", root);
		Button("ButtonTryAgain", menu.windowTryAgain.gameObject, menu.TryAgain);
		menu.windowNotAvailableFindBattle = Window("WindowNotAvailableFindBattle", root);
		// The notices close by their OK button.
		foreach (NGUIAnimWindow notice in new[] { menu.windowCancelOpponent, menu.windowServerShutdown, menu.windowStopFindBattle, menu.windowBanned, menu.windowNotAvailableFindBattle })
			CloseButton(notice, "ButtonOk");

		// The battle-load container starts hidden, with its own curtains using the "new_0001"
		// sprite and the load window.
		GameObject battleLoad = Obj("BattleLoadContainer", root, false);
		menu.BattleLoadContainer = battleLoad;
		menu.LeftCurtainBattle = Sprite("LeftCurtainBattle", battleLoad, "new_0001").gameObject;
		Add<NGUIAnimation>(menu.LeftCurtainBattle);
		menu.RightCurtainBattle = Sprite("RightCurtainBattle", battleLoad, "new_0001").gameObject;
		Add<NGUIAnimation>(menu.RightCurtainBattle);
		menu.loadWindow = Window("WindowLoad", battleLoad);
		#endregion

		// The scene is complete: the root wakes, the camera (Menu) first.
		root.SetActive(true);
	}
}
