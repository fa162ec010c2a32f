using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Issue 7, J17-J20: the battle field of the start's WarScene against the server stand-in. Each test
/// enters a multiplayer battle through the menu against a second client speaking the protocol
/// directly, then plays as the user would: card buttons, mouse clicks through RaycastObject, the
/// handlers the scene buttons call.
/// </summary>
public class BattleTests : GameTest, IDisposable
{
	/// <summary>The player's deck: the witch and every spell.</summary>
	static readonly string[] Deck = { "0", "9", "11", "12", "13", "14", "17", "18", "22" };
	static int battles;
	/// <summary>Bag ids of the opponent's witch, price rise and sabotage (after the six starter cards).</summary>
	const int Witch = 1, PriceRise = 7, SabotageCard = 8;

	string login;
	Opponent enemy;
	int room;

	public BattleTests()
	{
		Server.State.BattleSpeed = 4;
		Server.State.ResearchMs = 2000;
	}

	public new void Dispose()
	{
		Server.State.BattleSpeed = 1.0;
		Server.State.ResearchMs = 10000;
		enemy?.Dispose();
		base.Dispose();
	}

	#region J17 heroes and spells
	[Fact]
	public void J17HeroesWalkFightWithTheirHooksAndEverySpellActsOnItsTarget()
	{
		EnterBattle();
		Give(200, 200, 200);
		GiveEnemy(200, 200, 200);
		int calls = Sent("matchAddHero");
		Press(Card("0"));
		Until(() => Heroes("Player1").Any());
		Frames(1);
		GameObject witch = Heroes("Player1").Single();
		Assert.Equal(calls + 1, Sent("matchAddHero"));
		Assert.Equal(-35f, witch.transform.position.x, 1);
		Assert.Equal(1f, witch.transform.forward.x, 2);
		enemy.Send("matchAddHero", new JsonObject { ["heroInBag"] = Witch });
		Until(() => Heroes("Enemy").Any());
		Frames(1);
		GameObject foe = Heroes("Enemy").Single();
		Assert.Equal(35f, foe.transform.position.x, 1);
		Assert.Equal(-1f, foe.transform.forward.x, 2);

		// They walk with the frames, meet, swing (the kick clips) and use the skill (the witch's fire on the foe).
		Until(() => witch.transform.position.x > -30f && witch.GetComponent<Animation>().playingClipName == "Run", 300);
		bool kicked = false, skill = false;
		Until(() =>
		{
			string clip = witch.GetComponent<Animation>().playingClipName;
			kicked |= clip == "Kick" || clip == "Kick2";
			skill |= clip == "Skill" && UnityEngine.Object.FindObjectsOfType<ParticleSystem>().Any(p => (p.transform.position - foe.transform.position - Vector3.up).magnitude < 0.5f);
			return kicked && skill;
		}, 300);
		Assert.InRange(witch.transform.position.x, -5f, 5f);
		Assert.True(Popup("-12"));

		// Box, then mole, on the foe: each sits on it; the mole throws it back to its base.
		Give(200, 200, 200);
		Cast("9", foe);
		Until(() => foe.transform.Find("Box") != null);
		Cast("18", foe);
		Until(() => foe.GetComponentInChildren<Mole>() != null);
		Until(() => foe.transform.position.x > 30f, 300);
		// Shield on the own witch; it goes when the server ends it.
		Cast("14", witch);
		Until(() => witch.transform.Find("Shield") != null);
		Until(() => witch.transform.Find("Shield") == null, 300);
		// Lightning, then the needle, hit the foe.
		Give(200, 200, 200);
		Cast("17", foe);
		Until(() => Popup("-60"), 300);
		Cast("12", null);
		Until(() => UnityEngine.Object.FindObjectOfType<Needle>() != null && Popup("-25"), 300);
		Assert.Equal(5, Sent("spell"));

		// Sabotage on the opponent's sawmill: the effect stands by it and its wood income stops.
		enemy.Send("build", new JsonObject { ["build"] = new JsonObject { ["x"] = 0, ["y"] = 0, ["type"] = 4 } });
		enemy.Send("build", new JsonObject { ["build"] = new JsonObject { ["x"] = 0, ["y"] = 0, ["type"] = 1 } });
		Until(() => WorkingMessage.server.buildingsEnemy[0, 0] != null && enemy.Frame("playerLeft", "woodIncrease") == 4, 300);
		GameObject sawmill = WorkingMessage.server.buildingsEnemy[0, 0];
		Cast("11", sawmill);
		Until(() => UnityEngine.Object.FindObjectOfType<Sabotage>() != null, 300);
		Assert.Equal(sawmill.transform.position.x + 1f, UnityEngine.Object.FindObjectOfType<Sabotage>().transform.position.x, 2);
		Until(() => enemy.Frame("playerLeft", "woodIncrease") == 2, 300);

		// The base heal raises the own base by 15 %.
		Base own = GateUpdate.mainUpdate.basePlayer;
		Server.State.DamageBase(login, 300);
		Until(() => own.HealthLevel <= 0.7f, 300);
		float health = own.HealthLevel;
		Cast("13", null);
		Until(() => own.HealthLevel >= health + 0.149f, 300);

		// The price rise: the opponent is told, and the own card shows its blocked countdown.
		Give(200, 200, 200);
		Cast("22", null);
		enemy.Wait("spell", m => (string)m["card"] == "22" && !(bool)m["isPlayer"]);
		Transform glow = Card("22").transform.Find("ContainerCrisis/GlowCrisis");
		Until(() => glow.GetComponent<UISprite>().enabled && glow.GetComponentInChildren<UILabel>().text == "2", 300);
		Until(() => !glow.GetComponent<UISprite>().enabled, 300);

		// A box with a click on empty sky: the choice ends and nothing is sent.
		Cast("9", null);
		Assert.True(GameObject.Find("SelectTarget").GetComponent<UILabel>().enabled);
		ClickAt(new Vector3(0f, 40f, 0f));
		Assert.False(GameObject.Find("SelectTarget").GetComponent<UILabel>().enabled);
		Frames(30);
		Assert.Equal(8, Sent("spell"));
	}
	#endregion

