using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// J17-J20 on the start's WarScene: each test enters a multiplayer battle through the menu against a
/// second client it runs on the protocol, then plays as the user: cards, keys, mouse clicks through
/// RaycastObject, the handlers the scene buttons call.
/// </summary>
public class BattleTests : GameTest, IDisposable
{
	/// <summary>The player's deck: the witch and every spell.</summary>
	static readonly string[] Deck = { "0", "9", "11", "12", "13", "14", "17", "18", "22" };
	/// <summary>Bag ids of the opponent's witch, price rise and sabotage (after its six starter cards).</summary>
	const int Witch = 1, PriceRise = 7, SabotageCard = 8;
	static int battles;

	readonly double speed = Server.State.BattleSpeed;
	readonly int research = Server.State.ResearchMs;
	string login;
	Opponent enemy;

	/// <summary>Battles run four times as fast, research takes half a second.</summary>
	public BattleTests()
	{
		Server.State.BattleSpeed = 4;
		Server.State.ResearchMs = 2000;
	}

	public new void Dispose()
	{
		Server.State.BattleSpeed = speed;
		Server.State.ResearchMs = research;
		enemy?.Dispose();
		base.Dispose();
	}

	[Fact]
	public void J17HeroesWalkFightWithTheirHooksAndEverySpellActsOnItsTarget()
	{
		EnterBattle();
		GUIPlayer gui = GUIPlayer.component;
		Give(200, 200, 200);
		GiveEnemy(200, 200, 200);
		Click(Card("0").transform);
		GameObject witch = Appears("Player1");
		Assert.Equal(1, Sent("matchAddHero"));
		Await(() => gui.Tree < 200);
		Assert.InRange(gui.Tree, 180, 189);
		Assert.InRange(gui.Cloth, 190, 199);
		Assert.Equal(-35f, witch.transform.position.x, 1);
		Assert.Equal(1f, witch.transform.forward.x, 2);
		enemy.Send("matchAddHero", new JsonObject { ["heroInBag"] = Witch });
		GameObject foe = Appears("Enemy");
		Assert.Equal(35f, foe.transform.position.x, 1);
		Assert.Equal(-1f, foe.transform.forward.x, 2);

		// They walk with the frames, meet, swing (the kick clips) and use the skill (the witch's fire on the foe).
		Await(() => witch.transform.position.x > -30f && Clip(witch) == "Run");
		bool kicked = false, hit = false, skill = false;
		Await(() =>
		{
			kicked |= Clip(witch) == "Kick" || Clip(witch) == "Kick2";
			hit |= Popup("-12");
			skill |= Clip(witch) == "Skill" && FindAll<ParticleSystem>().Any(p => (p.transform.position - foe.transform.position - Vector3.up).magnitude < 0.5f);
			return kicked && hit && skill;
		});
		Assert.InRange(witch.transform.position.x, -5f, 5f);

		// Box and mole sit on the foe, the mole throws it back to its base; the shield sits on the witch until the server ends it.
		Give(200, 200, 200);
		Cast("9", foe);
		Await(() => foe.transform.Find("Box") != null);
		Cast("18", foe);
		Await(() => foe.GetComponentInChildren<Mole>() != null);
		Await(() => foe.transform.position.x > 30f);
		Cast("14", witch);
		Await(() => witch.transform.Find("Shield") != null);
		Await(() => witch.transform.Find("Shield") == null);
		// Lightning, then the needle, hit the foe; the lightning's circle lies at the foe's feet.
		Give(200, 200, 200);
		Cast("17", foe);
		Await(() => Popup("-60"));
		Assert.InRange((Find<CirlceAlpha>().transform.position - foe.transform.position).magnitude, 0f, 5f);
		Cast("12", null);
		bool needle = false;
		Await(() => (needle |= Find<Needle>() != null) && Popup("-25"));
		Assert.Equal(5, Sent("spell"));

		// Sabotage on the opponent's sawmill: the effect stands by it and its wood income stops.
		EnemyBuild(0, 4);
		EnemyBuild(0, 1);
		Await(() => WorkingMessage.server.buildingsEnemy[0, 0] != null);
		Await(() => enemy.Income() == 4);
		GameObject sawmill = WorkingMessage.server.buildingsEnemy[0, 0];
		// A hero passing in front of the sawmill would take the click: cast when none is near it.
		Await(() => WorkingMessage.server.HeroesScene.Values.All(h => h == null || Mathf.Abs(h.transform.position.x - sawmill.transform.position.x) > 3f));
		Cast("11", sawmill);
		Await(() => Find<Sabotage>() != null);
		Assert.Equal(sawmill.transform.position.x + 1f, Find<Sabotage>().transform.position.x, 2);
		Await(() => enemy.Income() == 2);

		// The base heal raises the own base by 15 %.
		Base own = GateUpdate.mainUpdate.basePlayer;
		Server.State.DamageBase(login, 300);
		Await(() => own.HealthLevel <= 0.7f);
		float health = own.HealthLevel;
		Cast("13", null);
		Await(() => own.HealthLevel >= health + 0.149f);

		// The price rise: the opponent is told, and the own card shows its blocked countdown.
		Give(200, 200, 200);
		Cast("22", null);
		enemy.Wait("spell", m => (string)m["card"] == "22" && !(bool)m["isPlayer"]);
		Transform glow = Card("22").transform.Find("ContainerCrisis/GlowCrisis");
		Await(() => glow.GetComponent<UISprite>().enabled && glow.GetComponentInChildren<UILabel>().text == "2");
		Await(() => !glow.GetComponent<UISprite>().enabled);

		// A box with a click on empty sky: the choice ends and nothing is sent.
		Cast("9", null);
		Assert.True(Hint("SelectTarget"));
		ClickAt(new Vector3(0f, 40f, 0f));
		Assert.False(Hint("SelectTarget"));
		Frames(30);
		Assert.Equal(8, Sent("spell"));
	}

