using System.Reflection;
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Account, profile, saving and the menu's own windows (J2-J7, J25-J30), driven through the
/// start's Menu scene (clicks reach the buttons' onClick, typing sets the inputs) against the server stand-in.
/// </summary>
public class AccountTests : GameTest
{
	#region Helpers
	/// <summary>
	/// Counts the lines the server has received that equal the given one exactly, in the form
	/// "login: json". It takes the lock because the server appends to Received while the test runs.
	/// </summary>
	static int Count(string line)
	{
		lock (Server.State.Sync) return Server.State.Received.Count(r => r == line);
	}

	/// <summary>
	/// Returns the localization key of the warning only while its label is enabled. Null therefore
	/// means that no warning is shown, not that the key is empty.
	/// </summary>
	static string Warning(Menu menu)
	{
		return menu.warningLocalize.GetComponent<UILabel>().enabled ? menu.warningLocalize.key : null;
	}
	#endregion

	#region J2 J3 J4 J5: log in, register, recover, e-mail
	[Fact]
	public void LoginShowsTheProfileTheServerHoldsAndRemembersTheAccount()
	{
		Account a = NewAccount("j2_hero");
		// Levels() is zero-based, so index 2 is level 3. With Exp = sum + 10, the test expects the
		// menu to show the experience above the level's sum over toNext: "10/toNext", with the bar
		// filled 10/toNext.
		var level3 = Server.State.Data.Levels()[2];
		lock (Server.State.Sync)
		{
			a.Gold = 321; a.Silver = 4321; a.Level = 3; a.Exp = level3.sum + 10; a.Rating = 77; a.Avatars.Add(2); a.Avatar = 2;
			// The extra minute keeps the remaining time above 2 days 5 hours while the test runs,
			// so the label reads "2d 5h" and not "2d 4h".
			a.PremiumEnd = DateTime.UtcNow.AddDays(2).AddHours(5).AddMinutes(1);
		}
		// remember: true is what makes the login be saved, which the last two assertions check in
		// DataSystem.
		Menu menu = LoggedIn(a, remember: true);

		Assert.Equal(new[] { "321", "4321", "3", "77", a.Login }, new[] { menu.goldLabel.text, menu.silverLabel.text, menu.labelLevel.text, menu.labelRating.text, menu.nameLabel.text });
		Assert.Equal("10/" + level3.toNext, menu.labelExp.text);
		Assert.Equal(10f / level3.toNext, menu.barExp.fillAmount, 4);
		Assert.Equal("Avatar_big_2", menu.buttonAvatar.GetComponent<UISprite>().spriteName);
		Assert.Equal("2d 5h", menu.labelPremium.text);
		Assert.True(menu.premiumInfoObject.activeSelf);
		Assert.False(menu.LoginWindow.activeSelf);
		Assert.True(Server.State.IsLoggedIn(a.Login));
		Assert.Equal(a.Login, DataSystem.GetVariable("NamesPlayer", ""));
		Assert.Equal(a.Password, DataSystem.GetVariable("PasswordPlayer", ""));
	}

	[Fact]
	public void WrongPasswordAndTooShortLoginAreRefusedWithTheirWarning()
	{
		Account a = NewAccount("j2_wrong");
		Menu menu = Login(a.Login, "nope");
		Assert.Equal("badLogin", Warning(menu));
		Assert.True(menu.LoginWindow.activeSelf);

		// Typing into the login input keeps the wrong password typed before. The two-letter login
		// is refused with its own key, so "loginLength" replaces "badLogin".
		Type("LoginWindow/LoginContainer/InputLogin", "ab");
		Click("LoginWindow/LoginContainer/ButtonLogin");
		Assert.Equal("loginLength", Warning(menu));
		Assert.False(Server.State.IsLoggedIn(a.Login));
		// The default "x" tells a stored empty login apart from one that was never stored: a
		// refused login leaves the saved name empty.
		Assert.Equal("", DataSystem.GetVariable("NamesPlayer", "x"));
	}