	#region J18 buildings
	[Fact]
	public void J18PlotsAndGarretsBuildUpgradeAndDemolishWhileASecondForgeIsRefused()
	{
		EnterBattle();
		GUIPlayer gui = GUIPlayer.component;
		PlaceOfConstructionDOWN plot = WorkingMessage.server.placesPlayer[0, 0];
		Give(200, 200, 200);
		Assert.Equal(Color.red, gui.treeLabel.color);

		// "+" opens the room button; the room is paid and stands on the plot.
		ClickAt(Child(plot, "Plus/PlusButton").position);
		Assert.True(Child(plot, "RoomContain").gameObject.activeSelf);
		ClickAt(Child(plot, "RoomContain/RoomButton").position);
		Until(() => plot.PlaceLevelUp.activeSelf && GameObject.Find("Building00") != null, 300);
		Until(() => gui.Tree < 200, 300);
		Assert.InRange(gui.Tree, 185, 192);
		Assert.Equal(Color.white, gui.treeLabel.color);

		// "+" again shows the buildings; the first tap on the sawmill shows its cost, the second builds it.
		ClickAt(Child(plot, "Plus/PlusButton").position);
		Transform sawmillButton = Child(plot, "BuildContain/SawmillButton");
		ClickAt(sawmillButton.position);
		Assert.True(sawmillButton.Find("Icon/Hint").gameObject.activeSelf);
		ClickAt(sawmillButton.position);
		Until(() => WorkingMessage.server.buildingsPlayer[0, 0] != null && gui.treeAddLabel.text == "+4", 300);
		GameObject sawmill = WorkingMessage.server.buildingsPlayer[0, 0];
		Assert.False(plot.gameObject.activeSelf);

		// The upgrade: the panel, the cost on the first tap, the request on the second.
		BasicBuilding building = sawmill.GetComponent<BasicBuilding>();
		building.ActivateUI();
		building.UpBuildLevel();
		Assert.True(Child(building, "ButtonScene/UpButton/Resources").gameObject.activeSelf);
		building.UpBuildLevel();
		Until(() => Child(building, "ButtonScene/UpButton/LevelBuild").GetComponent<TypogenicText>().Text == "2" && gui.treeAddLabel.text == "+6", 300);

		// A garret room, then a warehouse in it: the cap rises to 300, so 200 wood is no longer red.
		PlaceOfGarret garret = WorkingMessage.server.garretsPlayer[0, 4];
		ClickAt(Child(garret, "ActiveGarret").position);
		ClickAt(Child(garret, "ButtonRoom").position);
		Until(() => Child(garret, "ActiveGarret").gameObject.activeSelf && garret.transform.position.y == 5f, 300);
		ClickAt(Child(garret, "ActiveGarret").position);
		Transform warehouseButton = Child(garret, "StateBuild/ButtonWarehouse");
		ClickAt(warehouseButton.position);
		ClickAt(warehouseButton.position);
		Until(() => !garret.gameObject.activeSelf && Sent("get_max_resources_count") == 1, 300);
		Give(200, 200, 200);
		Frames(5);
		Assert.Equal(Color.white, gui.treeLabel.color);

		// Demolishing the sawmill: two taps, then the confirm window; the room stays, the income goes.
		DestroyBuildComponent demolish = sawmill.GetComponent<DestroyBuildComponent>();
		demolish.DestroyConstruction();
		demolish.DestroyConstruction();
		Assert.True(gui.windowApplyDestroyBuild.openState);
		Press(Child(gui.windowApplyDestroyBuild, "ButtonYes").gameObject);
		Until(() => sawmill == null && plot.gameObject.activeSelf && gui.treeAddLabel.text == "+2", 300);
		Assert.True(GameObject.Find("Building00").activeSelf);

		// One forge only: the second plot's forge button only shows the notification.
		PlaceOfConstructionDOWN plot1 = WorkingMessage.server.placesPlayer[0, 1], plot2 = WorkingMessage.server.placesPlayer[0, 2];
		Give(200, 200, 200);
		plot1.PayRoom();
		plot2.PayRoom();
		Until(() => plot1.PlaceLevelUp.activeSelf && plot2.PlaceLevelUp.activeSelf, 300);
		plot1.ActivateConstruction();
		plot1.PayForge();
		plot1.PayForge();
		Until(() => Forge.isBuild, 300);
		int builds = Sent("build");
		plot2.ActivateConstruction();
		plot2.PayForge();
		plot2.PayForge();
		Until(() => Notice("noBuildForge"));
		Assert.Equal(builds, Sent("build"));
	}
	#endregion