	[Fact]
	public void J18PlotsAndGarretsBuildUpgradeAndDemolishWhileASecondForgeIsRefused()
	{
		EnterBattle();
		GUIPlayer gui = GUIPlayer.component;
		PlaceOfConstructionDOWN plot = WorkingMessage.server.placesPlayer[0, 0];
		Give(200, 200, 200);
		Assert.Equal(Color.red, gui.treeLabel.color);

		// "+" opens the room button; the room is paid (15 wood) and stands on the plot.
		ClickAt(Child(plot, "Plus/PlusButton").position);
		Assert.True(Child(plot, "RoomContain").gameObject.activeSelf);
		ClickAt(Child(plot, "RoomContain/RoomButton").position);
		Await(() => plot.PlaceLevelUp.activeSelf && GameObject.Find("Building00") != null && gui.Tree < 200);
		Assert.InRange(gui.Tree, 185, 192);
		Assert.Equal(Color.white, gui.treeLabel.color);

		// "+" again shows the buildings; the first tap on the sawmill shows its cost (red while short), the second builds it.
		Give(10, 200, 200);
		ClickAt(Child(plot, "Plus/PlusButton").position);
		Transform sawmillButton = Child(plot, "BuildContain/SawmillButton");
		ClickAt(sawmillButton.position);
		TypogenicText cost = sawmillButton.Find("Icon/Hint/Resources/Tree").GetComponent<TypogenicText>();
		Assert.Equal("30", cost.Text);
		Assert.Equal(Color.red, cost.ColorTopLeft);
		Give(200, 200, 200);
		Await(() => cost.ColorTopLeft == Color.white);
		ClickAt(sawmillButton.position);
		Await(() => WorkingMessage.server.buildingsPlayer[0, 0] != null && gui.treeAddLabel.text == "+4");
		GameObject sawmill = WorkingMessage.server.buildingsPlayer[0, 0];
		Assert.False(plot.gameObject.activeSelf);

		// The upgrade: a click on the building opens its panel; the cost on the first tap, the request on the second.
		BasicBuilding building = sawmill.GetComponent<BasicBuilding>();
		ClickAt(sawmill.transform.position);
		Transform up = Child(building, "ButtonScene/UpButton");
		ClickAt(up.position);
		Assert.True(Child(building, "ButtonScene/UpButton/Resources").gameObject.activeSelf);
		ClickAt(up.position);
		Await(() => Child(building, "ButtonScene/UpButton/LevelBuild").GetComponent<TypogenicText>().Text == "2" && gui.treeAddLabel.text == "+6");

		// A garret room, then a warehouse in it: the cap rises to 300, so 200 wood is no longer red.
		PlaceOfGarret garret = WorkingMessage.server.garretsPlayer[0, 4];
		ClickAt(Child(garret, "ActiveGarret").position);
		ClickAt(Child(garret, "ButtonRoom").position);
		Await(() => Child(garret, "ActiveGarret").gameObject.activeSelf && garret.transform.position.y == 5f);
		ClickAt(Child(garret, "ActiveGarret").position);
		Transform warehouseButton = Child(garret, "StateBuild/ButtonWarehouse");
		ClickAt(warehouseButton.position);
		ClickAt(warehouseButton.position);
		Await(() => !garret.gameObject.activeSelf && Sent("get_max_resources_count") == 1);
		Give(200, 200, 200);
		Frames(5);
		Assert.Equal(Color.white, gui.treeLabel.color);

		// Demolishing the sawmill: two taps, then the confirm window; the room stays, the income goes.
		Transform demolish = sawmill.transform.Find("ButtonDestroy");
		ClickAt(demolish.position);
		ClickAt(demolish.position);
		Assert.True(gui.windowApplyDestroyBuild.openState);
		Click(Child(gui.windowApplyDestroyBuild, "ButtonYes"));
		Await(() => sawmill == null && plot.gameObject.activeSelf && gui.treeAddLabel.text == "+2");
		Assert.True(GameObject.Find("Building00").activeSelf);
		// The plot keeps its room: a weaving mill is built on it.
		Give(200, 200, 200);
		ClickAt(Child(plot, "Plus/PlusButton").position);
		Build(plot, "WeavingButton");
		Await(() => WorkingMessage.server.buildingsPlayer[0, 0] != null);

		// One forge only: the second plot's forge button only shows the notification.
		PlaceOfConstructionDOWN plot1 = WorkingMessage.server.placesPlayer[0, 1], plot2 = WorkingMessage.server.placesPlayer[0, 2];
		Give(200, 200, 200);
		Raise(plot1, "ForgeButton");
		Await(() => Forge.isBuild);
		int builds = Sent("build") + 1;
		Raise(plot2, "ForgeButton");
		Await(() => Notice("noBuildForge"));
		Assert.Equal(builds, Sent("build"));
	}

