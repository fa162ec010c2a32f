// The "WarScene" scene's objects, as the start builds them: the battle camera with its scripts, the
// NGUI interface, the bases with their crossbows, the build places of both sides and the windows.
using System;
using UnityEngine;
using UnityEngine.Events;
using static SceneKit;

public static class WarScene
{
	#region Layout
	// Own base on the left, the enemy's on the right (battle protocol).
	const float BaseX = 35f;
	// Plots x 0..3 and garrets x 4..6, rows y 0..1, the same cells on both sides.
	const int PlotsX = 4, GarretsX = 3, Rows = 2;
	// The interface sits far below the field, so rays of the main camera never meet it.
	static readonly Vector3 UIRootPosition = new Vector3(0f, -1000f, 0f);
	#endregion

	// References filled while the objects are made, joined at the end.
	class Parts
	{
		public GameObject camera, uiRoot, hud, windows, field;
		public GUIPlayer gui;
		public WorkingMessage server;
		public FinishGame finish;
		public TrainingContinueComponent training;
		public GateUpdate gate;
		public SettingsModule settings;
		public NGUIAnimWindow settingsWindow, forgeWindow, shopWindow, marketWindow;
		public GameObject ratio, market, buttonMarket, chatButton, chatContainer;
		public Transform cartButton0, curtainLeft, curtainRight, miniMap, forgeIcons, shopIcons;
	}

	public static void Build()
	{
		Parts p = new Parts();
		// Creation order is the order Start runs in: the camera first (GUIPlayer.component and
		// WorkingMessage's place lists are ready before the windows and the places start).
		MakeCamera(p);
		MakeSounds();
		MakeInterface(p);
		MakeField(p);
		Join(p);

		// Activation order is the order Awake runs in: the interface (UIRoot, UICamera), the bases
		// before GateUpdate finds them, the camera, then what needs Camera.main or the settings.
		p.uiRoot.SetActive(true);
		p.field.SetActive(true);
		p.gate.gameObject.SetActive(true);
		p.camera.SetActive(true);
		p.settings.gameObject.SetActive(true);
		p.ratio.SetActive(true);
		p.marketWindow.gameObject.SetActive(true);
		p.forgeWindow.gameObject.SetActive(true);
		p.shopWindow.gameObject.SetActive(true);
		// Cost hints colour their numbers red while the stock is short; they read GUIPlayer from
		// Camera.main, so they are added once the camera is on.
		foreach (ResourceLabelInit hint in UnityEngine.Object.FindObjectsOfType<ResourceLabelInit>())
			CostColours(hint.transform.Find("Resources"));
	}

	static void CostColours(Transform resources)
	{
		string[] names = { "Tree", "Cloth", "Mana" };
		ResourceUnavailableComponent.TypeAllRes[] types = { ResourceUnavailableComponent.TypeAllRes.Wood,
			ResourceUnavailableComponent.TypeAllRes.Clothe, ResourceUnavailableComponent.TypeAllRes.Mana };
		for (int i = 0; i < names.Length; i++)
		{
			Transform label = resources.Find(names[i]);
			// The check parses the number, so the label holds one before the design data fills it.
			label.GetComponent<TypogenicText>().Text = "0";
			label.gameObject.AddComponent<ResourceUnavailableComponent>().type = types[i];
		}
	}

	#region Camera
	static void MakeCamera(Parts p)
	{
		p.camera = Root("Main Camera", typeof(Camera), typeof(AudioSource));
		p.camera.tag = "MainCamera";
		p.camera.transform.position = new Vector3(0f, 6f, -25f);
		p.camera.GetComponent<Camera>().orthographicSize = 12f;
		// GUIPlayer before TrainingContinueComponent: the tutorial's Start uses GUIPlayer.component.
		p.gui = p.camera.AddComponent<GUIPlayer>();
		p.server = p.camera.AddComponent<WorkingMessage>();
		p.finish = p.camera.AddComponent<FinishGame>();
		p.training = p.camera.AddComponent<TrainingContinueComponent>();
		p.camera.AddComponent<MoveCamera>();
		p.camera.AddComponent<RaycastObject>();
	}

	static void MakeSounds()
	{
		Sound("Music", AudioSourceSettings.AudioSourceType.MusicSource).GetComponent<AudioSource>().loop = true;
		Sound("Alerts", AudioSourceSettings.AudioSourceType.AlertSource);
		// ButtonScene plays its click on "ButtonSource".
		Sound("ButtonSource", AudioSourceSettings.AudioSourceType.EffectSource);
	}

	static GameObject Sound(string name, AudioSourceSettings.AudioSourceType type)
	{
		GameObject go = Root(name, typeof(AudioSourceSettings));
		go.GetComponent<AudioSourceSettings>().typeSource = type;
		go.SetActive(true);
		return go;
	}
	#endregion