	[Fact]
	public void RegistrationOfATakenLoginTakesTheSuggestionAndLogsTheNewAccountIn()
	{
		string taken = NewAccount("j3_taken").Login;
		Menu menu = OpenMenu();
		Type("LoginWindow/RegistrationStartContainer/InputRegistrationLogin", taken);
		Click("LoginWindow/RegistrationStartContainer/ButtonNext");
		// A taken login gets a suggestion, the login with "1" appended and shown underlined. The
		// flow stays on the first step, so the done container is still hidden.
		Assert.Equal("[u]" + taken + "1[/u]", Find("LoginWindow/RegistrationStartContainer/LabelNameNewLogin").GetComponent<UILabel>().text);
		Assert.False(menu.RegistrationDoneContainer.activeSelf);

		// Clicking the suggestion and then Next takes the suggested login to the password step.
		// The assertions below show that the account is created under that name and logged in.
		Click("LoginWindow/RegistrationStartContainer/LabelNameNewLogin");
		Click("LoginWindow/RegistrationStartContainer/ButtonNext");
		Type("LoginWindow/RegistrationDoneContainer/InputRegistrationPassword", "fresh123");
		Click("LoginWindow/RegistrationDoneContainer/ButtonRegistration");
		Until(() => menu.MainMenu.activeSelf);

		Assert.Equal("fresh123", Server.State.FindAccount(taken + "1").Password);
		Assert.Equal(taken + "1", menu.nameLabel.text);
		Assert.Equal(taken + "1", DataSystem.GetVariable("NamesPlayer", ""));
	}

	[Fact]
	public void RecoverPasswordAsksTheServerAndShowsTheDonePanel()
	{
		OpenMenu();
		Click("LoginWindow/ButtonRecoverPassword");
		Type("LoginWindow/WindowRecoverPassword/Start/InputLogin", "player1");
		Click("LoginWindow/WindowRecoverPassword/Start/ButtonRecover");
		// The Done panel appears only after the server answers, so the check waits for it instead
		// of reading it right after the click.
		Until(() => Shown("LoginWindow/WindowRecoverPassword/Done"));

		Assert.False(Shown("LoginWindow/WindowRecoverPassword/Start"));
		// Back leaves the window; it opens again at its start.
		Click("LoginWindow/WindowRecoverPassword/ButtonBack");
		Until(() => !Shown("LoginWindow/WindowRecoverPassword"));
		Click("LoginWindow/ButtonRecoverPassword");
		Until(() => Shown("LoginWindow/WindowRecoverPassword/Start"));
	}

	[Fact]
	public void BackFromBattleAtLevelTwoAsksForAnEmailRefusesABadOneAndKeepsAGoodOne()
	{
		Account a = NewAccount("j5_mail");
		// Setting Exp to exactly the sum of level 2 puts the account at the start of level 2. That
		// level is what makes the menu ask for an e-mail.
		lock (Server.State.Sync) { a.Level = 2; a.Exp = Server.State.Data.Levels()[1].sum; }
		LoggedIn(a);
		// IsConnect = true and then reloading the Menu scene imitate coming back from a battle
		// while still connected. The e-mail window opens on that path, with the main menu shown
		// behind it.
		SavedVariables.variables.IsConnect = true;
		SceneManager.LoadScene("Menu");
		Menu menu = OpenMenu();
		Assert.True(menu.windowEmail.openState);
		Assert.True(menu.MainMenu.activeSelf);

		// An input with no '@' is refused on the client side and shows labelNotSet. The good
		// address is then kept on the account and recorded as "EmailSet".
		Type("WindowEmail/SetMail/InputEmail", "no-address");
		Click("WindowEmail/SetMail/ButtonConfirm");
		Until(() => WindowEmail.component.labelNotSet.enabled);
		Type("WindowEmail/SetMail/InputEmail", "j5@mail.example");
		Click("WindowEmail/SetMail/ButtonConfirm");
		Until(() => Shown("WindowEmail/MailIsSet"));

		Assert.Equal("j5@mail.example", a.Email);
		Assert.Equal("True", DataSystem.GetVariable("EmailSet", "False"));
	}
	#endregion