	[Fact]
	public void J19ForgeAndWorkshopResearchTheMarketTradesAndTheGateKeepsHeroesHome()
	{
		EnterBattle();
		GUIPlayer gui = GUIPlayer.component;
		PlaceOfConstructionDOWN forgePlot = WorkingMessage.server.placesPlayer[0, 1], shopPlot = WorkingMessage.server.placesPlayer[0, 2];
		Give(200, 200, 200);
		Raise(forgePlot, "ForgeButton");
		Raise(shopPlot, "ShopBuildersButton");
		Await(() => Forge.isBuild && ShopBuilders.isBuild);
		Give(200, 200, 200);

		// Forge: the window from the building, line 2 picked by its icon and paid; the icon fills, then empties at level 1.
		OpenWindow(Find<Forge>());
		ForgeWindow forgeWindow = ForgeWindow.forgeWindow;
		Assert.True(forgeWindow.GetComponent<NGUIAnimWindow>().openState);
		Transform icon = forgeWindow.containerButton.GetChild(1);
		Click(icon);
		Assert.Equal("50", forgeWindow.upgradeCostLabel.text);
		Click(Child(forgeWindow, "ButtonPay"));
		UISprite black = icon.Find("Black").GetComponent<UISprite>();
		Await(() => black.fillAmount > 0.5f && !forgeWindow.manaContainer.activeSelf);
		Await(() => Text(icon, "level/Label") == "1" && black.fillAmount == 0f && gui.Mana < 160);
		Assert.Equal("60", forgeWindow.upgradeCostLabel.text);
		Assert.True(forgeWindow.manaContainer.activeSelf);

		// Workshop lines 2 (gate), 3 (fourth plot) and 4 (market) at once.
		OpenWindow(Find<ShopBuilders>());
		ShopBuildersWindow shopWindow = ShopBuildersWindow.shopBuildersWindow;
		Base oldBase = GateUpdate.mainUpdate.basePlayer;
		for (int line = 2; line <= 4; line++)
		{
			Click(shopWindow.containerButton.GetChild(line - 1));
			Click(Child(shopWindow, "ButtonPay"));
		}
		Await(() => WorkingMessage.server.placesPlayer[0, 3].gameObject.activeSelf && ShopBuildersWindow.isBuildMarket && oldBase == null);
		Assert.Equal("BasePlayer1", GateUpdate.mainUpdate.basePlayer.name);
		Assert.Same(GateUpdate.mainUpdate.basePlayer.transform.Find("CrossbowPos"), GateUpdate.mainUpdate.PlayerCrossbow.parent);
		enemy.Wait("construct_improvement_done", m => (int)m["type"] == 2 && !(bool)m["isPlayer"]);

		// Market: half the wood for mana at 1.8 wood each.
		Give(200, 200, 50);
		Click("HUD/ButtonMarket");
		MarketComponent market = MarketComponent.component;
		Assert.True(market.gameObject.activeSelf);
		Click(Child(market, "Give/Tree"));
		Click(Child(market, "Get/Mana"));
		Child(market, "Slider").GetComponent<UISlider>().value = 0.5f;
		int give = int.Parse(Text(market, "Give/Tree/Count")), get = int.Parse(Text(market, "Get/Mana/Count"));
		Assert.Equal((int)(give / 1.8f), get);
		int mana = gui.Mana, tree = gui.Tree;
		Click(Child(market, "ButtonExchange"));
		Await(() => gui.Mana >= mana + get && gui.Tree <= tree - get);

		// The gate: closed, a new hero waits at the base; opened, it walks out.
		Click("HUD/GatePass");
		Await(() => !GateUpdate.mainUpdate.basePlayer.Pass);
		Assert.Equal("close", Find("HUD/GatePass").GetComponent<UIButton>().normalSprite);
		Click(Card("0").transform);
		GameObject hero = Appears("Player1");
		EngineLoop.RunFor(1.5f, true);
		Assert.InRange(hero.transform.position.x, -35f, -29.5f);
		Assert.Equal("Stand", Clip(hero));
		Click("HUD/GatePass");
		Await(() => hero.transform.position.x > -25f);
		Assert.True(GateUpdate.mainUpdate.basePlayer.Pass);
	}

