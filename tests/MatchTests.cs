/*
 * Plays whole matches through the Menu and WarScene scenes. The game client is driven by clicks,
 * mouse input and frame stepping, while a second account talks to the same in-process server
 * through a Rival that sends requests and waits for named messages. Helpers chain the usual route:
 * login with the tutorial flag, search and pairing, deck pick, hero selection, the ready
 * handshake, and the return from the reward screen. Tests assert at each stage on the UI, the
 * saved match variables and the server's records. WithSetting shortens server timers or flips
 * switches and always restores them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Match-making, hero selection, the battle's connection and the end of a game (J13-J16, J21),
/// driven through the start's Menu and WarScene scenes against the server stand-in. The second player
/// is a bare TCP client (Rival) speaking the zero-terminated JSON protocol.
/// </summary>
public class MatchTests : GameTest
{
	#region Helpers

	/// <summary>Types the login into the duel window and presses "invite".</summary>
	static void Invite(string login)
	{
		Find("WindowFriendlyBattle/General/InputName").GetComponent<UIInput>().value = login;
		Click("WindowFriendlyBattle/General/ButtonInvite");
	}

	static string Scene { get { return SceneManager.GetActiveScene().name; } }


	/// <summary>Starts the menu and logs in through its form, as a user would once the first keep-alive is back.</summary>
	static new Menu LoggedIn(Account a, bool tutorialDone = true)
	{
		// Storing IsTraining as "True" skips the first-training offer; tests that pass false see
		// it.
		if (tutorialDone) DataSystem.SetVariable("IsTraining", "True");
		return GameTest.LoggedIn(a);
	}

	/// <summary>The game client searches and a rival who searches too is paired with it.</summary>
	static Rival Paired(Menu menu, string name)
	{
		// The client must be searching, with its window up, before the rival searches, so the
		// server pairs the two.
		Click("MainMenu/ButtonMultiplayer");
		Until(() => menu.findGameWindow.gameObject.activeSelf);
		Rival rival = new Rival(NewAccount(name));
		rival.Search();
		return rival;
	}

	/// <summary>The first deck button puts the deck's cards into the slots.</summary>
	static void PickDeck()
	{
		Click("WindowPreBattle/Decks/Deck0");
		// Slot 2 filled means all three of the deck's cards are in the slots.
		Until(() => PreBattleWindow.component.SlotMassive[2].Child != null);
	}

	/// <summary>Both sides pick their heroes; the battle scene loads and, with the rival ready, starts.</summary>
	static void ToBattle(Rival rival)
	{
		PickDeck();
		// The rival selects only after the client applies.
		Click("WindowPreBattle/ButtonApply");
		rival.SelectHeroes();
		Until(() => Scene == "WarScene" && GUIPlayer.component != null);
		// The battle scene loads with the three cards chosen.
		Assert.Equal(3, SavedVariables.variables.PlayerCart.Count);
		// The battle starts only once the rival also sends "ready", which sets the scene's
		// IsBattle flag.
		rival.Send("ready");
		Until(() => (bool)SceneKit.Get(GUIPlayer.component, "IsBattle"));
	}

	/// <summary>The reward screen's "menu" button, then the menu as it comes back after a battle.</summary>
	static Menu BackToMenu()
	{
		Click("Windows/WindowEnd/ButtonMenu");
		// The menu component is rebuilt on return, so the fresh instance is returned.
		Until(() => Scene == "Menu" && Menu.component != null && Menu.component.MainMenu.activeSelf);
		return Menu.component;
	}

	static void WithSetting(Action<ServerState> set, Action<ServerState> restore, Action test)
	{
		set(Server.State);
		// The restore runs even if the test throws, so a shortened timer cannot carry over into
		// later tests.
		try { test(); }
		finally { restore(Server.State); }
	}

	#endregion

	#region J13 J14 J15 J16: finding a battle, training, duel, hero selection
	[Fact]
	public void SearchCanBeMinimisedAndCancelledThenPairsWithASecondClient()
	{
		Account a = NewAccount("j13");
		Menu menu = LoggedIn(a);
		Click("MainMenu/ButtonMultiplayer");
		// The search sends exactly one playRequest, and it is not a training one.
		Until(() => menu.findGameWindow.gameObject.activeSelf && Sent(a.Login, "playRequest").Count == 1);
		Assert.False((bool)Sent(a.Login, "playRequest")[0]["training"]);
		EngineLoop.RunFor(3f, false);
		// After three seconds, the search timer has counted to at least 2.
		Assert.True(int.Parse(menu.labelTimer.text) >= 2, menu.labelTimer.text);

		// The turn button minimises the search to the findingBattle strip; clicking the strip
		// reopens it, and cancel ends the search.
		Click("WindowFindGame/ButtonTurn");
		Assert.True(menu.findingBattle.activeSelf && !menu.findGameWindow.gameObject.activeSelf);
		Click("FindingBattle");
		Click("WindowFindGame/ButtonCancel");
		Until(() => !menu.findGameWindow.gameObject.activeSelf);
		Assert.False(Menu.IsStartSearch);

		// With the search cancelled, a second player's search finds nobody.
		using Rival rival = new Rival(NewAccount("j13r"));
		rival.Send("playRequest", "type", "phone", "training", false, "level", 0);
		rival.Wait("playRequest");
		// With the client no longer searching, one second passes and the rival gets no initCombat.
		EngineLoop.RunFor(1f, true);
		Assert.False(rival.Has("initCombat"));

		// A shutdown notice open over the menu closes when the match is found.
		Server.State.PushServerShutdown(600000);
		Until(() => menu.windowServerShutdown.gameObject.activeSelf);
		// The rival's search is still open, so the client's new search pairs at once.
		Click("MainMenu/ButtonMultiplayer");
		JsonObject init = rival.Wait("initCombat");
		Until(() => PreBattleWindow.component.nameOpponent.text == rival.Account.Login);
		Assert.True(menu.PreBattleWindowObj.activeSelf);
		Assert.Equal(a.Login, (string)init["enemyNick"]);
		// The client keeps the room id the server assigned to it.
		Assert.Equal(Server.State.RoomOf(a.Login), SavedVariables.variables.Room);
		Assert.False(SavedVariables.variables.IsTrain);
		Assert.Equal("standart", PreBattleWindow.component.typeBattle.key);
		Assert.False(menu.MainMenu.activeSelf || menu.findGameWindow.gameObject.activeSelf || menu.findingBattle.activeSelf || menu.windowServerShutdown.gameObject.activeSelf);
		Assert.True(PreBattleWindow.component.timeLabel.enabled);
		EngineLoop.RunFor(3f, false);
		// The hero-selection timer starts near 120 seconds; three seconds later it reads between
		// 110 and 118.
		Assert.InRange(int.Parse(PreBattleWindow.component.timeLabel.text), 110, 118);
	}

	[Fact]
	public void FirstTrainingGuidesTheMenuAndBattleStepsAndReturnsToTheMenu()
	{
		Account a = NewAccount("j14");
		Menu menu = LoggedIn(a, tutorialDone: false);
		TrainingComponent training = TrainingComponent.component;
		Until(() => training.windowApplyTraining.gameObject.activeSelf);
		// Accepting the tutorial starts a "learn" search at level 1 against the bot, with the
		// arrow pointing into the pre-battle window.
		Click("Training/WindowApplyTraining/ButtonYes");
		Until(() => training.spriteArrowPrebattle.enabled);
		Assert.False(training.windowApplyTraining.gameObject.activeSelf);
		Assert.True(training.blackBackground.enabled);
		Assert.Equal("learn", PreBattleWindow.component.typeBattle.key);
		Until(() => PreBattleWindow.component.nameOpponent.text == "Bot");
		Assert.Equal(1, (int)Sent(a.Login, "playRequest")[0]["level"]);

		PickDeck();
		// Once the deck is picked, the tutorial moves its arrow and text to the apply button.
		Until(() => training.arrowApply.enabled && training.labelTrainingApply.enabled);
		Assert.False(training.spriteArrowPrebattle.enabled);
		Click("WindowPreBattle/ButtonApply");
		Until(() => Scene == "WarScene" && GUIPlayer.component != null);
		Assert.False(training.arrowApply.enabled);

		// The battle part: the overlay is up, and after the start the "+" plot is pointed at.
		TrainingContinueComponent tutorial = UnityEngine.Object.FindObjectOfType<TrainingContinueComponent>();
		Assert.True(tutorial.blackPlane.activeSelf);
		Until(() => tutorial.arrowPlusTraining.enabled);
		Assert.False(GUIPlayer.component.loadWindow.gameObject.activeSelf);
		// The battle steps are run by invoking each button's click event directly; every step
		// moves the arrow to the next target.
		tutorial.plusButton.GetComponent<ButtonScene>().eventClick.Invoke();
		Assert.True(tutorial.arrowIconTraining.enabled && !tutorial.arrowPlusTraining.enabled);
		tutorial.sawmillButton.GetComponent<ButtonScene>().eventClick.Invoke();
		Assert.True(tutorial.arrowInfoTraining.enabled);
		// Info, a press, the card, a drag of the field, the minimap; with no click after it the training ends by itself.
		tutorial.sawmillInfoButton.GetComponent<ButtonScene>().eventClick.Invoke();
		// One press and release counts as the step after the info button.
		Input.SetMouseButton(0, true);
		Frames(1);
		Input.SetMouseButton(0, false);
		Frames(1);
		Click(tutorial.cardButton);
		// The mouse moves 128 pixels to the right over two held frames, which drags the field.
		Input.mousePosition = new Vector3(640f, 360f, 0f);
		Input.SetMouseButton(0, true);
		Frames(1);
		Input.mousePosition = new Vector3(768f, 360f, 0f);
		Frames(2);
		Input.SetMouseButton(0, false);
		Until(() => tutorial.miniMapButton.activeSelf);
		Click("HUD/MiniMap/MiniMapButton");
		// With no click after the minimap, 6.5 seconds let the training end by itself and log its
		// completion.
		EngineLoop.RunFor(6.5f, false);
		Assert.False(tutorial.enabled || tutorial.blackPlane.activeSelf);
		Assert.Contains("First Training Complete", Log);

		// Losing the training ends the tutorial and asks for a replay next time.
		Until(() => GUIPlayer.component.treeLabel.text != "0");
		// Damage far beyond any base's health ends the match as a loss for the client.
		Server.State.DamageBase(a.Login, 1000000);
		Until(() => FinishGame.component.WindowEnd.activeSelf);
		Assert.Equal("Lose", FinishGame.component.stateSprite.spriteName);
		Assert.False(tutorial.blackPlane.activeSelf);
		Assert.Equal("True", DataSystem.GetVariable("IsReplyTraining", ""));
		// A lost training gives no rating, and the menu afterwards shows the server's silver.
		Assert.Equal("0", FinishGame.component.addRating.text);
		menu = BackToMenu();
		Assert.Equal(Server.State.FindAccount(a.Login).Silver.ToString(), menu.silverLabel.text);
	}

	[Fact]
	public void InviteByLoginIsRefusedOrAcceptedIntoADuel()
	{
		Account a = NewAccount("j15");
		Menu menu = LoggedIn(a);
		using Rival rival = new Rival(NewAccount("j15r"));
		FriendlyBattleComponent friendly = FriendlyBattleComponent.component;

		// The game client invites the rival, who refuses.
		Click("MainMenu/ButtonFriendlyBattle");
		Invite(rival.Account.Login);
		Until(() => friendly.objectAwait.activeSelf);
		Assert.Equal(a.Login, (string)rival.Wait("battle_with_login_request")["login"]);
		rival.Send("battle_with_login_response", "agree", false);
		// The refusal returns the window to its general page with the refused message.
		Until(() => friendly.objectGeneral.activeSelf && friendly.labelMessage.key == "opponentRefused");

		// The rival invites the game client, who refuses and then accepts in the invite window.
		foreach (bool agree in new[] { false, true })
		{
			rival.Send("battle_with_login", "login", a.Login);
			Until(() => Shown("WindowAcceptInvite"));
			Assert.Contains(rival.Account.Login, WindowAcceptInvite.component.labelNameOpponent.text);
			Click(agree ? "WindowAcceptInvite/ButtonAccept" : "WindowAcceptInvite/ButtonRefuse");
			Assert.Equal(agree, (bool)rival.Wait("battle_with_login_response")["agree"]);
			Assert.False(Shown("WindowAcceptInvite"));
		}
		rival.Wait("initCombat");
		Until(() => PreBattleWindow.component.nameOpponent.text == rival.Account.Login);
		// After acceptance, both players share one server room.
		Assert.Equal(Server.State.RoomOf(a.Login), Server.State.RoomOf(rival.Account.Login));
		Assert.Equal("duel", PreBattleWindow.component.typeBattle.key);

		// Leaving that pre-battle cancels it for the rival; then the rival accepts the game client's invite.
		Click("WindowPreBattle/ButtonCancel");
		// Cancelling the pre-battle sends cancel_battle to the rival.
		rival.Wait("cancel_battle");
		Assert.True(menu.MainMenu.activeSelf && !menu.PreBattleWindowObj.activeSelf);
		Click("MainMenu/ButtonFriendlyBattle");
		Invite(rival.Account.Login);
		rival.Wait("battle_with_login_request");
		rival.Send("battle_with_login_response", "agree", true);
		rival.Wait("initCombat");
		Until(() => menu.PreBattleWindowObj.activeSelf && PreBattleWindow.component.nameOpponent.text == rival.Account.Login);
		Assert.True(SavedVariables.variables.IsDuel);
		Assert.Equal("duel", PreBattleWindow.component.typeBattle.key);
		Assert.False(Shown("WindowFriendlyBattle"));
	}

	[Fact]
	public void HeroesPickedIntoSlotsGoWhenTheSelectionTimeRunsOut()
	{
		Account a = NewAccount("j16");
		Menu menu = LoggedIn(a);
		// Hero selection is cut to 1.5 seconds and restored to 120 seconds afterwards.
		WithSetting(s => s.SelectTimeMs = 1500, s => s.SelectTimeMs = 120000, () =>
		{
			using Rival rival = Paired(menu, "j16r");
			// Empty slots: the apply button sends nothing.
			Click("WindowPreBattle/ButtonApply");
			PickDeck();
			Assert.Empty(Sent(a.Login, "selected_heroes"));
			// A hero dragged out of its slot and dropped over nothing goes back to the cards.
			Transform card = PreBattleWindow.component.SlotMassive[2].Child;
			// A hero dropped over nothing returns to the card container and leaves slot 2 empty.
			Drag(card, null);
			Assert.Equal((null, PreBattleWindow.component.TransformCart), (PreBattleWindow.component.SlotMassive[2].Child, card.parent));

			rival.SelectHeroes();
			Until(() => PreBattleWindow.component.spriteReadyEnemy.spriteName == "icon_ready");
			// When the time runs out, the client sends the heroes still in the slots on its own;
			// the longer limit covers the timer.
			Until(() => Sent(a.Login, "selected_heroes").Count == 1, 200f);
			// Only the deck's first two cards remain in the slots, so those are sent and saved.
			int[] deck = a.Decks[0].Cards.Take(2).ToArray();
			Assert.Equal(deck, Sent(a.Login, "selected_heroes")[0]["heroes"].AsArray().Select(n => (int)n));
			Until(() => Scene == "WarScene" && WorkingMessage.server != null);
			Assert.Equal(deck, SavedVariables.variables.PlayerCart);
			// The opponent's cards are the rival's first three.
			Assert.Equal(rival.Account.Cards.Take(3).Select(c => c.HeroId), SavedVariables.variables.OpponentCart.Select(h => h.id));
			Until(() => Sent(a.Login, "ready").Count == 1);
			// The client sends "ready" and shows the waiting window until the rival is ready too.
			Assert.True(GUIPlayer.component.waitingWindow.gameObject.activeSelf);
		});
	}
	#endregion

	#region J21: the end of a game
	[Fact]
	public void PairedBattleEndsWithRewardsAcrossALevelAndReturnsToTheRefreshedMenu()
	{
		Account a = NewAccount("j21");
		// 1499 experience at level 5 means the win's 30 experience crosses into level 6.
		lock (Server.State.Sync) { a.Exp = 1499; a.Level = 5; }
		Menu menu = LoggedIn(a);
		using Rival rival = Paired(menu, "j21r");
		ToBattle(rival);
		Until(() => rival.Has("start_battle"));
		Assert.False(GUIPlayer.component.waitingWindow.gameObject.activeSelf);
		Until(() => GUIPlayer.component.treeLabel.text != "0");

		// The rival's hero comes onto the field and walks in from the enemy base.
		rival.Send("matchAddHero", "heroInBag", rival.Account.Cards[0].InBagId);
		Until(() => WorkingMessage.server.HeroesScene.Count == 1);
		GameObject hero = WorkingMessage.server.HeroesScene.Values.First();
		Assert.Equal("Enemy", hero.tag);
		Until(() => hero.transform.position.x < 34f);

		// The card count is read before the end, because the win adds one card.
		int cards = HeroesVariables.AvailableCarts.Count;
		Server.State.DamageBase(rival.Account.Login, 1000000);
		Until(() => FinishGame.component.WindowEnd.activeSelf);
		Assert.False((bool)rival.Wait("end_game")["win"]);
		FinishGame end = FinishGame.component;
		Assert.Equal("Win", end.stateSprite.spriteName);
		Assert.Equal(a.Silver.ToString(), end.labelSilver.text);
		// The account started with 1000 silver, so the reward shown is the server's total minus
		// 1000.
		Assert.Equal("+" + (a.Silver - 1000), end.silverAddLabel.text);
		Assert.Equal("+25", end.addRating.text);
		Assert.True(end.cartsContainer[0].gameObject.activeSelf && !end.notCarts.activeSelf);
		Assert.Equal(cards + 1, HeroesVariables.AvailableCarts.Count);
		// The first deck card got 20 experience from the battle.
		Assert.Equal(20, HeroesVariables.infoOfCart[HeroesVariables.getPosBagId[a.Decks[0].Cards[0]]].exp);

		// 1499 + 30 exp crosses into level 6: the bar fills, rolls over and stops inside level 6.
		Until(() => end.addExpLabel.enabled);
		Assert.Equal("+30", end.addExpLabel.text);
		Assert.Equal("6", end.levelLabel.text);
		Assert.True(end.newLevel.enabled);
		EngineLoop.RunFor(3f, false);
		// 1499 plus 30 is 1529; level 6 starts at 1500, so 29 of its 600 fill the bar, checked to
		// two decimals.
		Assert.Equal(29f / 600f, end.XpRate.fillAmount, 2);

		// Level six asks for a rating and reposts: each button opens its page.
		Assert.True(end.windowLevelSix.openState);
		string[] buttons = { "buttonStore", "ButtonFB", "ButtonTwitter", "ButtonVK" }, pages = { "market://details", "https://www.facebook.com/", "https://twitter.com/", "http://vk.com/" };
		for (int i = 0; i < buttons.Length; i++)
		{
			Click("Windows/WindowLevelSix/" + buttons[i]);
			// Each button logs the page it opens.
			Assert.Contains("OpenURL: " + pages[i], Log);
		}
		menu = BackToMenu();
		Assert.Equal(new[] { "6", a.Silver.ToString(), "25" }, new[] { menu.labelLevel.text, menu.silverLabel.text, menu.labelRating.text });
		// The messages request is sent once at login and once when the menu returns.
		Assert.Equal(2, Sent(a.Login, "old_messages").Count);
	}

	[Fact]
	public void GivingUpLosesAndAnOpponentLeavingWinsAfterTheNotice()
	{
		Account a = NewAccount("j21g");
		// Rating 100 leaves room for the 15-point loss below.
		lock (Server.State.Sync) a.Rating = 100;
		Menu menu = LoggedIn(a);
		using Rival rival = Paired(menu, "j21gr");
		ToBattle(rival);
		Click("HUD/ButtonOptions");
		// Exiting through the settings gives up; the client loses, and the rival's end_game marks
		// a win by give-up.
		Click("Windows/WindowSettings/Standart/ButtonExit");
		Until(() => FinishGame.component.WindowEnd.activeSelf);
		Assert.Equal("Lose", FinishGame.component.stateSprite.spriteName);
		JsonObject rivalEnd = rival.Wait("end_game");
		Assert.True((bool)rivalEnd["win"] && (bool)rivalEnd["give_up"]);
		Assert.Equal("-15", FinishGame.component.addRating.text);
		menu = BackToMenu();

		Click("MainMenu/ButtonMultiplayer");
		rival.Search();
		ToBattle(rival);
		// Disposing the rival drops its connection, which opens the enemy-left notice.
		rival.Dispose();
		Until(() => FinishGame.component.windowEnemyGetOut.gameObject.activeSelf);
		Assert.False(FinishGame.component.WindowEnd.activeSelf);
		// Four seconds later the end window is still hidden; it shows only after the notice, as a
		// win.
		EngineLoop.RunFor(4f, false);
		Assert.False(FinishGame.component.WindowEnd.activeSelf);
		Until(() => FinishGame.component.WindowEnd.activeSelf);
		Assert.Equal("Win", FinishGame.component.stateSprite.spriteName);
		// The rating label matches the server's final rating after the loss and the win.
		Assert.Equal(Server.State.FindAccount(a.Login).Rating.ToString(), FinishGame.component.labelRating.text);
		BackToMenu();
	}
	#endregion

	#region Rules and error paths
	[Fact]
	public void ClosedSearchAndAnOpponentCancellingShowTheirWindows()
	{
		Account a = NewAccount("rule");
		Menu menu = LoggedIn(a);
		// With search closed, the multiplayer button shows the not-available window and no search
		// window.
		WithSetting(s => s.SearchClosed = true, s => s.SearchClosed = false, () =>
		{
			Click("MainMenu/ButtonMultiplayer");
			Until(() => menu.windowNotAvailableFindBattle.gameObject.activeSelf);
			Assert.False(menu.findGameWindow.gameObject.activeSelf);
		});

		using Rival rival = Paired(menu, "ruler");
		// The rival cancels during hero selection; the client shows the cancel notice and the
		// server resets its room to 0.
		rival.Send("cancel_battle");
		Until(() => menu.windowCancelOpponent.gameObject.activeSelf);
		Assert.False(menu.PreBattleWindowObj.activeSelf);
		Assert.Equal(0, Server.State.RoomOf(a.Login));
	}

	[Fact]
	public void RefusedTutorialIsMarkedDoneAndTrainingThenFightsTheNormalBot()
	{
		Account a = NewAccount("refuse");
		Menu menu = LoggedIn(a, tutorialDone: false);
		Until(() => TrainingComponent.component.windowApplyTraining.gameObject.activeSelf);
		// Refusing still marks the tutorial as done.
		Click("Training/WindowApplyTraining/ButtonNo");
		Assert.Equal("True", DataSystem.GetVariable("IsTraining", ""));
		Assert.True(TrainingComponent.isTraining);
		Click("MainMenu/ButtonTraining");
		Until(() => PreBattleWindow.component.nameOpponent.text == "Bot");
		// A plain training fights the level 2 bot, of type "Train", without the tutorial overlays.
		Assert.Equal(2, (int)Sent(a.Login, "playRequest")[0]["level"]);
		Assert.Equal("Train", PreBattleWindow.component.typeBattle.key);
		Assert.False(TrainingComponent.component.spriteArrowPrebattle.enabled || TrainingComponent.component.blackBackground.enabled);
		// Leaving a training sends no cancel_battle.
		Click("WindowPreBattle/ButtonExit");
		Assert.True(menu.MainMenu.activeSelf && !menu.PreBattleWindowObj.activeSelf);
		Assert.Empty(Sent(a.Login, "cancel_battle"));
	}

	[Fact]
	public void InviteErrorsAndAnUnansweredInviteEndWithoutADuel()
	{
		Account a = NewAccount("inv");
		Menu menu = LoggedIn(a);
		FriendlyBattleComponent friendly = FriendlyBattleComponent.component;
		Click("MainMenu/ButtonFriendlyBattle");
		// Inviting oneself and an unknown login each set their own message key and never show the
		// waiting view.
		foreach (var (login, key) in new[] { (a.Login, "notPlayerSameName"), ("nobody_here", "playerNotConnect") })
		{
			Invite(login);
			Until(() => friendly.labelMessage.key == key);
			Assert.False(friendly.objectAwait.activeSelf);
		}

		// The invite wait is cut to 1.5 seconds and restored to 15 seconds afterwards.
		WithSetting(s => s.InviteWaitMs = 1500, s => s.InviteWaitMs = 15000, () =>
		{
			using Rival rival = new Rival(NewAccount("invr"));
			rival.Send("battle_with_login", "login", a.Login);
			Until(() => Shown("WindowAcceptInvite"));
			// Left unanswered, the accept window closes by itself; the rival gets status 475, and
			// the client sends no response.
			Until(() => !Shown("WindowAcceptInvite"));
			Assert.Equal(475, (int)rival.Wait("battle_with_login_response", 200f)["_status"]);
			Assert.Empty(Sent(a.Login, "battle_with_login_response"));
			Assert.Equal(0, Server.State.RoomOf(a.Login));

			// The game client's own invite left unanswered ends with the no-reply message.
			Invite(rival.Account.Login);
			// The client's own unanswered invite ends with the no-reply message.
			Until(() => friendly.labelMessage.key == "opponentNotReply");
			Assert.Equal("The opponent did not reply", friendly.labelMessage.GetComponent<UILabel>().text);
		});
	}

	[Fact]
	public void OpponentNotReadyInTheBattleSceneCancelsItWithoutRewards()
	{
		Account a = NewAccount("ready");
		Menu menu = LoggedIn(a);
		// The ready wait is cut to 1 second and restored to 20 seconds afterwards.
		WithSetting(s => s.ReadyWaitMs = 1000, s => s.ReadyWaitMs = 20000, () =>
		{
			using Rival rival = Paired(menu, "readyr");
			PickDeck();
			Click("WindowPreBattle/ButtonApply");
			rival.SelectHeroes();
			Until(() => Scene == "WarScene" && GUIPlayer.component != null);
			// The rival never sends "ready", so the battle is cancelled: start_battle is never
			// sent and the silver stays at 1000.
			Until(() => GUIPlayer.component.windowCancelOpponentBattle.gameObject.activeSelf, 200f);
			Assert.False(rival.Has("start_battle"));
			Assert.Equal(1000, Server.State.FindAccount(a.Login).Silver);
			Click("Windows/WindowCancelBattle/ButtonMenu");
			Until(() => Scene == "Menu" && Menu.component.MainMenu.activeSelf);
		});
	}
	#endregion
}