	#region Interface
	static void MakeInterface(Parts p)
	{
		p.uiRoot = Root("UI Root", typeof(UIRoot), typeof(UIPanel));
		p.uiRoot.transform.position = UIRootPosition;
		Transform root = p.uiRoot.transform;
		// NGUI's event camera (UICamera.mainCamera: the crossbow dial, the health bars).
		Go("Camera", root, typeof(Camera), typeof(UICamera));
		Go("Effects", root, typeof(AudioSourceSettings));

		p.hud = Go("HUD", root);
		Transform hud = p.hud.transform;
		MakeResources(p, hud);
		MakeCards(p, hud);
		MakeMiniMap(p, hud);
		MakeCurtains(p, hud);
		MakeBattleUI(p, hud);
		MakeChat(p, hud);
		MakeTraining(p, root);

		p.windows = Go("Windows", root);
		MakeWindows(p, p.windows.transform);
		MakeForge(p, p.windows.transform);
		MakeShopBuilders(p, p.windows.transform);
		MakeMarket(p, p.windows.transform);
		MakeSettings(p, p.windows.transform);

		// Scales the minimap, the card bar and the chat to the screen ratio; needs the settings.
		p.ratio = Off("Ratio", hud, typeof(ChangeRatioComponent));
		ChangeRatioComponent ratio = p.ratio.GetComponent<ChangeRatioComponent>();
		ratio.miniMapTransform = p.miniMap;
		ratio.convTransform = p.gui.cartCont.parent;
		ratio.chatTransform = p.chatContainer.transform;
	}

	// Resources and their income.
	static void MakeResources(Parts p, Transform hud)
	{
		Transform panel = Go("Resources", hud).transform;
		p.gui.treeLabel = Label("Tree", panel, "0");
		p.gui.clothLabel = Label("Cloth", panel, "0");
		p.gui.manaLabel = Label("Mana", panel, "0");
		p.gui.treeAddLabel = Label("TreeAdd", panel, "+0");
		p.gui.clothAddLabel = Label("ClothAdd", panel, "+0");
		p.gui.manaAddLabel = Label("ManaAdd", panel, "+0");
	}

	// The card bar "CartsGui" with "CartButton0".."CartButton8"; GUIPlayer keeps the deck's ones.
	static void MakeCards(Parts p, Transform hud)
	{
		GameObject container = Go("CartContainer", hud, typeof(UIWidget));
		GameObject grid = Go("CartsGui", container.transform, typeof(UIGrid));
		grid.GetComponent<UIGrid>().cellWidth = 110f;
		p.gui.cartCont = grid.transform;
		p.finish.cartContainer = container;
		for (int i = 0; i < 9; i++)
		{
			GameObject button = Go("CartButton" + i, grid.transform, typeof(UISprite), typeof(UIButton), typeof(BoxCollider), typeof(GuiCarts), typeof(CartScaleComponent));
			Transform t = button.transform;
			GuiCarts cart = button.GetComponent<GuiCarts>();
			cart.mainSprite = button.GetComponent<UISprite>();
			cart.faceCart = Sprite("Face", t, string.Empty);
			button.GetComponent<CartScaleComponent>().tweenTarget = t;
			Label("Tree", t, string.Empty);
			Label("Cloth", t, string.Empty);
			Label("Mana", t, string.Empty);
			// Crisis (added by the price-rise spell) shows these.
			Transform crisis = Go("ContainerCrisis", t).transform;
			Sprite("SpriteCrisis", crisis, "Crisis").enabled = false;
			UISprite glow = Sprite("GlowCrisis", crisis, "GlowCrisis");
			glow.enabled = false;
			Label("Timer", glow.transform, string.Empty).enabled = false;
			if (i == 0) p.cartButton0 = t;
		}
	}

	static void MakeMiniMap(Parts p, Transform hud)
	{
		GameObject map = Go("MiniMap", hud, typeof(UISprite), typeof(UIScrollBar));
		UIScrollBar bar = map.GetComponent<UIScrollBar>();
		bar.value = 0.5f;
		EventDelegate.Add(bar.onChange, () => p.gui.MapSetValue());
		p.gui.miniMap = bar;
		p.miniMap = map.transform;
		Sprite("SpriteHealthPlayer1", map.transform, "mapHealthPlayer");
		Sprite("SpriteHealthEnemy", map.transform, "mapHealthEnemy");
		GameObject button = Button("MiniMapButton", map.transform, () => p.training.MiniMapClick()).gameObject;
		button.SetActive(false);
		p.training.miniMapButton = button;
	}

	// The edge curtains (camera movement) and the animated curtains closing over the field.
	static void MakeCurtains(Parts p, Transform hud)
	{
		p.curtainLeft = Go("CurtainLeft", hud, typeof(UIWidget)).transform;
		p.curtainRight = Go("CurtainRight", hud, typeof(UIWidget)).transform;
		p.gui.widgetCurtainLeft = p.curtainLeft.GetComponent<UIWidget>();
		p.gui.widgetCurtainRight = p.curtainRight.GetComponent<UIWidget>();
		Sprite("ArrowLeft", p.curtainLeft, "curtainArrow");
		Sprite("ArrowRight", p.curtainRight, "curtainArrow");
		p.gui.leftCurtain = Sprite("CurtainAnimLeft", hud, "new_0001");
		p.gui.rightCurtain = Sprite("CurtainAnimRight", hud, "new_0001");
		p.gui.leftCurtain.gameObject.AddComponent<NGUIAnimation>();
		p.gui.rightCurtain.gameObject.AddComponent<NGUIAnimation>();
		p.gui.curtainAnim = p.gui.leftCurtain.GetComponent<NGUIAnimation>();
		// Marks the start of the battle; GUIPlayer.StartBattle switches it off.
		p.gui.StartCollider = Go("StartCollider", hud, typeof(BoxCollider));
	}