	#region J6 J7: log out, reconnect, keep-alive, notices, ban
	[Fact]
	public void ChangePlayerLogsOutAndShowsTheSavedLoginOnAFreshConnection()
	{
		Account a = NewAccount("j6_out");
		Menu menu = LoggedIn(a, remember: true);
		Click("MainMenu/ButtonSettings");
		Click("WindowSettings/Standart/ButtonExit");
		// A new Menu instance means that the scene was reloaded. The server must also have dropped
		// the login before the checks run.
		Until(() => Menu.component != menu && !Server.State.IsLoggedIn(a.Login));

		menu = Menu.component;
		Assert.True(menu.LoginContainer.activeInHierarchy);
		Assert.False(menu.MainMenu.activeSelf);
		// The saved login is put back into the field on the new connection, while the saved server
		// address is cleared.
		Assert.Equal(a.Login, menu.loginField.value);
		Assert.True(menu.Server.ClientServer.Connected);
		Assert.Null(SavedVariables.variables.Server);
	}

	[Fact]
	public void ServerReconnectMovesTheLoggedInClientToTheGivenAddress()
	{
		// Logged in without saving, then back in the menu as after a battle.
		Account a = NewAccount("j6_move");
		LoggedIn(a);
		SavedVariables.variables.IsConnect = true;
		SceneManager.LoadScene("Menu");
		Menu menu = OpenMenu();
		Until(() => menu.nameLabel.text == a.Login);
		var old = menu.Server.ClientServer;
		Server.State.PushReconnect(a.Login, "127.0.0.1", Server.TcpPort);
		Until(() => menu.Server.ClientServer != old && Server.State.IsLoggedIn(a.Login));

		Assert.False(old.Connected);
		Assert.Null(Warning(menu));
		// One more connect ping within 26 s of engine time shows that the moved connection keeps
		// the keep-alive going without opening the connect window.
		int pings = Count(a.Login + ": {\"_op\":\"connect\"}");
		EngineLoop.RunUntil(() => false, 26f);
		Assert.Equal(pings + 1, Count(a.Login + ": {\"_op\":\"connect\"}"));
		Assert.False(menu.windowConnect.activeSelf);
		menu.Server.ClientServer.Close();
	}

	[Fact]
	public void KeepAliveIsAnsweredUntilTheServerFallsSilentThenReloadStartsAgain()
	{
		Account a = NewAccount("j7_ping");
		Menu menu = LoggedIn(a);
		string ping = a.Login + ": {\"_op\":\"connect\"}";
		int pings = Count(ping);
		// Two pings in 51 s show that the keep-alive is answered and the connection holds.
		EngineLoop.RunUntil(() => false, 51f);
		Assert.Equal(pings + 2, Count(ping));
		Assert.False(menu.windowConnect.activeSelf);

		// Holding the server's lock keeps it from answering, so within 51 s the client treats the
		// server as silent and opens the connect window.
		lock (Server.State.Sync) Until(() => menu.windowConnect.activeSelf, 51f);

		Click("WindowConnect/ButtonReload");
		// Reload restarts the Menu scene with a new instance. The server's login is dropped, and
		// the login form is shown again.
		Until(() => Menu.component != menu && !Server.State.IsLoggedIn(a.Login));
		Assert.True(Menu.component.LoginContainer.activeInHierarchy);
	}