	#region J19 research, market, gate
	[Fact]
	public void J19ForgeAndWorkshopResearchTheMarketTradesAndTheGateKeepsHeroesHome()
	{
		EnterBattle();
		GUIPlayer gui = GUIPlayer.component;
		PlaceOfConstructionDOWN forgePlot = WorkingMessage.server.placesPlayer[0, 1], shopPlot = WorkingMessage.server.placesPlayer[0, 2];
		Give(200, 200, 200);
		forgePlot.PayRoom();
		shopPlot.PayRoom();
		Until(() => forgePlot.PlaceLevelUp.activeSelf && shopPlot.PlaceLevelUp.activeSelf, 300);
		forgePlot.ActivateConstruction();
		forgePlot.PayForge();
		forgePlot.PayForge();
		shopPlot.ActivateConstruction();
		shopPlot.PayShopBuilders();
		shopPlot.PayShopBuilders();
		Until(() => Forge.isBuild && ShopBuilders.isBuild, 300);
		Give(200, 200, 200);

		// Forge: the window from the building, line 2 picked by its icon, paid; the icon fills and empties at level 1.
		Forge forge = UnityEngine.Object.FindObjectOfType<Forge>();
		forge.ActivateUI();
		Assert.True(Child(forge, "Cont").gameObject.activeSelf);
		forge.OpenWindow();
		ForgeWindow forgeWindow = ForgeWindow.forgeWindow;
		Assert.True(forgeWindow.GetComponent<NGUIAnimWindow>().openState);
		Transform icon = forgeWindow.containerButton.GetChild(1);
		Press(icon.gameObject);
		Assert.Equal("50", forgeWindow.upgradeCostLabel.text);
		Press(Child(forgeWindow, "ButtonPay").gameObject);
		UISprite black = icon.Find("Black").GetComponent<UISprite>();
		Until(() => black.fillAmount > 0.5f && !forgeWindow.manaContainer.activeSelf, 300);
		Until(() => icon.Find("level").GetComponentInChildren<UILabel>().text == "1" && black.fillAmount == 0f && gui.Mana < 160, 300);
		Assert.Equal("60", forgeWindow.upgradeCostLabel.text);
		Assert.True(forgeWindow.manaContainer.activeSelf);

		// Workshop lines 2 (gate), 3 (fourth plot) and 4 (market) at once.
		ShopBuilders shop = UnityEngine.Object.FindObjectOfType<ShopBuilders>();
		shop.OpenWindow();
		ShopBuildersWindow shopWindow = ShopBuildersWindow.shopBuildersWindow;
		Base oldBase = GateUpdate.mainUpdate.basePlayer;
		for (int line = 2; line <= 4; line++)
		{
			Press(shopWindow.containerButton.GetChild(line - 1).gameObject);
			Press(Child(shopWindow, "ButtonPay").gameObject);
		}
		Until(() => WorkingMessage.server.placesPlayer[0, 3].gameObject.activeSelf && ShopBuildersWindow.isBuildMarket && GateUpdate.mainUpdate.basePlayer != oldBase, 300);
		Assert.True(oldBase == null);
		Assert.Equal("BasePlayer1", GateUpdate.mainUpdate.basePlayer.name);
		Assert.Same(GateUpdate.mainUpdate.basePlayer.transform.Find("CrossbowPos"), GateUpdate.mainUpdate.PlayerCrossbow.parent);
		enemy.Wait("construct_improvement_done", m => (int)m["type"] == 2 && !(bool)m["isPlayer"]);

		// Market: wood for mana at 1.8 wood each, half the stock.
		Give(200, 200, 50);
		GameObject marketButton = GameObject.Find("UI Root/HUD/ButtonMarket");
		Press(marketButton);
		MarketComponent market = MarketComponent.component;
		Assert.True(market.gameObject.activeSelf);
		Press(Child(market, "Give/Tree").gameObject);
		Press(Child(market, "Get/Mana").gameObject);
		Child(market, "Slider").GetComponent<UISlider>().value = 0.5f;
		int give = int.Parse(Child(market, "Give/Tree/Count").GetComponent<UILabel>().text);
		int get = int.Parse(Child(market, "Get/Mana/Count").GetComponent<UILabel>().text);
		Assert.Equal((int)(give / 1.8f), get);
		int mana = gui.Mana, tree = gui.Tree;
		Press(Child(market, "ButtonExchange").gameObject);
		Until(() => gui.Mana >= mana + get && gui.Tree <= tree - get, 300);

		// The gate: closed, a new hero waits at the base; opened, it walks out.
		Press(GameObject.Find("UI Root/HUD/GatePass"));
		Until(() => !GateUpdate.mainUpdate.basePlayer.Pass, 300);
		Assert.Equal("close", GameObject.Find("UI Root/HUD/GatePass").GetComponent<UIButton>().normalSprite);
		Press(Card("0"));
		Until(() => Heroes("Player1").Any());
		GameObject hero = Heroes("Player1").Single();
		EngineLoop.RunFor(1.5f, true);
		Assert.InRange(hero.transform.position.x, -35f, -29.5f);
		Assert.Equal("Stand", hero.GetComponent<Animation>().playingClipName);
		Press(GameObject.Find("UI Root/HUD/GatePass"));
		Until(() => hero.transform.position.x > -25f, 300);
		Assert.True(GateUpdate.mainUpdate.basePlayer.Pass);
	}
	#endregion