	// Gate button, crossbow reload dial, spell target hints, the price-rise overlay, buttons.
	static void MakeBattleUI(Parts p, Transform hud)
	{
		GameObject gate = Button("GatePass", hud, () => GateUpdate.mainUpdate.ChangeGateState()).gameObject;
		gate.GetComponent<UISprite>().spriteName = "open";

		GameObject dial = Go("RadialBow", hud, typeof(UISprite));
		dial.transform.localScale = Vector3.zero;
		Label("Time", dial.transform, string.Empty);

		// Spells find these by name in their Start and switch them on while targeting.
		Label("SelectTarget", hud, "selectTarget").enabled = false;
		Label("SelectTargetBuild", hud, "selectTargetBuild").enabled = false;
		Label("SelectFriendly", hud, "selectFriendly").enabled = false;

		// Price-rise overlay: child 0 the timer (label at 0/0/0), 1 the card, 2 the black sprite.
		Transform crisis = Go("ObjectCrisis", hud).transform;
		UISprite timer = Sprite("Timer", crisis, "timerCrisis");
		timer.transform.localPosition = new Vector3(300f, 200f, 0f);
		Label("Label", Go("Back", timer.transform, typeof(UISprite)).transform, string.Empty);
		timer.gameObject.SetActive(false);
		UISprite card = Sprite("Card", crisis, "22");
		card.transform.localPosition = new Vector3(0f, -270f, 0f);
		card.gameObject.SetActive(false);
		Sprite("Black", crisis, "black").enabled = false;

		// Options: opens the settings; its key binding is off during the tutorial.
		GameObject options = Button("ButtonOptions", hud, () => p.settingsWindow.WindowActivate()).gameObject;
		options.AddComponent<UIKeyBinding>();
		p.training.optionsKey = options.GetComponent<UIKeyBinding>();
		p.finish.menuButton = options;

		// Opens the market once the builders' workshop has built it.
		p.buttonMarket = Button("ButtonMarket", hud, () => p.marketWindow.WindowActivate()).gameObject;
		p.buttonMarket.SetActive(false);
	}

	// Battle chat: the button flashes on a new line while the chat is closed.
	static void MakeChat(Parts p, Transform hud)
	{
		p.chatContainer = Go("BattleChat", hud, typeof(BattleChatComponent));
		BattleChatComponent chat = p.chatContainer.GetComponent<BattleChatComponent>();
		Transform t = p.chatContainer.transform;

		p.chatButton = Button("ButtonChat", t, () => chat.StateChat()).gameObject;
		chat.tweenColorButton = p.chatButton.AddComponent<TweenColor>();
		chat.tweenColorButton.enabled = false;

		GameObject window = Go("ChatWindow", t, typeof(UISprite));
		GameObject scroll = Go("Scroll", window.transform, typeof(UIPanel), typeof(UIScrollView));
		scroll.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		chat.scroll = scroll;
		chat.generalLabel = Label("ChatLabel", scroll.transform, string.Empty);
		chat.generalLabel.gameObject.AddComponent<CenterOnEnd>();
		GameObject input = Go("Input", window.transform, typeof(UISprite), typeof(UIInput));
		chat.inputMessage = input.GetComponent<UIInput>();
		chat.inputMessage.label = Label("Label", input.transform, string.Empty);
		EventDelegate.Add(chat.inputMessage.onSubmit, () => chat.SendedMessage());
		Button("ButtonSend", window.transform, () => chat.SendedMessage());
		window.SetActive(false);
		chat.chatObject = window;
		p.gui.chatObject = window;
	}

	// The tutorial's arrows and hints (off until their step), its overlay and camera.
	static void MakeTraining(Parts p, Transform root)
	{
		Transform t = Go("Training", root).transform;
		TrainingContinueComponent c = p.training;
		c.arrowPlusTraining = Arrow("ArrowPlus", t);
		c.arrowIconTraining = Arrow("ArrowIcon", t);
		c.arrowInfoTraining = Arrow("ArrowInfo", t);
		c.arrowCardTraining = Arrow("ArrowCard", t);
		c.arrowLeftCurtain = Arrow("ArrowLeftCurtain", t);
		c.arrowRightCurtain = Arrow("ArrowRightCurtain", t);
		c.arrowGateTraining = Arrow("ArrowGate", t);
		c.spriteDraggingAnim = Arrow("DraggingAnim", t);
		c.spriteResourcesTraining = Arrow("ResourcesTraining", t);
		c.labelPlusTraining = Hint("LabelPlus", t, "trainingPlus");
		c.labelIconTraining = Hint("LabelIcon", t, "trainingIcon");
		c.labelInfoTraining = Hint("LabelInfo", t, "trainingInfo");
		c.labelCardTraining = Hint("LabelCard", t, "trainingCard");
		c.labelCurtainClick = Hint("LabelCurtainClick", t, "trainingCurtainClick");
		c.labelGateTraining = Hint("LabelGate", t, "trainingGate");
		c.labelInfoStandaloneTraining = Hint("LabelInfoStandalone", t, "trainingInfoStandalone");
		c.labelCurtainPress = Hint("LabelCurtainPress", t, "trainingCurtainPress");
		c.labelDraggingTraining = Hint("LabelDragging", t, "trainingDragging");
		c.labelResourcesTraining = Hint("LabelResources", t, "trainingResources");
		c.blackPlane = Go("BlackPlane", t, typeof(UISprite));
		c.blackPlane.SetActive(false);
		c.trainingCamera = Go("TrainingCamera", t, typeof(Camera)).GetComponent<Camera>();
		c.trainingCamera.enabled = false;
	}