	[Fact]
	public void ALoginReplyPastTheWaitLeavesLaterMessagesRead()
	{
		Account a = NewAccount("j7_late");
		Menu menu = OpenMenu();
		Click("LoginWindow/RegistrationStartContainer/ButtonBack");
		Type("LoginWindow/LoginContainer/InputLogin", a.Login);
		Type("LoginWindow/LoginContainer/InputPassword", a.Password);
		// The click happens while the server cannot reply. The client's wait therefore runs out
		// first and shows "serverNoteRequest" before the lock is released.
		lock (Server.State.Sync) Click("LoginWindow/LoginContainer/ButtonLogin");
		Assert.Equal("serverNoteRequest", Warning(menu));
		Until(() => Server.State.IsLoggedIn(a.Login));
		// The login reply arrives after the wait is over. The shutdown notice pushed next must
		// still open its window, which shows that later messages are still read.
		Server.State.PushServerShutdown(5 * 60 * 1000);
		Until(() => menu.windowServerShutdown.openState);
	}

	[Fact]
	public void ShutdownAndOldVersionNoticesOpenTheirWindows()
	{
		Menu menu = LoggedIn(NewAccount("j7_notice"));
		// The shutdown time is given in milliseconds: 5 * 60 * 1000 is five minutes, which the
		// label shows as "5 minutes".
		Server.State.PushServerShutdown(5 * 60 * 1000);
		Server.State.PushClientVersion("1.4");
		Until(() => menu.windowServerShutdown.openState && menu.oldVersionWindow.activeSelf);

		Assert.Equal("The server closes in 5 minutes", menu.labelShutdown.text);
		Click("WindowOldVersion/ButtonUpdate");
		// Update leaves an "OpenURL: " line in the test log, which is how the test sees that the
		// store page was opened.
		Assert.Contains("OpenURL: https://play.google.com/", Log);
	}

	[Fact]
	public void BannedAccountLoginShowsTheBanWindowWithTheTimeLeft()
	{
		Account a = NewAccount("j7_banned");
		// 185 minutes is 3 h 5 min. The ban label shows only whole hours, "3 h.", and the login
		// stays refused.
		Server.State.Ban(a.Login, TimeSpan.FromMinutes(185));
		Menu menu = Login(a.Login, a.Password);

		Assert.True(menu.windowBanned.openState);
		Assert.Equal("Your account is banned for 3 h.", menu.labelBanned.text);
		Assert.True(menu.LoginWindow.activeSelf);
		Assert.False(Server.State.IsLoggedIn(a.Login));
	}
	#endregion

	#region J25 J26 J27 J28: top, chat, news, feedback
	[Fact]
	public void TopWindowListsThePlayersByRating()
	{
		LoggedIn(NewAccount("j25_top"));
		Click("MainMenu/ButtonTop");
		Transform grid = Find("Top/WindowTop/Grid").transform;
		string[] expected;
		// The expected order is taken from the server's accounts: rating from high to low, ties
		// broken by Id, the first ten. The rows must appear in that order.
		lock (Server.State.Sync) expected = Server.State.Accounts.Values.OrderByDescending(x => x.Rating).ThenBy(x => x.Id).Take(10).Select(x => x.Login).ToArray();
		Until(() => grid.childCount == expected.Length);

		ComponentTopPlayer[] rows = grid.GetComponentsInChildren<ComponentTopPlayer>();
		Assert.Equal(expected, rows.Select(r => r.labelName.text));
		Assert.Equal("richman", rows[0].labelName.text);
		Assert.Equal(new[] { "1", "1200" }, new[] { rows[0].labelPosition.text, rows[0].labelRating.text });
		// The first row is expected to show position 1, rating 1200 and a yellow position sprite.
		Assert.Equal((Color)Color.yellow, (Color)rows[0].spritePos.color);
	}

