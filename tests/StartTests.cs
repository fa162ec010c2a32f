/*
 * Starts the Menu through StartMenu and checks three launches: a normal one that loads data,
 * connects over TCP to a loopback endpoint and opens registration; one under maintenance; and one
 * without network. Static settings changed for a test are restored in finally blocks.
 */
using System.Net;
using Xunit;

/// <summary>J1: the start brings the Menu scene up against the server stand-in.</summary>
public class StartTests : GameTest
{
	[Fact]
	public void MenuFetchesDataConnectsToTheListedServerAndOpensRegistrationOnFirstLaunch()
	{
		Menu menu = StartMenu();

		Assert.Equal(18, GameVariables.levelsData.Length);
		Assert.Contains("Русский", Localization.knownLanguages);
		Assert.NotEqual("serverClose", Localization.Get("serverClose"));
		Assert.True(menu.Server.ClientServer.Connected);
		IPEndPoint remote = (IPEndPoint)menu.Server.ClientServer.Client.RemoteEndPoint;
		Assert.Equal(Server.TcpPort, remote.Port);
		Assert.True(IPAddress.IsLoopback(remote.Address));
		Assert.True(menu.RegistrationStartContainer.activeInHierarchy);
		// The default "True" means a missing variable fails the check, so only a stored "False"
		// passes.
		Assert.Equal("False", DataSystem.GetVariable("IsFirstLaunch", "True"));
	}

	[Fact]
	public void MaintenanceShowsTheUnavailableWindowAndConnectsNowhere()
	{
		// The flag is static, so it is reset in finally to keep other tests unaffected.
		Server.State.TechWork = true;
		try
		{
			Menu menu = StartMenu();
			Assert.True(menu.windowServerUnavailable.openState);
			Assert.Null(menu.Server);
		}
		finally { Server.State.TechWork = false; }
	}

	[Fact]
	public void WithoutTheNetworkTheStartOffersToTryAgainAndHidesTheNews()
	{
		IWebProxy proxy = WebRequest.DefaultWebProxy;
		// Web requests go through a proxy on loopback port 1, so the start's fetches fail.
		WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1");
		try
		{
			Menu menu = StartMenu();
			Assert.True(menu.windowTryAgain.openState);
			Assert.False(Shown("WindowNews"));
		}
		finally { WebRequest.DefaultWebProxy = proxy; }
	}
}