	static UISprite Arrow(string name, Transform parent)
	{
		UISprite s = Sprite(name, parent, "arrow");
		s.enabled = false;
		return s;
	}

	static UILabel Hint(string name, Transform parent, string key)
	{
		UILabel l = Localized(name, parent, key);
		l.enabled = false;
		return l;
	}
	#endregion

	#region Windows
	static void MakeWindows(Parts p, Transform windows)
	{
		// Loading curtain until the battle starts; the waiting window until the opponent is ready.
		p.gui.loadWindow = Window("WindowLoad", windows, true);
		p.gui.waitingWindow = Window("WindowWaiting", windows, true);
		p.gui.windowConnect = Window("WindowConnect", windows, false);
		Button("ButtonReconnect", p.gui.windowConnect.transform, () => p.gui.BreakConnect());
		p.gui.windowCancelOpponentBattle = Window("WindowCancelBattle", windows, false);
		Button("ButtonMenu", p.gui.windowCancelOpponentBattle.transform, () => p.finish.EndRound());

		// Demolish confirmation.
		NGUIAnimWindow destroy = Window("WindowDestroyBuild", windows, false);
		DestroyWindow destroyWindow = destroy.gameObject.AddComponent<DestroyWindow>();
		Button("ButtonYes", destroy.transform, () => { destroyWindow.Destroy(); destroy.WindowClose(); });
		CloseButton(destroy, "ButtonNo");
		p.gui.windowApplyDestroyBuild = destroy;

		// Card info panel (cards stop scaling while it is open).
		Go("InfoCard", windows, typeof(InfoComponent));

		MakeEndWindow(p, windows);

		// The research icons are made before their windows, so their Start (label, level) runs
		// before the window's Start sets their levels.
		p.forgeIcons = Icons(6, true);
		p.shopIcons = Icons(4, false);
		// Opening the build windows from the field.
		OpenBuildWindowClick open = p.uiRoot.AddComponent<OpenBuildWindowClick>();
		p.forgeWindow = Window("WindowForge", windows, false);
		p.shopWindow = Window("WindowShopBuilders", windows, false);
		p.marketWindow = Window("WindowMarket", windows, false);
		p.settingsWindow = Window("WindowSettings", windows, false);
		open.windowForge = p.forgeWindow;
		open.windowShopBuilders = p.shopWindow;
		open.windowMarket = p.marketWindow;
	}

	// The result window with the rewards, and the windows FinishGame opens.
	static void MakeEndWindow(Parts p, Transform windows)
	{
		FinishGame f = p.finish;
		NGUIAnimWindow end = Window("WindowEnd", windows, false);
		Transform t = end.transform;
		f.WindowEnd = end.gameObject;
		f.stateSprite = Sprite("StateSprite", t, "Win");
		UILabel state = Localized("StateLabel", t, "Victory");
		f.localizeState = state.GetComponent<UILocalize>();
		f.XpRate = Sprite("XpRate", t, "xpBar");
		f.labelGold = Label("Gold", t, "0");
		f.labelSilver = Label("Silver", t, "0");
		f.silverAddLabel = Label("SilverAdd", t, "+0");
		f.labelRating = Label("Rating", t, "0");
		f.levelLabel = Label("Level", t, "1");
		f.newLevel = Localized("NewLevel", t, "newLevel");
		f.newLevel.enabled = false;
		f.addExpLabel = Label("AddExp", t, string.Empty);
		f.addExpLabel.enabled = false;
		f.addExpLocal = Localized("AddExpLocal", t, "exp");
		f.addExpLocal.enabled = false;
		f.addRating = Label("AddRating", t, "0");
		f.notCarts = Go("NotCarts", t, typeof(UILabel));
		f.notCarts.SetActive(false);
		f.notRewardInThis = Go("NotReward", t, typeof(UILabel));
		f.notRewardInThis.SetActive(false);
		// Up to two new cards; their Awake needs SettingsModule, so they wake when shown. Their
		// views are set here: FinishGame fills them while the end window is still closed.
		for (int i = 0; i < f.cartsContainer.Length; i++)
		{
			GameObject card = Go("CartEnd" + i, t, typeof(UISprite));
			card.SetActive(false);
			CartGameEnd c = card.AddComponent<CartGameEnd>();
			Transform ct = card.transform;
			c.mainSprite = card.GetComponent<UISprite>();
			c.expSprite = Sprite("Exp", ct, "exp");
			c.faceCart = Sprite("Face", ct, string.Empty);
			c.nameCart = Sprite("Name", ct, string.Empty);
			c.mana = Label("Mana", ct, "0");
			c.health = Label("Health", ct, "0");
			c.damage = Label("Damage", ct, "0");
			c.tree = Label("Tree", ct, "0");
			c.cloth = Label("Cloth", ct, "0");
			c.level = Label("Level", ct, "1");
			c.description = Localized("Description", ct, string.Empty).GetComponent<UILocalize>();
			f.cartsContainer[i] = c;
		}
		Button("ButtonMenu", t, () => p.finish.EndRound());

		f.windowLoad = Window("WindowLoadMenu", windows, false);
		f.windowEnemyGetOut = Window("WindowEnemyGetOut", windows, false);
		CloseButton(f.windowEnemyGetOut, "ButtonOk");
		f.windowLevelSix = Window("WindowLevelSix", windows, false);
		WindowLevelSix six = f.windowLevelSix.gameObject.AddComponent<WindowLevelSix>();
		Button("buttonStore", f.windowLevelSix.transform, () => six.StoreFeed());
		Button("ButtonFB", f.windowLevelSix.transform, () => six.FeedFB());
		Button("ButtonTwitter", f.windowLevelSix.transform, () => six.FeedTwitter());
		Button("ButtonVK", f.windowLevelSix.transform, () => six.FeedVK());
		CloseButton(f.windowLevelSix);
	}