	[Fact]
	public void J20CameraMovesInPressAndDragModesTheMinimapMovesItAndChatGoesBothWays()
	{
		DataSystem.SetVariable("TypeMoveCamera", "PressCamera");
		EnterBattle();
		GUIPlayer gui = GUIPlayer.component;
		Transform camera = Camera.main.transform;

		// Press mode (stored): at the right curtain the camera runs right, only while held.
		Mouse(1275);
		Frames(10);
		Assert.Equal(0f, camera.position.x);
		Hold(true);
		Frames(10);
		Hold(false);
		Frames(1);
		Assert.True(camera.position.x > 0f);
		Assert.True(gui.miniMap.value > 0.5f);

		// Minimap: dragging its bar moves the camera.
		Mouse(640);
		UICamera.hoveredObject = gui.miniMap.gameObject;
		Hold(true);
		Frames(1);
		gui.miniMap.value = 0.25f;
		Hold(false);
		UICamera.hoveredObject = null;
		Frames(2);
		Assert.True(camera.position.x < 0f);
		float x = camera.position.x;

		// Settings: the press mode's button is switched off in this build, the drag mode's is not.
		Click("HUD/ButtonOptions");
		Settings("Standart/ButtonGeneral");
		Settings("General/Dragging");
		Settings("General/PressCurtain");
		Assert.Equal("DraggingCamera", SettingsModule.ComponentWindow.TypeCamera);
		Assert.Equal("DraggingCamera", DataSystem.GetVariable("TypeMoveCamera", ""));
		Settings("ButtonBack");
		Settings("ButtonClose");

		// Drag: the field follows the pointer.
		Hold(true);
		Frames(1);
		Mouse(768);
		Frames(2);
		Hold(false);
		Frames(2);
		Assert.True(camera.position.x < x);
		Mouse(640);

		// Chat: a line sent reaches both; the opponent's line while the chat is closed flashes the button.
		BattleChatComponent chat = Find<BattleChatComponent>();
		Click("HUD/BattleChat/ButtonChat");
		Assert.True(chat.chatObject.activeSelf);
		chat.inputMessage.value = "hello there";
		Click("HUD/BattleChat/ChatWindow/ButtonSend");
		Assert.Equal(string.Empty, chat.inputMessage.value);
		enemy.Wait("match_chat", m => (string)m["message"] == "hello there" && (string)m["from"] == login);
		Await(() => chat.generalLabel.text == "[b]" + login + ":[/b] hello there");
		Click("HUD/BattleChat/ButtonChat");
		enemy.Send("match_chat", new JsonObject { ["message"] = "gg" });
		Await(() => chat.generalLabel.text.EndsWith("\n[b]" + enemy.Login + ":[/b] gg"));
		Assert.True(chat.tweenColorButton.enabled);
		Click("HUD/BattleChat/ButtonChat");
		Assert.False(chat.tweenColorButton.enabled);
	}