	#region J20 camera, minimap, chat, give up
	[Fact]
	public void J20CameraFollowsDragAndPressMinimapMovesItChatGoesBothWaysAndGivingUpEndsTheMatch()
	{
		EnterBattle();
		GUIPlayer gui = GUIPlayer.component;
		Transform camera = Camera.main.transform;
		float x = camera.position.x;

		// Dragging (the default): the field follows the pointer, 10 % of the screen is 3 units at speed 0.5.
		Input.mousePosition = new Vector3(640f, 360f, 0f);
		Frames(1);
		Input.SetMouseButton(0, true);
		Frames(1);
		Input.mousePosition = new Vector3(768f, 360f, 0f);
		Frames(2);
		Input.SetMouseButton(0, false);
		Frames(2);
		Assert.Equal(x - 3f, camera.position.x, 2);
		Assert.Equal((x - 3f + 35f) / 70f, gui.miniMap.value, 3);

		// Minimap: dragging its bar moves the camera.
		UICamera.hoveredObject = gui.miniMap.gameObject;
		Input.SetMouseButton(0, true);
		Frames(1);
		gui.miniMap.value = 0.25f;
		Input.SetMouseButton(0, false);
		UICamera.hoveredObject = null;
		Frames(2);
		Assert.Equal(-17.5f, camera.position.x, 2);

		// The settings offer the modes, but the press mode's button is switched off in this build.
		Press(GameObject.Find("UI Root/HUD/ButtonOptions"));
		Press(GameObject.Find("UI Root/Windows/WindowSettings/Standart/ButtonGeneral"));
		Press(GameObject.Find("UI Root/Windows/WindowSettings/General/PressCurtain"));
		Assert.Equal("DraggingCamera", SettingsModule.ComponentWindow.TypeCamera);
		Press(GameObject.Find("UI Root/Windows/WindowSettings/ButtonBack"));
		Press(GameObject.Find("UI Root/Windows/WindowSettings/ButtonClose"));

		// Chat: a line sent reaches both; the opponent's line while the chat is closed flashes the button.
		BattleChatComponent chat = UnityEngine.Object.FindObjectOfType<BattleChatComponent>();
		Press(GameObject.Find("UI Root/HUD/BattleChat/ButtonChat"));
		Assert.True(chat.chatObject.activeSelf);
		chat.inputMessage.value = "hello there";
		Press(GameObject.Find("UI Root/HUD/BattleChat/ChatWindow/ButtonSend"));
		Assert.Equal(string.Empty, chat.inputMessage.value);
		enemy.Wait("match_chat", m => (string)m["message"] == "hello there" && (string)m["from"] == login);
		Until(() => chat.generalLabel.text == "[b]" + login + ":[/b] hello there", 300);
		Press(GameObject.Find("UI Root/HUD/BattleChat/ButtonChat"));
		enemy.Send("match_chat", new JsonObject { ["message"] = "gg" });
		Until(() => chat.generalLabel.text.EndsWith("\n[b]" + enemy.Login + ":[/b] gg"), 300);
		Assert.True(chat.tweenColorButton.enabled);
		Press(GameObject.Find("UI Root/HUD/BattleChat/ButtonChat"));
		Assert.False(chat.tweenColorButton.enabled);

		// Giving up from the settings: the defeat window here, the opponent wins.
		Press(GameObject.Find("UI Root/HUD/ButtonOptions"));
		Press(GameObject.Find("UI Root/Windows/WindowSettings/Standart/ButtonExit"));
		Until(() => FinishGame.component.WindowEnd.activeSelf, 300);
		Assert.True((bool)enemy.Wait("end_game")["win"]);
		Assert.Equal(1, Sent("giveUp"));
	}
	#endregion