	// Forge research window: six upgrade lines.
	static void MakeForge(Parts p, Transform windows)
	{
		ForgeWindow w = p.forgeWindow.gameObject.AddComponent<ForgeWindow>();
		Transform t = w.transform;
		w.containerButton = Attach(p.forgeIcons, t);
		w.upgradeName = Localized("Name", t, "1ForgeName").GetComponent<UILocalize>();
		w.upgradeDescription = Localized("Description", t, "11ForgeUpdate").GetComponent<UILocalize>();
		w.localizeUpdate = Localized("Improve", t, "improve").GetComponent<UILocalize>();
		w.upgradeLevelLabel = Label("Level", t, "0");
		w.maxLevelLabel = Localized("MaxLevel", t, "maxLevel");
		w.manaContainer = Go("ManaContainer", t, typeof(UISprite));
		w.upgradeCostLabel = Label("Cost", w.manaContainer.transform, "0");
		Button("ButtonPay", t, () => w.PayUpgrade());
		CloseButton(p.forgeWindow);
	}

	// Builders' workshop research window: four lines (2 gate, 3 plot, 4 market).
	static void MakeShopBuilders(Parts p, Transform windows)
	{
		ShopBuildersWindow w = p.shopWindow.gameObject.AddComponent<ShopBuildersWindow>();
		Transform t = w.transform;
		w.containerButton = Attach(p.shopIcons, t);
		w.upgradeName = Localized("Name", t, "1ShopBuildName").GetComponent<UILocalize>();
		w.upgradeDescription = Localized("Description", t, "21ShopBuildUpdate").GetComponent<UILocalize>();
		w.localizeUpdate = Localized("Improve", t, "improve").GetComponent<UILocalize>();
		w.upgradeLevelLabel = Label("Level", t, "1");
		w.MaxLevel = Localized("MaxLevel", t, "maxLevel");
		w.manaContainer = Go("WoodContainer", t, typeof(UISprite));
		w.upgradeLabel = Localized("CostLabel", w.manaContainer.transform, "cost");
		w.upgradeCostLabel = Label("Cost", w.manaContainer.transform, "0");
		w.buttonMarket = p.buttonMarket;
		Button("ButtonPay", t, () => w.PayUpgrade());
		CloseButton(p.shopWindow);
	}

	// Upgrade icons of a research window ("Black" progress, "level"/label), one per line.
	static Transform Icons(int count, bool isForge)
	{
		GameObject container = Root("Icons");
		for (int i = 0; i < count; i++)
		{
			GameObject icon = Go("Icon" + (i + 1), container.transform, typeof(UISprite), typeof(UIButton), typeof(IconWindow));
			IconWindow component = icon.GetComponent<IconWindow>();
			SceneKit.Set(component, "IsForge", isForge);
			EventDelegate.Add(icon.GetComponent<UIButton>().onClick, () => component.PayUpgrade());
			UISprite black = Sprite("Black", icon.transform, "black");
			black.fillAmount = 0f;
			Label("Label", Go("level", icon.transform, typeof(UISprite)).transform, "0");
		}
		return container.transform;
	}

	static Transform Attach(Transform icons, Transform window)
	{
		icons.SetParent(window, false);
		icons.gameObject.SetActive(true);
		return icons;
	}