	[Fact]
	public void HoverCameraKeysTypingRefusalsAndTargetChecksFollowThePlayersInput()
	{
		// Hover mode from a stored profile (the settings can no longer pick it): the camera runs to the curtain's end.
		DataSystem.SetVariable("TypeMoveCamera", "HoverCamera");
		EnterBattle();
		Transform camera = Camera.main.transform;
		Assert.Equal(0f, camera.position.x);
		Mouse(10);
		Frames(10);
		Mouse(640);
		Frames(5);
		Assert.True(camera.position.x < 0f);
		Mouse(10);
		Frames(60);
		Assert.Equal(-35f, camera.position.x);
		Assert.Equal(0f, GUIPlayer.component.miniMap.value);

		// Key 1 calls the first card; without wood the server refuses and nothing appears.
		Give(0, 0, 0);
		Key(KeyCode.Alpha1);
		Await(() => Log.Contains("{\"_op\":\"matchAddHero\",\"_status\":400}"));
		Frames(30);
		Assert.Empty(WorkingMessage.server.HeroesScene);
		Give(200, 200, 200);
		Key(KeyCode.Alpha1);
		Appears("Player1");

		// While the chat input has the focus, keys and the camera are the chat's.
		BattleChatComponent chat = Find<BattleChatComponent>();
		chat.inputMessage.isSelected = true;
		Frames(10);
		Key(KeyCode.Alpha1);
		Mouse(1275);
		Frames(10);
		Assert.Equal(2, Sent("matchAddHero"));
		Assert.Equal(-35f, camera.position.x);
		chat.inputMessage.isSelected = false;
		Frames(10);
		Assert.True(camera.position.x > -35f);
		Mouse(640);

		// A box, a lightning and a mole want an enemy, a shield a friend: the wrong hero ends the choice unsent,
		// also with the ground (no type, no side) behind the friend on the ray.
		enemy.Send("matchAddHero", new JsonObject { ["heroInBag"] = Witch });
		Appears("Enemy");
		GameObject friend = Heroes("Player1").Single();
		Transform ground = new GameObject("Ground").AddComponent<BoxCollider>().transform;
		ground.position = friend.transform.position + Vector3.forward * 3f;
		ground.parent = friend.transform;
		foreach (string card in new[] { "9", "17", "18" }) Cast(card, friend);
		Cast("14", Heroes("Enemy").Single());
		Assert.False(Hint("SelectTarget") || Hint("SelectFriendly"));
		Frames(30);
		Assert.Equal(0, Sent("spell"));
	}