	#region Rules the jobs rest on
	[Fact]
	public void HoverCameraKeysTypingRefusalsAndTargetChecksFollowThePlayersInput()
	{
		// A profile whose stored camera mode is hover (the settings can no longer pick it).
		DataSystem.SetVariable("TypeMoveCamera", "HoverCamera");
		EnterBattle();
		GUIPlayer gui = GUIPlayer.component;
		Transform camera = Camera.main.transform;
		Assert.Equal(0f, camera.position.x);
		Input.mousePosition = new Vector3(10f, 360f, 0f);
		Frames(10);
		Assert.Equal(-10f, camera.position.x, 1);
		Frames(60);
		Assert.Equal(-35f, camera.position.x);
		Assert.Equal(0f, gui.miniMap.value);
		Input.mousePosition = new Vector3(640f, 360f, 0f);
		Frames(5);
		Assert.Equal(-35f, camera.position.x);

		// Key 1 calls the first card; without wood the server refuses and nothing appears.
		Give(0, 0, 0);
		Key(KeyCode.Alpha1);
		Until(() => Log.Contains("{\"_op\":\"matchAddHero\",\"_status\":400}"), 300);
		Frames(30);
		Assert.Empty(WorkingMessage.server.HeroesScene);
		Give(200, 200, 200);
		Key(KeyCode.Alpha1);
		Until(() => Heroes("Player1").Count() == 1, 300);

		// While the chat input has the focus, keys and the camera are the chat's.
		BattleChatComponent chat = UnityEngine.Object.FindObjectOfType<BattleChatComponent>();
		chat.inputMessage.isSelected = true;
		Frames(10);
		int calls = Sent("matchAddHero");
		Key(KeyCode.Alpha1);
		Input.mousePosition = new Vector3(1275f, 360f, 0f);
		Frames(10);
		Assert.Equal(calls, Sent("matchAddHero"));
		Assert.Equal(-35f, camera.position.x);
		chat.inputMessage.isSelected = false;
		Frames(10);
		Assert.True(camera.position.x > -35f);
		Input.mousePosition = new Vector3(640f, 360f, 0f);

		// A box wants an enemy and a shield a friend: the wrong hero ends the choice unsent.
		enemy.Send("matchAddHero", new JsonObject { ["heroInBag"] = Witch });
		Until(() => Heroes("Enemy").Any(), 300);
		Frames(1);
		int spells = Sent("spell");
		Cast("9", Heroes("Player1").Single());
		Cast("14", Heroes("Enemy").Single());
		Assert.False(GameObject.Find("SelectTarget").GetComponent<UILabel>().enabled);
		Assert.False(GameObject.Find("SelectFriendly").GetComponent<UILabel>().enabled);
		Frames(30);
		Assert.Equal(spells, Sent("spell"));
	}