	// Market: what to give (group 0) and what to get (group 1), the amount slider.
	static void MakeMarket(Parts p, Transform windows)
	{
		MarketComponent m = p.marketWindow.gameObject.AddComponent<MarketComponent>();
		Transform t = m.transform;
		m.exchangeLabel = Localized("Exchange", t, "0Exchange").GetComponent<UILocalize>();
		string[] names = { "Mana", "Tree", "Cloth" };
		// Index 0 of each sprite pair is the give side, 1 the get side.
		for (int side = 0; side < 2; side++)
		{
			Transform group = Go(side == 0 ? "Give" : "Get", t).transform;
			for (int r = 0; r < 3; r++)
			{
				GameObject icon = Go(names[r], group, typeof(UISprite), typeof(UIButton), typeof(MarketIcon));
				MarketIcon marketIcon = icon.GetComponent<MarketIcon>();
				marketIcon.IsGive = side == 0;
				// Resource ids: 2 mana, 3 wood, 4 cloth.
				marketIcon.numberResource = r + 2;
				EventDelegate.Add(icon.GetComponent<UIButton>().onClick, () => marketIcon.SetAsCurrentResource());
				Label("Count", icon.transform, string.Empty);
				(r == 0 ? m.spritesMana : r == 1 ? m.spritesTree : m.spritesCloth)[side] = icon.GetComponent<UISprite>();
			}
		}
		GameObject slider = Go("Slider", t, typeof(UISprite), typeof(UISlider));
		UISlider bar = slider.GetComponent<UISlider>();
		bar.value = 0f;
		EventDelegate.Add(bar.onChange, () => m.SetCurrentValue());
		Button("ButtonExchange", t, () => m.StartExchange());
		CloseButton(p.marketWindow);
		// The market on the workshop's model, shown once it is built (a root left off).
		p.market = Root("Market", typeof(BoxCollider));
		p.market.transform.position = new Vector3(-BaseX + 10f, 0f, 8f);
	}

	// Settings: audio, graphics, camera control, language; "exit" gives up the battle.
	static void MakeSettings(Parts p, Transform windows)
	{
		SettingsModule s = p.settingsWindow.gameObject.AddComponent<SettingsModule>();
		p.settings = s;
		Transform t = s.transform;
		s.standartSettings = Go("Standart", t);
		s.audioSettings = Off("Audio", t);
		s.graphSettings = Off("Graphics", t);
		s.generalSettings = Off("General", t);
		s.languageSettings = Off("Language", t, typeof(UIGrid));
		s.buttonBackSettings = Button("ButtonBack", t, () => s.ToStartState()).gameObject;
		s.buttonBackSettings.SetActive(false);
		s.buttonGraphicSettings = Button("ButtonGraphics", s.standartSettings.transform, () => s.SetGraphics()).gameObject;
		Button("ButtonAudio", s.standartSettings.transform, () => s.SetAudio());
		Button("ButtonGeneral", s.standartSettings.transform, () => s.SetGeneral());
		Button("ButtonLanguage", s.standartSettings.transform, () => s.SetLanguageState());
		UILabel exit = Localized("ButtonExit", s.standartSettings.transform, "exit");
		exit.gameObject.AddComponent<UIButton>();
		EventDelegate.Add(exit.GetComponent<UIButton>().onClick, () => s.ExitGame());
		s.exitLocalize = exit.GetComponent<UILocalize>();

		Transform audio = s.audioSettings.transform;
		s.MusicSlide = Slider("Music", audio, () => s.SetMusicLevel());
		s.EffectSlide = Slider("Effects", audio, () => s.SetEffectLevel());
		s.AlertSlide = Slider("Alerts", audio, () => s.SetAlertsLevel());

		Transform graph = s.graphSettings.transform;
		// The quality name sits on its own row; the windowed check box under "Windowed".
		s.graphLocalize = Localized("Name", Go("Quality", graph).transform, "LowGraph").GetComponent<UILocalize>();
		Button("ButtonHigher", graph, () => s.SetHigherGraph());
		Button("ButtonLower", graph, () => s.SetLowerGraph());
		Button("ButtonAccept", graph, () => s.AcceptGraphics());
		s.checkWindow = Sprite("Check", Button("Windowed", graph, () => s.SetWindowed()).transform, "check");
		s.resolutionsList = Go("Resolutions", graph, typeof(UIPopupList)).GetComponent<UIPopupList>();
		s.ratioList = Go("Ratio", graph, typeof(UIPopupList)).GetComponent<UIPopupList>();
		GameObject dust = Button("Dust", graph, () => s.ChangeDustParticle()).gameObject;
		s.checkDustParticle = Sprite("Check", dust.transform, "check");

		Transform general = s.generalSettings.transform;
		s.spriteHoverCurtain = Button("HoverCurtain", general, () => s.SetStateHoverMouse()).GetComponent<UISprite>();
		s.spritePressCurtain = Button("PressCurtain", general, () => s.SetStatePressMouse()).GetComponent<UISprite>();
		s.spriteDragging = Button("Dragging", general, () => s.SetStateDragging()).GetComponent<UISprite>();
		s.speedCameraSlider = Slider("SpeedCamera", general, () => s.SetLevelSpeedCamera());
		s.containerTouch = Go("Touch", general);
		s.spriteTouchYes = Button("TouchYes", s.containerTouch.transform, () => s.ActiveTouch()).GetComponent<UISprite>();
		s.spriteTouchNo = Button("TouchNo", s.containerTouch.transform, () => s.DeactiveTouch()).GetComponent<UISprite>();

		s.windowTrainingError = Window("WindowTrainingError", t, false);
		s.windowNoneRecomended = Window("WindowNoneRecomended", t, false);
		CloseButton(s.windowTrainingError, "ButtonOk");
		CloseButton(s.windowNoneRecomended, "ButtonOk");
		CloseButton(p.settingsWindow);
	}