	[Fact]
	public void TheOpponentsPriceRiseGateSabotageHeroAndItsDeathShowOnThisSide()
	{
		Server.State.BattleSpeed = 10;
		EnterBattle();
		Give(200, 200, 200);
		GiveEnemy(200, 200, 200);

		// Price rise: the card costs show half as much again for its time, with the countdown overlay.
		enemy.Send("spell", new JsonObject { ["cardInBag"] = PriceRise });
		Transform card = Card("0").transform;
		Await(() => Text(card, "Tree") == "30" && Text(card, "Cloth") == "15");
		Assert.True(Find("HUD/ObjectCrisis/Timer").activeSelf);
		Await(() => Text(card, "Tree") == "20" && Text(card, "Cloth") == "10");

		// The opponent's gate upgrade rebuilds its base here.
		Base oldGate = GateUpdate.mainUpdate.baseEnemy;
		EnemyBuild(2, 4);
		EnemyBuild(2, 5);
		enemy.Send("construct_improvement", new JsonObject { ["type"] = 2 });
		Await(() => oldGate == null && GateUpdate.mainUpdate.baseEnemy.CompareTag("Enemy"));
		Assert.Equal("BaseEnemy", GateUpdate.mainUpdate.baseEnemy.name);

		// Sabotage on the own forge while it researches: a warning, and the research icon stops.
		Server.State.ResearchMs = 1000000;
		PlaceOfConstructionDOWN plot = WorkingMessage.server.placesPlayer[0, 1];
		Raise(plot, "ForgeButton");
		Await(() => Forge.isBuild);
		OpenWindow(Find<Forge>());
		Click(Child(ForgeWindow.forgeWindow, "ButtonPay"));
		UISprite black = ForgeWindow.forgeWindow.containerButton.GetChild(0).Find("Black").GetComponent<UISprite>();
		Await(() => black.fillAmount > 0f && black.fillAmount < 1f);
		enemy.Send("spell", new JsonObject { ["cardInBag"] = SabotageCard, ["x"] = 1, ["y"] = 0 });
		Await(() => Find<Sabotage>() != null && Notice("enemySabotage"));
		float fill = black.fillAmount;
		Frames(30);
		Assert.Equal(fill, black.fillAmount);

		// Its hero near this base: the crossbow shoots it; two lightnings kill it, it dies and leaves.
		enemy.Send("matchAddHero", new JsonObject { ["heroInBag"] = Witch });
		GameObject foe = Appears("Enemy");
		Await(() => Find<BoltScript>() != null && Popup("-20"));
		Give(200, 200, 200);
		Cast("17", foe);
		Await(() => Popup("-60"));
		Cast("17", foe);
		bool died = false;
		Await(() =>
		{
			died |= foe != null && Clip(foe) == "Death";
			return foe == null;
		});
		Assert.True(died);
		Assert.Empty(WorkingMessage.server.HeroesScene);
	}