	[Fact]
	public void TheOpponentsPriceRiseSabotageGateHeroAndItsDeathShowOnThisSide()
	{
		Server.State.ResearchMs = 40000;
		EnterBattle();
		GUIPlayer gui = GUIPlayer.component;
		Give(200, 200, 200);
		GiveEnemy(200, 200, 200);

		// Price rise: the card costs show half as much again, the server takes that, then both go back.
		enemy.Send("spell", new JsonObject { ["cardInBag"] = PriceRise });
		Transform card = Card("0").transform;
		Until(() => card.Find("Tree").GetComponent<UILabel>().text == "30" && card.Find("Cloth").GetComponent<UILabel>().text == "15", 300);
		Assert.True(GameObject.Find("UI Root/HUD/ObjectCrisis/Timer").activeSelf);
		Press(Card("0"));
		Until(() => gui.Tree < 200, 300);
		Assert.InRange(gui.Tree, 170, 179);
		Until(() => card.Find("Tree").GetComponent<UILabel>().text == "20" && card.Find("Cloth").GetComponent<UILabel>().text == "10", 300);

		// Sabotage on the own forge while it researches: a warning, and the research icon stops.
		PlaceOfConstructionDOWN plot = WorkingMessage.server.placesPlayer[0, 1];
		Give(200, 200, 200);
		plot.PayRoom();
		Until(() => plot.PlaceLevelUp.activeSelf, 300);
		plot.ActivateConstruction();
		plot.PayForge();
		plot.PayForge();
		Until(() => Forge.isBuild, 300);
		UnityEngine.Object.FindObjectOfType<Forge>().OpenWindow();
		Press(Child(ForgeWindow.forgeWindow, "ButtonPay").gameObject);
		UISprite black = ForgeWindow.forgeWindow.containerButton.GetChild(0).Find("Black").GetComponent<UISprite>();
		Until(() => black.fillAmount > 0f && black.fillAmount < 1f, 300);
		enemy.Send("spell", new JsonObject { ["cardInBag"] = SabotageCard, ["x"] = 1, ["y"] = 0 });
		Until(() => UnityEngine.Object.FindObjectOfType<Sabotage>() != null, 300);
		Until(() => Notice("enemySabotage"));
		float fill = black.fillAmount;
		Frames(30);
		Assert.Equal(fill, black.fillAmount);

		// The opponent's gate upgrade rebuilds its base here.
		Base oldGate = GateUpdate.mainUpdate.baseEnemy;
		enemy.Send("build", new JsonObject { ["build"] = new JsonObject { ["x"] = 2, ["y"] = 0, ["type"] = 4 } });
		enemy.Send("build", new JsonObject { ["build"] = new JsonObject { ["x"] = 2, ["y"] = 0, ["type"] = 5 } });
		enemy.Send("construct_improvement", new JsonObject { ["type"] = 2 });
		Until(() => oldGate == null && GateUpdate.mainUpdate.baseEnemy.CompareTag("Enemy"), 300);
		Assert.Equal("BaseEnemy", GateUpdate.mainUpdate.baseEnemy.name);

		// Its hero near this base: the crossbow shoots it; two lightnings kill it, it dies and leaves.
		enemy.Send("matchAddHero", new JsonObject { ["heroInBag"] = Witch });
		Until(() => Heroes("Enemy").Any(), 300);
		GameObject foe = Heroes("Enemy").Single();
		Until(() => UnityEngine.Object.FindObjectOfType<BoltScript>() != null, 300);
		Until(() => Popup("-20"), 300);
		Give(200, 200, 200);
		Cast("17", foe);
		Until(() => Popup("-60"), 300);
		Cast("17", foe);
		Until(() => foe.GetComponent<Animation>().playingClipName == "Death", 300);
		Until(() => foe == null && !WorkingMessage.server.HeroesScene.Values.Any(h => h.CompareTag("Enemy")), 300);
	}
	#endregion