	static UISlider Slider(string name, Transform parent, EventDelegate.Callback onChange)
	{
		UISlider slider = Go(name, parent, typeof(UISprite), typeof(UISlider)).GetComponent<UISlider>();
		EventDelegate.Add(slider.onChange, onChange);
		return slider;
	}
	#endregion

	#region Field
	static void MakeField(Parts p)
	{
		p.field = Root("Field");
		Transform field = p.field.transform;
		Base player = MakeBase(field, "BasePlayer1", "Player1", -BaseX, 90f, "CrossbowPlayer1", typeof(Crossbow));
		Base enemy = MakeBase(field, "BaseEnemy", "Enemy", BaseX, -90f, "CrossbowEnemy", typeof(CrossbowRoot));
		p.training.baseEnemy = enemy.gameObject;

		// Finds the bases by name in its Awake, so it wakes after them.
		p.gate = Root("GateUpdate", typeof(AudioSource)).AddComponent<GateUpdate>();

		// Dust over the field (settings switch).
		p.settings.dustParticle = Go("DustParticle", field, typeof(ParticleSystem));

		for (int y = 0; y < Rows; y++)
		{
			for (int x = 0; x < PlotsX; x++)
				MakePlot(p, field, (byte)x, (byte)y);
			for (int x = PlotsX; x < PlotsX + GarretsX; x++)
				MakeGarret(field, x, y);
			// The enemy's places on the same cells, mirrored; WorkingMessage finds them by name.
			for (int x = 0; x < PlotsX + GarretsX; x++)
			{
				GameObject place = Go("PlaceEnemy" + x + y, field, typeof(PlaceEnemy));
				place.transform.position = Mirror(CellPosition(x, y));
				PlaceEnemy component = place.GetComponent<PlaceEnemy>();
				SceneKit.Set(component, "x", (byte)x);
				SceneKit.Set(component, "y", (byte)y);
			}
		}
	}

	// World position of the player's cell: plots along the ground, garrets above them; the back row
	// stands higher, so that the camera sees its places and buttons above the front row's.
	static Vector3 CellPosition(int x, int y)
	{
		bool garret = x >= PlotsX;
		return new Vector3(-BaseX + 8f + 5f * (garret ? x - PlotsX : x), (garret ? 6f : 0f) + 10f * y, 4f + 5f * y);
	}

	static Vector3 Mirror(Vector3 position)
	{
		return new Vector3(-position.x, position.y, position.z);
	}

	// A base with its gate animation and its crossbow (first child of the crossbow: bolt spawn).
	static Base MakeBase(Transform field, string name, string tag, float x, float turn, string crossbowName, Type crossbowType)
	{
		GameObject go = Go(name, field, typeof(Animation), typeof(AudioSource), typeof(BoxCollider), typeof(Base));
		go.tag = tag;
		go.transform.position = new Vector3(x, 0f, 0f);
		go.transform.eulerAngles = Vector3.up * turn;
		GameObject crossbow = Go(crossbowName, go.transform, typeof(AudioSource), crossbowType);
		crossbow.tag = tag;
		crossbow.transform.localPosition = new Vector3(0f, 6f, 0f);
		Go("BoltPosition", crossbow.transform).transform.localPosition = new Vector3(0f, 0f, 1f);
		return go.GetComponent<Base>();
	}

	// A plot: "+" button, the room button, the building buttons with their cost hints
	// (button / icon / hint), and the stone shown once a room stands.
	static void MakePlot(Parts p, Transform field, byte x, byte y)
	{
		GameObject go = Go("PlaceOfConstruction" + x + y, field, typeof(PlaceOfConstructionDOWN));
		go.transform.position = CellPosition(x, y);
		PlaceOfConstructionDOWN plot = go.GetComponent<PlaceOfConstructionDOWN>();
		plot.x = x;
		plot.y = y;
		Transform t = go.transform;
		plot.PlaceLevelUp = Go("PlaceLevelUp", t, typeof(Renderer));
		plot.PlaceLevelUp.SetActive(false);

		GameObject plus = SceneButton("PlusButton", Go("Plus", t).transform, new Vector3(0f, 1f, -1f), plot.ActivateConstruction);
		GameObject rooms = Go("RoomContain", t);
		GameObject room = SceneButton("RoomButton", rooms.transform, new Vector3(0f, 2f, -1f), plot.PayRoom);
		CostHint(room);
		GameObject builds = Go("BuildContain", t);
		GameObject sawmill = BuildButton(builds.transform, "SawmillButton", -2, plot.PaySawmill);
		BuildButton(builds.transform, "LabButton", -1, plot.PayLab);
		BuildButton(builds.transform, "WeavingButton", 0, plot.PayWeaving);
		BuildButton(builds.transform, "ForgeButton", 1, plot.PayForge);
		BuildButton(builds.transform, "ShopBuildersButton", 2, plot.PayShopBuilders);
		if (x == 0 && y == 0)
		{
			p.training.componentPlace = plot;
			p.training.plusButton = plus;
			p.training.sawmillButton = sawmill;
			// Touch screens: the sawmill's info button is a tutorial step too.
			p.training.sawmillInfoButton = SceneButton("InfoButton", sawmill.transform.GetChild(0), new Vector3(0f, 1f, 0f), null);
		}
	}

