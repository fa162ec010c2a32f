using System;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Issue 4: account, profile, saving and the menu's own windows (J2-J7, J25-J30), driven through the
/// start's Menu scene (clicks reach the buttons' onClick, typing sets the inputs) against the server stand-in.
/// </summary>
public class AccountTests : GameTest
{
	#region Helpers
	static GameObject Find(string path)
	{
		GameObject go = GameObject.Find("UI Root/" + path);
		Assert.True(go != null, path + " is not shown");
		return go;
	}

	static bool Shown(string path) { return GameObject.Find("UI Root/" + path) != null; }

	static void Click(string path) { Find(path).SendMessage("OnClick"); }

	static void Type(string path, string text) { Find(path).GetComponent<UIInput>().value = text; }

	static Account NewAccount(string login)
	{
		return Server.State.AddAccount(login, "pw_" + login);
	}

	static int Count(string line)
	{
		lock (Server.State.Sync) return Server.State.Received.Count(r => r == line);
	}

	static string Warning(Menu menu)
	{
		return menu.warningLocalize.GetComponent<UILabel>().enabled ? menu.warningLocalize.key : null;
	}

	/// <summary>Starts the menu and waits until the first keep-alive reply is read, as a user typing would.</summary>
	static Menu Start()
	{
		Menu menu = StartMenu();
		Until(() => (bool)SceneKit.Get(menu, "IsCheck"));
		return menu;
	}

	/// <summary>Starts the menu, leaves the first-launch registration and sends the login form.</summary>
	static Menu Login(string login, string password, bool remember = false)
	{
		Menu menu = Start();
		if (Shown("LoginWindow/RegistrationStartContainer")) Click("LoginWindow/RegistrationStartContainer/ButtonBack");
		Type("LoginWindow/LoginContainer/InputLogin", login);
		Type("LoginWindow/LoginContainer/InputPassword", password);
		if (remember) Click("LoginWindow/LoginContainer/ToggleSave");
		Click("LoginWindow/LoginContainer/ButtonLogin");
		return menu;
	}

	static Menu LoggedIn(Account account, bool remember = false)
	{
		Menu menu = Login(account.Login, account.Password, remember);
		Until(() => menu.MainMenu.activeSelf);
		return menu;
	}
	#endregion

	#region J2 J3 J4 J5: log in, register, recover, e-mail
	[Fact]
	public void LoginShowsTheProfileTheServerHoldsAndRemembersTheAccount()
	{
		Account a = NewAccount("j2_hero");
		var level3 = Server.State.Data.Levels()[2];
		lock (Server.State.Sync)
		{
			a.Gold = 321; a.Silver = 4321; a.Level = 3; a.Exp = level3.sum + 10; a.Rating = 77; a.Avatars.Add(2); a.Avatar = 2;
		}
		Menu menu = LoggedIn(a, remember: true);

		Assert.Equal(new[] { "321", "4321", "3", "77", "j2_hero" }, new[] { menu.goldLabel.text, menu.silverLabel.text, menu.labelLevel.text, menu.labelRating.text, menu.nameLabel.text });
		Assert.Equal("10/" + level3.toNext, menu.labelExp.text);
		Assert.Equal(10f / level3.toNext, menu.barExp.fillAmount, 4);
		Assert.Equal("Avatar_big_2", menu.buttonAvatar.GetComponent<UISprite>().spriteName);
		Assert.False(menu.LoginWindow.activeSelf);
		Assert.True(Server.State.IsLoggedIn("j2_hero"));
		Assert.Equal("j2_hero", DataSystem.GetVariable("NamesPlayer", ""));
		Assert.Equal(a.Password, DataSystem.GetVariable("PasswordPlayer", ""));
	}

	[Fact]
	public void WrongPasswordAndTooShortLoginAreRefusedWithTheirWarning()
	{
		Account a = NewAccount("j2_wrong");
		Menu menu = Login(a.Login, "nope");
		Assert.True("badLogin" == Warning(menu), Log);
		Assert.True(menu.LoginWindow.activeSelf);

		Type("LoginWindow/LoginContainer/InputLogin", "ab");
		Click("LoginWindow/LoginContainer/ButtonLogin");
		Assert.Equal("loginLength", Warning(menu));
		Assert.False(Server.State.IsLoggedIn(a.Login));
		Assert.Equal("", DataSystem.GetVariable("NamesPlayer", "x"));
	}

	[Fact]
	public void RegistrationOfATakenLoginTakesTheSuggestionAndLogsTheNewAccountIn()
	{
		NewAccount("j3_taken");
		Menu menu = Start();
		Type("LoginWindow/RegistrationStartContainer/InputRegistrationLogin", "j3_taken");
		Click("LoginWindow/RegistrationStartContainer/ButtonNext");
		Assert.Equal("[u]j3_taken1[/u]", Find("LoginWindow/RegistrationStartContainer/LabelNameNewLogin").GetComponent<UILabel>().text);
		Assert.False(menu.RegistrationDoneContainer.activeSelf);

		Click("LoginWindow/RegistrationStartContainer/LabelNameNewLogin");
		Click("LoginWindow/RegistrationStartContainer/ButtonNext");
		Type("LoginWindow/RegistrationDoneContainer/InputRegistrationPassword", "fresh123");
		Click("LoginWindow/RegistrationDoneContainer/ButtonRegistration");
		Until(() => menu.MainMenu.activeSelf);

		Assert.Equal("fresh123", Server.State.FindAccount("j3_taken1").Password);
		Assert.Equal("j3_taken1", menu.nameLabel.text);
		Assert.Equal("j3_taken1", DataSystem.GetVariable("NamesPlayer", ""));
		Assert.Contains("Registration / Complete", Log);
	}
	#endregion
}