	#region Helpers
	/// <summary>The opponent: a second client on the game protocol, run by the test.</summary>
	sealed class Opponent : IDisposable
	{
		readonly TcpClient tcp = new TcpClient();
		readonly List<JsonObject> got = new List<JsonObject>();
		public JsonObject LastFrame;
		public int Room;
		public readonly string Login;

		public Opponent(Account a)
		{
			Login = a.Login;
			tcp.Connect(IPAddress.Loopback, Server.TcpPort);
			new Thread(Read) { IsBackground = true }.Start();
			Send("login", new JsonObject { ["login"] = a.Login, ["password_or_token"] = a.Password, ["type"] = "login_password" });
		}

		void Read()
		{
			List<byte> buffer = new List<byte>();
			byte[] chunk = new byte[65536];
			try
			{
				int n;
				while ((n = tcp.GetStream().Read(chunk, 0, chunk.Length)) > 0)
					for (int i = 0; i < n; i++)
					{
						if (chunk[i] != 0) { buffer.Add(chunk[i]); continue; }
						JsonObject m = JsonNode.Parse(Encoding.UTF8.GetString(buffer.ToArray())).AsObject();
						buffer.Clear();
						lock (got)
							if ((string)m["_op"] == "frame") LastFrame = m;
							else got.Add(m);
					}
			}
			catch (Exception) { }
		}

		public void Send(string op, JsonObject fields = null)
		{
			JsonObject m = fields ?? new JsonObject();
			m["_op"] = op;
			if (Room != 0 && !m.ContainsKey("room")) m["room"] = Room;
			byte[] bytes = Encoding.UTF8.GetBytes(m.ToJsonString() + "\0");
			tcp.GetStream().Write(bytes, 0, bytes.Length);
		}

		public JsonObject Find(string op, Func<JsonObject, bool> match = null)
		{
			lock (got) return got.LastOrDefault(m => (string)m["_op"] == op && (match == null || match(m)));
		}

		/// <summary>Runs the game's frames until the opponent got the message.</summary>
		public JsonObject Wait(string op, Func<JsonObject, bool> match = null)
		{
			JsonObject m = null;
			Until(() => (m = Find(op, match)) != null, 300);
			return m;
		}

		public int Frame(string side, string field)
		{
			lock (got) return (int)LastFrame[side][field].GetValue<double>();
		}

		public void Dispose() { tcp.Close(); }
	}