	static GameObject BuildButton(Transform container, string name, int slot, UnityAction pay)
	{
		GameObject button = SceneButton(name, container, new Vector3(1.6f * slot, 2f, -1f), pay);
		GameObject icon = Go("Icon", button.transform, typeof(Renderer));
		CostHint(Go("Hint", icon.transform));
		return button;
	}

	// A cost hint: ResourceLabelInit fills Resources/Tree, Cloth, Mana from the design data.
	static void CostHint(GameObject hint)
	{
		Transform resources = Go("Resources", hint.transform).transform;
		Go("Tree", resources, typeof(TypogenicText));
		Go("Cloth", resources, typeof(TypogenicText));
		Go("Mana", resources, typeof(TypogenicText));
		hint.AddComponent<ResourceLabelInit>();
	}

	// A garret: "+" (ActiveGarret), the room button (ButtonRoom), the buildings (StateBuild).
	static void MakeGarret(Transform field, int x, int y)
	{
		GameObject go = Go("PlaceOfGarret" + x + y, field, typeof(PlaceOfGarret));
		go.transform.position = CellPosition(x, y);
		PlaceOfGarret garret = go.GetComponent<PlaceOfGarret>();
		garret.x = x;
		garret.y = y;
		Transform t = go.transform;
		SceneButton("ActiveGarret", t, new Vector3(0f, 1f, -1f), garret.ActivateGarret);
		CostHint(SceneButton("ButtonRoom", t, new Vector3(0f, 2f, -1f), garret.PayRoom));
		Transform builds = Go("StateBuild", t).transform;
		CostHint(Go("Hint", SceneButton("ButtonLibrary", builds, new Vector3(-1.6f, 2f, -1f), garret.PayLibrary).transform));
		CostHint(Go("Hint", SceneButton("ButtonWarehouse", builds, new Vector3(0f, 2f, -1f), garret.PayWarehouse).transform));
		SceneButton("ButtonBad", builds, new Vector3(1.6f, 2f, -1f), garret.PayBad);
	}

	// A 3D button clicked through RaycastObject (a collider and ButtonScene's event).
	static GameObject SceneButton(string name, Transform parent, Vector3 localPosition, UnityAction click)
	{
		GameObject go = Go(name, parent, typeof(BoxCollider), typeof(Renderer), typeof(ButtonScene));
		go.transform.localPosition = localPosition;
		go.GetComponent<BoxCollider>().radius = 0.5f;
		ButtonScene button = go.GetComponent<ButtonScene>();
		button.eventClick = new UnityEvent();
		if (click != null) button.eventClick.AddListener(click);
		return go;
	}
	#endregion

	#region Links
	// References between the parts made in different places.
	static void Join(Parts p)
	{
		p.gui.effects = p.uiRoot.transform.Find("Effects").GetComponent<AudioSource>();
		p.training.cardButton = p.cartButton0;
		p.training.leftCurtain = p.curtainLeft;
		p.training.rightCurtain = p.curtainRight;
		p.shopWindow.GetComponent<ShopBuildersWindow>().marketObject = p.market;
	}
	#endregion

	#region Helpers
	// An inactive root: nothing wakes until it is switched on.
	static GameObject Root(string name, params Type[] components)
	{
		GameObject go = SceneKit.Make(name, null, false);
		foreach (Type type in components) go.AddComponent(type);
		return go;
	}

	// A child (active itself; it wakes with its inactive root).
	static GameObject Go(string name, Transform parent, params Type[] components)
	{
		GameObject go = SceneKit.Make(name, parent, true);
		foreach (Type type in components) go.AddComponent(type);
		return go;
	}

	// A child that stays off until the builder or the game switches it on.
	static GameObject Off(string name, Transform parent, params Type[] components)
	{
		GameObject go = SceneKit.Make(name, parent, false);
		foreach (Type type in components) go.AddComponent(type);
		return go;
	}

	// A label whose text comes from the localization key.
	static UILabel Localized(string name, Transform parent, string key)
	{
		UILabel label = Go(name, parent, typeof(UILabel), typeof(UILocalize)).GetComponent<UILabel>();
		label.GetComponent<UILocalize>().key = key;
		return label;
	}

	static NGUIAnimWindow Window(string name, Transform parent, bool open)
	{
		GameObject go = Go(name, parent, typeof(UISprite), typeof(TweenScale), typeof(NGUIAnimWindow));
		go.GetComponent<TweenScale>().enabled = false;
		NGUIAnimWindow window = go.GetComponent<NGUIAnimWindow>();
		window.openState = open;
		go.SetActive(open);
		return window;
	}
	#endregion
}