	[Fact]
	public void LobbyChatShowsOldMessagesNewOnesAndTheChatBan()
	{
		Account a = NewAccount("j26_chat");
		// A line pushed before login must show up as history once the menu opens, in the
		// "[b]from:[/b] text" form.
		Server.State.PushChat("System", "j26 before");
		Menu menu = LoggedIn(a);
		UILabel chat = Find("MainMenu/Chat/LabelChat").GetComponent<UILabel>();
		Until(() => chat.text.Contains("[b]System:[/b] j26 before"));

		Server.State.PushChat("judge", "j26 pushed");
		// A line pushed later is appended after a newline, so the check is on the end of the
		// label.
		Until(() => chat.text.EndsWith("\n[b]judge:[/b] j26 pushed"));

		// A line typed and sent reaches another player and shows here; an empty one sends nothing.
		using (Rival other = new Rival(NewAccount("j26_other")))
		{
			Type("MainMenu/Chat/InputChat", "j26 hello");
			Click("MainMenu/Chat/ButtonSend");
			Assert.Equal("j26 hello", (string)other.Wait("chat")["message"]);
			Until(() => chat.text.EndsWith("\n[b]" + a.Login + ":[/b] j26 hello"));
			// The second Send clicks with an empty input. After ten frames the chat must still
			// hold only one line from this account.
			Click("MainMenu/Chat/ButtonSend");
			Frames(10);
			lock (Server.State.Sync) Assert.Single(Server.State.Chat, l => l.From == a.Login);
		}

		// Two days and one minute show as "2 d.". The muted line is answered with a System notice
		// and never reaches the server's chat.
		Server.State.BanChat(a.Login, TimeSpan.FromDays(2) + TimeSpan.FromMinutes(1));
		Type("MainMenu/Chat/InputChat", "j26 muted");
		Click("MainMenu/Chat/ButtonSend");
		Until(() => chat.text.EndsWith("\nSystem: Your chat is banned for 2 d."));
		lock (Server.State.Sync) Assert.DoesNotContain(Server.State.Chat, l => l.Message == "j26 muted");
	}

	[Fact]
	public void NewsWindowListsTheNewsAndOpensOne()
	{
		LoggedIn(NewAccount("j27_news"));
		Click("MainMenu/ButtonNews");
		Transform grid = Find("WindowNews/PanelNews/Grid").transform;
		Assert.Equal(2, grid.childCount);
		Assert.Equal("New cards", grid.GetChild(0).Find("NameNews").GetComponent<UILabel>().text);
		Assert.Equal("event", grid.GetChild(1).Find("TypeNews").GetComponent<UISprite>().spriteName);

		// The entry's child named "1" is its open button. Sending OnClick to it opens the
		// description of the second news item.
		grid.GetChild(1).Find("1").gameObject.SendMessage("OnClick");
		Assert.Equal("Weekend duels", Find("WindowNews/Description/LabelName").GetComponent<UILabel>().text);
		Assert.Equal("Invite a friend to a duel this weekend.", Find("WindowNews/Description/LabelDescription").GetComponent<UILabel>().text);
		Click("WindowNews/ButtonBack");
		Assert.True(Shown("WindowNews/PanelNews") && !Shown("WindowNews/Description"));
	}

	[Fact]
	public void FeedbackFormReachesTheServer()
	{
		Account a = NewAccount("j28_feedback");
		LoggedIn(a);
		Click("MainMenu/ButtonFeedback");
		// A send before any text is typed goes with the default text; a second send goes too.
		Click("WindowFeedback/ButtonSend");
		lock (Server.State.Sync) Assert.Equal("Сообщение", Server.State.Feedback.Last()["feedback"]);
		Find("WindowFeedback/PopupTheme").GetComponent<UIPopupList>().value = "errorRequest";
		Type("WindowFeedback/InputText", "Cards vanish & return");
		Type("WindowFeedback/InputEmail", "j28@mail.example");
		Click("WindowFeedback/ButtonSend");

		lock (Server.State.Sync)
		{
			var form = Server.State.Feedback.Last();
			Assert.Equal(new[] { "Cards vanish & return", a.Id.ToString(), "errorRequest", "j28@mail.example" },
				new[] { form["feedback"], form["user"], form["subject"], form["email"] });
		}
		// After a send the text input is cleared, and no exception may appear in the log.
		Assert.Equal("", Find("WindowFeedback/InputText").GetComponent<UIInput>().value);
		Assert.DoesNotContain("Exception", Log);
	}
	#endregion