	/// <summary>
	/// A fresh account with the witch and every spell in its deck logs in through the menu, searches
	/// a multiplayer battle, meets the opponent (a witch, the price rise, the sabotage), takes its
	/// deck in the pre-battle window and waits until the battle started.
	/// </summary>
	void EnterBattle()
	{
		int n = ++battles;
		login = "bt" + n + "_" + Environment.ProcessId % 1000;
		Account me = Server.State.AddAccount(login, "pw" + n);
		Account foe = Server.State.AddAccount(login + "e", "pw" + n);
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
		Menu menu = StartMenu();
		Until(() => Log.Contains("\n{\"_op\":\"connect\",\"_status\":200}"));
		menu.loginField.value = login;
		menu.passwordField.value = me.Password;
		menu.ConnectToServer();
		Until(() => menu.MainMenu.activeSelf && PreBattleWindow.component != null);

		enemy = new Opponent(foe);
		enemy.Wait("login");
		enemy.Send("playRequest", new JsonObject { ["training"] = false });
		enemy.Wait("playRequest");
		menu.MultyBattle();
		enemy.Room = room = (int)enemy.Wait("initCombat")["room"];
		Until(() => SavedVariables.variables.Room == room);
		// The opponent picks its witch, the price rise and the sabotage.
		enemy.Send("selected_heroes", new JsonObject { ["heroes"] = new JsonArray(1, PriceRise, SabotageCard) });
		UIButton.current = ((Dictionary<UIButton, int>)SceneKit.Get(PreBattleWindow.component, "buttonsDeck")).First(kv => kv.Value == 0).Key;
		PreBattleWindow.component.ActiveDeck();
		Frames(2);
		PreBattleWindow.component.StartBattle();
		enemy.Wait("opponent_info");
		enemy.Send("ready");
		Until(() => SceneManager.GetActiveScene().name == "WarScene" && GUIPlayer.component != null && !GUIPlayer.component.StartCollider.activeSelf, 300);
		Until(() => enemy.LastFrame != null && GUIPlayer.component.treeAddLabel.text != "+0", 300);
	}

	void Give(int wood, int cloth, int science)
	{
		Server.State.SetResources(login, wood, cloth, science);
		// The next frame shows them (plus what was earned since, when below the cap).
		GUIPlayer gui = GUIPlayer.component;
		Until(() => gui.Tree - wood < 15 && gui.Tree >= wood && gui.Cloth - cloth < 15 && gui.Cloth >= cloth && gui.Mana - science < 15 && gui.Mana >= science, 300);
	}

	void GiveEnemy(int wood, int cloth, int science)
	{
		Server.State.SetResources(enemy.Login, wood, cloth, science);
	}

	/// <summary>How many requests of the op the player's client sent.</summary>
	int Sent(string op)
	{
		lock (Server.State.Sync) return Server.State.Received.Count(r => r.StartsWith(login + ": ") && r.Contains("\"_op\":\"" + op + "\""));
	}

	static GameObject Card(string id) { return GUIPlayer.component.cartCont.Find(id + "Cart").gameObject; }

	static void Key(KeyCode key)
	{
		Input.SetKey(key, true);
		Frames(1);
		Input.SetKey(key, false);
		Frames(1);
	}

	static Transform Child(Component parent, string path) { return parent.transform.Find(path); }

	static void Press(GameObject button) { button.SendMessage("OnClick"); }

	/// <summary>Scrolls the camera over a field point, rests the mouse on it and clicks.</summary>
	static void ClickAt(Vector3 world)
	{
		Transform camera = Camera.main.transform;
		camera.position = new Vector3(world.x, camera.position.y, camera.position.z);
		Input.mousePosition = Camera.main.WorldToScreenPoint(world);
		Frames(2);
		Input.SetMouseButton(0, true);
		Frames(1);
		Input.SetMouseButton(0, false);
		Frames(1);
	}

	/// <summary>Presses a spell card, then clicks its target (none: the card sends at once).</summary>
	static void Cast(string card, GameObject target)
	{
		Press(Card(card));
		if (target != null) ClickAt(target.transform.position);
	}

	static IEnumerable<GameObject> Heroes(string tag)
	{
		return WorkingMessage.server.HeroesScene.Values.Where(h => h.CompareTag(tag));
	}

	/// <summary>A rising notification with the text of the key is shown.</summary>
	static bool Notice(string key)
	{
		return UnityEngine.Object.FindObjectsOfType<ResourcesText>().Any(t => t.localizeComponent.GetComponent<TypogenicText>().Text == Localization.Get(key));
	}

	static bool Popup(string text)
	{
		return UnityEngine.Object.FindObjectsOfType<Damage>().Any(d => d.currentText.Text == text);
	}
	#endregion
}