	#region Helpers
	/// <summary>The opponent: a second client on the game protocol, run by the test.</summary>
	sealed class Opponent : ProtocolClient
	{
		readonly List<JsonObject> got = new List<JsonObject>();
		JsonObject lastFrame;
		public int Room;
		public readonly string Login;

		public Opponent(Account a)
		{
			Login = a.Login;
			Send("login", new JsonObject { ["login"] = a.Login, ["password_or_token"] = a.Password, ["type"] = "login_password" });
		}

		protected override void Received(JsonObject m)
		{
			lock (got)
				if ((string)m["_op"] == "frame") lastFrame = m;
				else got.Add(m);
		}

		public void Send(string op, JsonObject m = null)
		{
			m = m ?? new JsonObject();
			m["_op"] = op;
			if (Room != 0) m["room"] = Room;
			Write(m);
		}

		/// <summary>Runs the game's frames until the opponent got the message.</summary>
		public JsonObject Wait(string op, Func<JsonObject, bool> match = null)
		{
			JsonObject m = null;
			Await(() => { lock (got) return (m = got.LastOrDefault(g => (string)g["_op"] == op && (match == null || match(g)))) != null; });
			return m;
		}

		/// <summary>Its wood income in its last frame.</summary>
		public int Income()
		{
			lock (got) return lastFrame == null ? -1 : (int)lastFrame["playerLeft"]["woodIncrease"].GetValue<double>();
		}
	}

	/// <summary>A fresh account logs in through the menu, searches a multiplayer battle, meets the opponent
	/// (a witch, the price rise, the sabotage), takes its deck in the pre-battle window; the battle runs.</summary>
	void EnterBattle()
	{
		int n = ++battles;
		login = "bt" + n + "_" + Environment.ProcessId % 1000;
		Account me = Server.State.AddAccount(login, "pw" + n), foe = Server.State.AddAccount(login + "e", "pw" + n);
		lock (Server.State.Sync)
		{
			me.Cards.Clear();
			foreach (string id in Deck) me.AddCard(id);
			me.Slots = 9;
			me.Decks[0].Cards = me.Cards.Select(c => c.InBagId).ToList();
			foe.AddCard("22");
			foe.AddCard("11");
		}
		DataSystem.SetVariable("IsTraining", "True");
		Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		LoggedIn(me);

		enemy = new Opponent(foe);
		enemy.Wait("login");
		enemy.Send("playRequest", new JsonObject { ["training"] = false });
		enemy.Wait("playRequest");
		Click("MainMenu/ButtonMultiplayer");
		enemy.Room = (int)enemy.Wait("initCombat")["room"];
		Until(() => SavedVariables.variables.Room == enemy.Room);
		enemy.Send("selected_heroes", new JsonObject { ["heroes"] = new JsonArray(Witch, PriceRise, SabotageCard) });
		Click("WindowPreBattle/Decks/Deck0");
		Frames(2);
		Click("WindowPreBattle/ButtonApply");
		enemy.Wait("opponent_info");
		enemy.Send("ready");
		Await(() => SceneManager.GetActiveScene().name == "WarScene" && GUIPlayer.component != null && !GUIPlayer.component.StartCollider.activeSelf);
		Await(() => enemy.Income() > 0 && GUIPlayer.component.treeAddLabel.text != "+0");
	}

	/// <summary>Up to a minute of the wall clock: battles run on the server.</summary>
	static void Await(Func<bool> condition) { Until(condition, 60); }

	/// <summary>Sets the player's stock on the server; a frame shows it (plus a little income).</summary>
	void Give(int wood, int cloth, int science)
	{
		Server.State.SetResources(login, wood, cloth, science);
		GUIPlayer gui = GUIPlayer.component;
		Func<int, int, bool> near = (shown, set) => shown >= set && shown - set < 15;
		Await(() => near(gui.Tree, wood) && near(gui.Cloth, cloth) && near(gui.Mana, science));
	}

	void GiveEnemy(int wood, int cloth, int science) { Server.State.SetResources(enemy.Login, wood, cloth, science); }