	#region J29 J30: settings, links
	[Fact]
	public void SettingsApplyRelocalizeAndAreKeptAfterARestart()
	{
		Account a = NewAccount("j29_settings");
		Menu menu = LoggedIn(a);
		SettingsModule settings = SettingsModule.ComponentWindow;
		// The settings window hides the main menu until it is closed.
		Click("MainMenu/ButtonSettings");
		// The settings window hides the main menu. Closing it brings the menu back and hides the
		// window itself.
		Assert.False(menu.MainMenu.activeSelf);
		Click("WindowSettings/ButtonClose");
		Assert.True(menu.MainMenu.activeSelf && !settings.gameObject.activeSelf);
		Click("MainMenu/ButtonSettings");
		Click("WindowSettings/Standart/ButtonGraphics");
		Click("WindowSettings/Graphics/Quality/ButtonHigher");
		Click("WindowSettings/Graphics/ButtonAccept");
		// One step up and accept gives engine quality level 7 and opens the not-recommended
		// notice. The saved "QualityLevel" is checked separately as "3", so the stored value is
		// not the engine level.
		Assert.Equal(7, QualitySettings.GetQualityLevel());
		Assert.True(settings.windowNoneRecomended.openState);
		Click("WindowSettings/ButtonBack");
		Click("WindowSettings/Standart/ButtonAudio");
		Find("WindowSettings/Audio/SliderMusic").GetComponent<UISlider>().value = 0.5f;
		Find("WindowSettings/Audio/SliderEffects").GetComponent<UISlider>().value = 0.25f;
		// A music slider at 0.5 gives a music volume of 0.35, while the effects volume equals its
		// slider, 0.25.
		Assert.Equal(0.35f, SettingsModule.musicSource.volume, 4);
		Assert.Equal(0.25f, menu.effectSource.volume, 4);
		Click("WindowSettings/ButtonBack");
		Click("WindowSettings/Standart/ButtonGeneral");
		Find("WindowSettings/General/SliderSpeedCamera").GetComponent<UISlider>().value = 0.75f;
		Click("WindowSettings/General/ButtonPress");
		Assert.Equal("DraggingCamera", settings.TypeCamera);
		Click("WindowSettings/General/ButtonDragging");
		Click("WindowSettings/ButtonBack");
		Click("WindowSettings/Standart/ButtonLanguage");
		try
		{
			// Sending OnClick to the language button switches the language. The labels of the
			// window are relocalized at once, as the next two assertions show.
			Find("WindowSettings/Language").GetComponentsInChildren<LanguageButton>().First(b => b.labelLanguage.text == "Русский").SendMessage("OnClick");
			Click("WindowSettings/ButtonBack");
			Assert.Equal("Сменить игрока", settings.exitLocalize.GetComponent<UILabel>().text);
			Click("WindowSettings/Standart/ButtonGraphics");
			Assert.Equal("Ультра", settings.graphLocalize.GetComponent<UILabel>().text);
			// Closing the window writes the settings out.
			Click("WindowSettings/ButtonClose");
			// ForgetSavedData makes the next read come from the saved file, so this assertion
			// shows that closing the window wrote the settings out.
			ForgetSavedData();
			Assert.Equal("3", DataSystem.GetVariable("QualityLevel", ""));

			// This imitates a restart: quit, reset the loop, and drop the saved data cached in
			// memory. Clearing Localization's private mLanguage makes the language come from the
			// saved data again and not from memory.
			Application.Quit();
			EngineLoop.Reset();
			ForgetSavedData();
			typeof(Localization).GetField("mLanguage", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			SavedVariables.NewVariables();
			// Quitting drops the connection, so the account must be logged out before the menu is
			// opened again.
			Until(() => !Server.State.IsLoggedIn(a.Login));
			OpenMenu();
			settings = SettingsModule.ComponentWindow;
			Assert.Equal("Русский", Localization.language);
			Assert.Equal(7, QualitySettings.GetQualityLevel());
			Assert.Equal("UltraGraph", settings.graphLocalize.key);
			Assert.Equal(new[] { 0.5f, 0.25f, 0.75f }, new[] { settings.MusicSlide.value, settings.EffectSlide.value, settings.speedCameraSlider.value });
			Assert.Equal(0.35f, SettingsModule.musicSource.volume, 4);
		}
		finally { Localization.language = "English"; }
		Assert.Equal("DraggingCamera", DataSystem.GetVariable("TypeMoveCamera", ""));
	}

	[Fact]
	public void SocialButtonsAndTermsOpenTheirPages()
	{
		OpenMenu();
		Click("LoginWindow/RegistrationStartContainer/ButtonBack");
		foreach (string button in new[] { "SocialLeft/ButtonSteam", "SocialLeft/ButtonGooglePlay", "SocialLeft/ButtonAppleStore", "SocialRight/ButtonFB", "SocialRight/ButtonTwitter", "SocialRight/ButtonVK", "LoginWindow/LoginContainer/ButtonTermsOfUse" })
			Click(button);
		// Each click adds an "OpenURL: " line to the log. The hosts are taken from those lines in
		// the order of the clicks, so the order of the buttons matters.
		string[] hosts = Log.Split('\n').Where(l => l.StartsWith("OpenURL: ")).Select(l => new Uri(l.Substring(9).Trim()).Host).ToArray();
		Assert.Equal(new[] { "store.steampowered.com", "play.google.com", "itunes.apple.com", "www.facebook.com", "twitter.com", "vk.com", "www.cardgame.example" }, hosts);
	}
	#endregion

	#region Rules and error paths
	[Fact]
	public void ShortPasswordAndUnknownRecoveryLoginAreRefusedWithTheirWarnings()
	{
		Menu menu = OpenMenu();
		Type("LoginWindow/RegistrationStartContainer/InputRegistrationLogin", "j3_short");
		Click("LoginWindow/RegistrationStartContainer/ButtonNext");
		// A three-letter password is refused with "lengthPassword", and no account is created for
		// the login.
		Type("LoginWindow/RegistrationDoneContainer/InputRegistrationPassword", "abc");
		Click("LoginWindow/RegistrationDoneContainer/ButtonRegistration");
		Until(() => Warning(menu) == "lengthPassword");
		Assert.Null(Server.State.FindAccount("j3_short"));

		Click("LoginWindow/ButtonRecoverPassword");
		Type("LoginWindow/WindowRecoverPassword/Start/InputLogin", "j4_nobody");
		Click("LoginWindow/WindowRecoverPassword/Start/ButtonRecover");
		// An unknown login in password recovery gives "badLogin", and the Done panel is not shown.
		Until(() => Warning(menu) == "badLogin");
		Assert.False(Shown("LoginWindow/WindowRecoverPassword/Done"));
	}

	[Fact]
	public void UnreadableSavedDataStartsAnEmptyProfileAndIsWrittenAnew()
	{
		System.IO.Directory.CreateDirectory(Application.persistentDataPath);
		// Plain text is written where the saved data file is expected. Reading it must fall back
		// to the default "none" instead of failing.
		System.IO.File.WriteAllText(System.IO.Path.Combine(Application.persistentDataPath, "PlayerData.dat"), "not encrypted");
		Assert.Equal("none", DataSystem.GetVariable("NamesPlayer", "none"));
		DataSystem.SetVariable("NamesPlayer", "j0_saved");
		DataSystem.WriteData();
		// After WriteData, dropping the cached data forces a reread of the file. This shows that
		// the unreadable file was replaced with one that can be read.
		ForgetSavedData();
		Assert.Equal("j0_saved", DataSystem.GetVariable("NamesPlayer", "none"));
	}
	#endregion
}