	void EnemyBuild(int x, int type)
	{
		enemy.Send("build", new JsonObject { ["build"] = new JsonObject { ["x"] = x, ["y"] = 0, ["type"] = type } });
	}

	int Sent(string op) { return Sent(login, op).Count; }

	/// <summary>A room on the plot by its "+", then the building of that button.</summary>
	static void Raise(PlaceOfConstructionDOWN plot, string button)
	{
		ClickAt(Child(plot, "Plus/PlusButton").position);
		ClickAt(Child(plot, "RoomContain/RoomButton").position);
		Await(() => plot.PlaceLevelUp.activeSelf);
		ClickAt(Child(plot, "Plus/PlusButton").position);
		Build(plot, button);
	}

	/// <summary>The building button of the opened plot: the cost on the first tap, the request on the second.</summary>
	static void Build(PlaceOfConstructionDOWN plot, string button)
	{
		Transform t = Child(plot, "BuildContain/" + button);
		ClickAt(t.position);
		ClickAt(t.position);
	}

	/// <summary>A click on the building shows its button, a click on that opens its window.</summary>
	static void OpenWindow(Component building)
	{
		ClickAt(building.transform.position);
		Assert.True(Child(building, "Cont").gameObject.activeSelf);
		ClickAt(Child(building, "Cont/ButtonOpen").position);
	}

	/// <summary>The side's only hero, once it had a frame.</summary>
	static GameObject Appears(string tag)
	{
		Await(() => Heroes(tag).Any());
		Frames(1);
		return Heroes(tag).Single();
	}

	static IEnumerable<GameObject> Heroes(string tag) { return WorkingMessage.server.HeroesScene.Values.Where(h => h.CompareTag(tag)); }

	static string Clip(GameObject hero) { return hero.GetComponent<Animation>().playingClipName; }

	static GameObject Card(string id) { return GUIPlayer.component.cartCont.Find(id + "Cart").gameObject; }

	static Transform Child(Component parent, string path) { return parent.transform.Find(path); }

	static string Text(Component parent, string path) { return Child(parent, path).GetComponent<UILabel>().text; }

	static bool Hint(string name) { return GameObject.Find(name).GetComponent<UILabel>().enabled; }

	static void Settings(string button) { Click("Windows/WindowSettings/" + button); }

	static void Hold(bool down) { Input.SetMouseButton(0, down); }

	static void Mouse(float x) { Input.mousePosition = new Vector3(x, 360f, 0f); }

	static void Key(KeyCode key)
	{
		Input.SetKey(key, true);
		Frames(1);
		Input.SetKey(key, false);
		Frames(1);
	}

	static void ClickAt(Vector3 world) { ClickOn(() => world); }

	/// <summary>Scrolls the camera over the point and clicks it, the mouse following it if it moves.</summary>
	static void ClickOn(Func<Vector3> world)
	{
		Transform camera = Camera.main.transform;
		for (int frame = 0; frame < 4; frame++)
		{
			camera.position = new Vector3(world().x, camera.position.y, camera.position.z);
			Input.mousePosition = Camera.main.WorldToScreenPoint(world());
			Hold(frame == 2);
			Frames(1);
		}
	}

	/// <summary>Presses a spell card, then clicks its target (none: the card sends at once).</summary>
	static void Cast(string card, GameObject target)
	{
		Click(Card(card).transform);
		if (target != null) ClickOn(() => target.transform.position);
	}

	/// <summary>A rising notification shows the text of the key.</summary>
	static bool Notice(string key)
	{
		return FindAll<ResourcesText>().Any(t => t.localizeComponent.GetComponent<TypogenicText>().Text == Localization.Get(key));
	}

	static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

	static T[] FindAll<T>() where T : Object { return Object.FindObjectsOfType<T>(); }

	static bool Popup(string text) { return FindAll<Damage>().Any(d => d.currentText.Text == text); }
	#endregion
}
