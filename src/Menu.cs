/*
 * Runs the main menu scene: on start it fetches the server port and address over HTTP, connects or
 * reuses a socket kept from a battle scene, and shows either the login and registration screens or
 * the main menu. Once login data arrives, BagThisPlayer fills the static game, player and hero
 * stores, and ResetInformation fills the labels from them. Each frame Update pumps the network
 * client, sends a "connect" heartbeat every 25 seconds and expects IsCheck to be set back through
 * CheckServer before the next one. Static fields (component, login, password, IsStartSearch)
 * outlive a scene reload, so Awake and Start behave differently after a return from battle. Events
 * let other components refresh cards, slots and player info after server updates.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
	#region Constants
	/// <summary>
	/// Sizes musicClip, nameAtlas and atlasesLaunguage; Start fills musicClip indices 0 and 1, so
	/// this must stay at least 2.
	/// </summary>
	private const byte COUNT_LANGUAGE = 2;
	#endregion
	#region Events
	public delegate void DefaultEvent();

    /// <summary>
    /// posMassive is the index of the card in the hero list, as looked up through
    /// HeroesVariables.getPosBagId.
    /// </summary>
    public delegate void UpdateCartInfo(int posMassive);

    public event UpdateCartInfo updateCartInfo;

    public event DefaultEvent updateSlotInfo;

    public event DefaultEvent updatePlayerInfo;

    public event DefaultEvent eventLogin;

    public event DefaultEvent eventStartBattle;

    public event DefaultEvent eventFindBattle;
    #endregion
    #region Methods
    /// <summary>
    /// Builds the player state from the login reply. The order matters: HeroesVariables is reset
    /// before levels and hero data are assigned, cards are added before amountCart counts them, and
    /// player data is set before currentPosition is derived from Level. Any exception in this chain
    /// sends the player back to the login window with the "initFailed" warning and a fresh
    /// connection.
    /// </summary>
    public void BagThisPlayer()
    {
		try
		{
			windowLoadMenu.WindowClose();

			DataPlayer data = InteractionNetwork.LoginMessage.user;
			DataOfHeroes[] heroes = InteractionNetwork.LoginMessage.heroes;

			HeroesVariables.InitVariables();

			HeroesVariables.levelCards = InteractionNetwork.DataFromServer.levels;
			HeroesVariables.heroesData = InteractionNetwork.DataFromServer.heroes;

			HeroesVariables.AddCardsDataHeroes(heroes);
			HeroesVariables.amountCart = HeroesVariables.AvailableCarts.Count;
			GameVariables.variables.PlayerDataInit(data);

			// Level is 1-based; currentPosition indexes GameVariables.levelsData, so level 1 reads
			// entry 0.
			currentPosition = GameVariables.variables.Level - 1;
			ResetInformation();
		}
		catch
		{
			LoginWindow.SetActive(true);
			windowLoadMenu.WindowClose();
			SetRegistrWarning("initFailed");
			ResetConnection();
			AnalitycsSystemComponent.MainComponent.LogScreen("Menu");
		}
	}

	/// <summary>
	/// Refreshes currency, level, rating and avatar labels from GameVariables, and the premium
	/// label from EndPremium.
	/// </summary>
	private void UpdateGeneralData()
	{
		long endPremium = GameVariables.variables.EndPremium;
		if (endPremium <= 0)
		{
			premiumInfoObject.SetActive(false);
		}
		else
		{
			premiumInfoObject.SetActive(true);
			// EndPremium is split as milliseconds: for example 90,000,000 gives 90,000 s, 25 whole
			// hours, so 1 day and 25 % 24 = 1 hour.
			labelPremium.text = (endPremium / 1000 / 3600 / 24) + Localization.Get("daysSymbol") + " " + (endPremium / 1000 / 3600 % 24) + Localization.Get("hoursSymbol");
		}

		silverLabel.text = GameVariables.variables.Silver.ToString();
		goldLabel.text = GameVariables.variables.Gold.ToString();
		labelLevel.text = GameVariables.variables.Level.ToString();
		labelRating.text = GameVariables.variables.Rating.ToString();
		string avatarSprite = "Avatar_big_" + GameVariables.variables.Avatar;
		spriteAvatar.spriteName = avatarSprite;
		buttonAvatar.normalSprite = avatarSprite;
	}

	/// <summary>
	/// Full refresh used after login and on entering the menu while logged in.
	/// </summary>
	private void ResetInformation()
	{
		currentPosition = GameVariables.variables.Level - 1;
		UpdateGeneralData();

		nameLabel.text = login;
		updatePlayerInfo();

		// The bar shows progress within the current level: with Exp 150, sumExp 100 and ToUpLevel
		// 200 the fill is 50 / 200 = 0.25 and the label reads "50/200".
		barExp.fillAmount = (GameVariables.variables.Exp - (float)GameVariables.levelsData[currentPosition].sumExp) / GameVariables.levelsData[currentPosition].ToUpLevel;
		labelExp.text = (GameVariables.variables.Exp - GameVariables.levelsData[currentPosition].sumExp) + "/" + GameVariables.levelsData[currentPosition].ToUpLevel;
		StartCoroutine(ResetWindows());
	}
    #endregion
    #region Systems
    public void UpdateInfoSlot()
    {
        UpdateUserInfo();
        updateSlotInfo();
    }
    /// <summary>
    /// The cart position is read before UpdateInfoCart changes the hero data, and that position is
    /// what subscribers receive.
    /// </summary>
    public void UpdateInfoCart()
    {
        int pos = HeroesVariables.getPosBagId[InteractionNetwork.DataFromServer.hero.inBagId];
        HeroesVariables.UpdateInfoCart(InteractionNetwork.DataFromServer.hero);
        UpdateUserInfo();
        updateCartInfo(pos);
    }
    public void EventUpdateCart(int posMassive)
    {
        updateCartInfo(posMassive);
    }
    public void UpdateAvatar(int number)
    {
        GameVariables.variables.Avatar = number;
        string avatarSprite = "Avatar_big_" + GameVariables.variables.Avatar;
        spriteAvatar.spriteName = avatarSprite;
        buttonAvatar.normalSprite = avatarSprite;
    }

    public void UpdateUserInfo()
    {
        GameVariables.variables.PlayerDataInit(InteractionNetwork.DataFromServer.user);
        updatePlayerInfo();
        UpdateGeneralData();
    }

    /// <summary>
    /// Opens the pre-battle window, initialises the collections view and opens the library window
    /// with 0.05 s waits between them, so each step runs on a later frame.
    /// </summary>
    private IEnumerator ResetWindows()
    {
        PreBattleWindowObj.SetActive(true);
        yield return new WaitForSeconds(0.05f);
        collectionsInfoComponent.InitData();

        yield return new WaitForSeconds(0.05f);
        libraryWindow.SetActive(true);
    }
    #endregion
    #region Conditions
    /// <summary>
    /// Write-only; the heartbeat in Update clears IsCheck when it sends "connect" and shows the
    /// disconnect window if nothing has set it back to true by the next check.
    /// </summary>
    public bool CheckServer
    {
        set { IsCheck = value; }
    }
    public GameObject backgroundNormal;
    public GameObject backgroundMobile;
    public InteractionNetwork Server
    {
        get
        {
            return server;
        }
    }
    public static string namePlayer
    {
        get
        {
            return login;
        }
    }
    public bool IsSearchGame
    {
        get
        {
            return IsStartSearch;
        }
    }
    public bool isCheckLogin
    {
        get
        {
            return IsCheckLogin;
        }
        set
        {
            IsCheckLogin = value;
        }
    }
    /// <summary>
    /// Setting this true also sets InitServer for good, which lets ReconnectToNewServer switch
    /// servers at once; Update consumes the true value once and clears it.
    /// </summary>
    public bool InitMenu
    {
        get
        {
            return initMenu;
        }
        set
        {
            initMenu = value;
            if (initMenu) InitServer = true;
        }
    }

    /// <summary>
    /// Setting this also restarts the stall timer, so the next frame does not count the time
    /// already spent.
    /// </summary>
    public bool IsPay
    {
        get
        {
            return isPay;
        }
        set
        {
            isPay = value;
            fixedTime = DateTime.Now.ToFileTime();
        }
    }
    #endregion
    #region ExternalData
    public CollectionsInfo collectionsInfoComponent;
    #endregion
    #region InternalData
    /// <summary>
    /// Set in Awake to the latest menu instance so other components can reach it.
    /// </summary>
    public static Menu component;

    /// <summary>
    /// Static, so it is reset in Start to drop a search state left from an earlier scene.
    /// </summary>
    public static bool IsStartSearch = false;

    private bool initMenu;
    private bool InitServer;

    private int port;

    private string ip;

    private string registrLogin;
    private string saveNewLogin;
    /// <summary>
    /// Static, so the credentials in use survive a reload of the menu scene.
    /// </summary>
    private static string login = string.Empty;
    private static string password = string.Empty;

    public UIInput inputLogin;

    private GameObject objectShutdown;

    private InteractionNetwork server;
    private Coroutine checkLogin;

    /// <summary>
    /// Starts true so the very first heartbeat check passes.
    /// </summary>
    private bool IsCheck = true;
    private bool IsConnect;
    private bool IsLogin;
    private bool IsSaveData;
    private bool StartCoroutineMusic;
    private bool IsCheckLogin;
    private bool isPay;

    //Audio
    private AudioSource sourceAlert;
    private AudioClip findMatch;
    private AudioClip clipOpenLibrary;
    private AudioClip clipOpenCurtain;
    private AudioClip clipCloseCurtain;
    private AudioClip clipOpenShop;

    private CheckLoginMessage messageCheck = new CheckLoginMessage();

    private AudioClip[] musicClip = new AudioClip[COUNT_LANGUAGE];

    private NGUIAnimWindow windowPreBattleAnim;
    private UILabel labelWarn;
    private UISprite spriteAvatar;

    [NonSerialized]
    public GameObject objectLabelNewLogin;

    public GameObject LoginWindow;
    public GameObject MainMenu;
    public GameObject BattleLoadContainer;
    public GameObject LeftCurtain, RightCurtain, LeftCurtainBattle, RightCurtainBattle;
    public GameObject libraryWindow;
    public GameObject PreBattleWindowObj;
    public GameObject findingBattle;
    public GameObject LoginContainer;
    public GameObject RegistrationStartContainer;
    public GameObject RegistrationDoneContainer;
    public GameObject windowConnect;
    public GameObject oldVersionWindow;
    public GameObject storeWindow;
    public GameObject settingsWindow;
    public GameObject premiumInfoObject;
    public GameObject windowPromo;
    public GameObject windowRecall;
    public GameObject objectSocialLeft;
    public GameObject objectSocialRight;

    public GameObject topWindowObject;

    public Transform buttonPromo;
    public Transform buttonTop;

    public NGUIAnimWindow loadWindow;
    public NGUIAnimWindow findGameWindow;
    public NGUIAnimWindow windowCancelOpponent;
    public NGUIAnimWindow windowServerShutdown;
    public NGUIAnimWindow windowThanksPay;
    public NGUIAnimWindow windowStopFindBattle;
    public NGUIAnimWindow windowServerUnavailable;
    public NGUIAnimWindow windowLoadMenu;
    public NGUIAnimWindow windowBanned;
    public NGUIAnimWindow windowTryAgain;
    public NGUIAnimWindow windowEmail;
    public NGUIAnimWindow windowNotAvailableFindBattle;

    public AudioSource effectSource;

    public UIInput loginField;
    public UIInput passwordField, passwordRegistrationField;

    public UILabel goldLabel;
    public UILabel silverLabel, labelLevel, nameLabel, loginLabel;
    public UILabel passwordLabel;
    public UILabel labelExp, labelRating;
    public UILabel labelTimer;
    public UILabel labelShutdown, labelPremium, labelBanned;
    public UILabel labelNewLogin, labelNameNewLogin;

    public UILocalize warningLocalize;

    public UISprite barExp;
    public UISprite barEnergy, darkBackground;

    public UIButton buttonAvatar;

    public string[] nameAtlas = new string[COUNT_LANGUAGE];
    public UIAtlas[] atlasesLaunguage = new UIAtlas[COUNT_LANGUAGE];
    public static Dictionary<string, UIAtlas> atlasLaunguage = new Dictionary<string, UIAtlas>();

    /// <summary>
    /// Seconds between heartbeat "connect" commands in Update.
    /// </summary>
    private float timeWaitServer = 25f;
    /// <summary>
    /// realtimeSinceStartup when the search began, for the search timer label and the "Find Game"
    /// timing.
    /// </summary>
    private float TimeFindGame;
    /// <summary>
    /// Starts at 0, so the first heartbeat is sent on the first Update with a connection.
    /// </summary>
    private float TimeCheckServer;

    /// <summary>
    /// Windows file time of the last frame, in 100 ns units; Update compares it with the clock to
    /// spot long gaps between frames.
    /// </summary>
    private long fixedTime;

    private CancelMessage messageCancelPre = new CancelMessage();
    #endregion
    #region AwakeAndStart
    /// <summary>
    /// Runs before Start: loads data and menu resources, creates the purchase event manager and
    /// analytics objects only if none exist yet, and decides whether stored credentials replace the
    /// static ones.
    /// </summary>
    void Awake()
	{
		Resources.UnloadUnusedAssets();
		DataFromJson.MainObject.LoadData();
		StaticResourcesComponent.LoadMenuResources();

		// Cancels notification 0 before scheduling it again, so at most one is pending; 7*24*3600
		// is seven days in seconds.
		LocalNotification.CancelNotification(0);
		LocalNotification.SendNotification(0, 7*24*3600, "Heroes of scene", Localization.Get("notificationAgain"), Color.white, true, false, true, string.Empty, LocalNotification.NotificationExecuteMode.Inexact);

		if (FindObjectOfType<OpenIABEventManager>() == null)
		{
            DontDestroyOnLoad(Instantiate(Resources.Load("Prefabs/EventManagerIAB") as GameObject));
		}
		component = this;
		// Back in the menu while logged in, the login in use stays, saved or not.
		if (!SavedVariables.variables.IsConnect)
		{
			login = DataSystem.GetVariable("NamesPlayer", string.Empty);
			password = DataSystem.GetVariable("PasswordPlayer", string.Empty);
		}
		// IsConnect in SavedVariables is true when the scene is reloaded with a live connection,
		// such as after a battle or OpponentCancelBattle.
		IsLogin = SavedVariables.variables.IsConnect;
		SavedVariables.variables.IsDuel = false;

		if (FindObjectOfType<AnalitycsSystemComponent>() == null)	
			Instantiate(Resources.Load("Prefabs/GameAnalytics") as GameObject);
        backgroundNormal.SetActive(false);
        backgroundMobile.SetActive(true);
    }

	/// <summary>
	/// Downloads the server settings synchronously; an empty or failed reply shows the retry window
	/// and disables this component, and "TechWork" shows the unavailable window instead. Otherwise
	/// it parses port and address, sets up the client, and either restores the logged-in menu or
	/// connects and waits for login.
	/// </summary>
	void Start()
	{
		WebClient client = new WebClient();

		string dataResult;

		try
		{
			dataResult = client.DownloadString("http://game.cardgame.example/servers1_2");
		}
		catch
		{
			dataResult = string.Empty;
		}
		if (dataResult.Length == 0)
		{
			windowTryAgain.WindowActivate();
			enabled = false;
			return;	
		}

		if (dataResult == "TechWork")
		{
			windowServerUnavailable.WindowActivate();
			enabled = false;
			return;
		}

		// portNumber keeps 300 only if the reply has no newline before its end.
		int dot = 0,
			portNumber = 300,
			octet = 0;

		bool IsPort = false;

		byte[] Ip = new byte[4] { 0, 0, 0, 0 };

		for (int j = 0; j < dataResult.Length; ++j)
		{
			if (!IsPort)
			{
				if (dataResult[j] == '=')
					dot = j+1;
				if (dataResult[j] == '\n')
				{
						portNumber = int.Parse(dataResult.Substring(dot, j - dot));
						IsPort = true;
				}
			}
			else
			{
					if (dataResult[j] == '=')
					dot = j+1;
					if (dataResult[j] == '.')
					{
						Ip[octet] = byte.Parse(dataResult.Substring(dot, j - dot));
						++octet;
						dot = j+1;
					}
					if (j == dataResult.Length - 1)
					{
						Ip[octet] = byte.Parse(dataResult.Substring(dot, j - dot +1));
						++octet;
						dot = j+1;
					}
			}
		}
		objectLabelNewLogin = labelNameNewLogin.gameObject;

		try
		{
			// The flag lives in SavedVariables, so the CSV is downloaded once and later menu loads
			// skip it; a failed download is only logged.
			if (!SavedVariables.variables.IsLoadLocalization)
				Localization.LoadCSV(client.DownloadData("http://game.cardgame.example/static/localization1_2.csv"), false);
			SavedVariables.variables.IsLoadLocalization = true;
		}
		catch
		{
			Debug.Log("Not load localization");
		}

		IsStartSearch = false;

		// On the first launch with no stored login, the registration window opens instead of the
		// login form.
		if (DataSystem.GetVariable("IsFirstLaunch", "True") == "True")
		{
			AnalitycsSystemComponent.MainComponent.LogEvent("Player Care", "Launch", "Complete");
			DataSystem.SetVariable("IsFirstLaunch", "False");
			if (login == string.Empty)
				ToRegistrationWindow();
		}

		objectShutdown = windowServerShutdown.gameObject;
		spriteAvatar = buttonAvatar.GetComponent<UISprite>();

		// Rebuilt from the inspector arrays on every Start; the names in nameAtlas must be
		// distinct or Add throws.
		atlasLaunguage = new Dictionary<string, UIAtlas>();
		for (byte i = 0; i < COUNT_LANGUAGE; ++i)
		{
			atlasLaunguage.Add(nameAtlas[i], atlasesLaunguage[i]);
		}

		passwordField.value = password;
		loginField.value = login;
		labelWarn = warningLocalize.GetComponent<UILabel>();
		server = new InteractionNetwork();
		// The parsed address and port are also kept in serverIp and serverPort so ResetConnection
		// can build a new client to the same server.
		server.SetDataServer(serverIp = Ip, serverPort = portNumber);

		// Logged in means the scene was reloaded with a live session: the socket from
		// SavedVariables is reused unless IsReconnect asks for a fresh connection, and the menu
		// opens at once behind the battle curtains, which play open.
		if (IsLogin)
		{
			if (SavedVariables.variables.IsReconnect)
			{ 
				IsConnect = server.ConnectServer();
				SavedVariables.variables.IsReconnect = false;
			}
			else
				IsConnect = true;
			server.ClientServer = SavedVariables.variables.Server;

			LoginWindow.SetActive(false);
			MainMenu.SetActive(true);
			ResetInformation();

			RightCurtain.GetComponent<UISprite>().spriteName = LeftCurtain.GetComponent<UISprite>().spriteName = "new_0001";

			server.OnesCommandSend("old_messages");
			server.OnesCommandSend("top_rating");

			BattleLoadContainer.SetActive(true);
			loadWindow.WindowClose();
			effectSource.clip = clipOpenCurtain;
			effectSource.Play();
			LeftCurtainBattle.SendMessage("PlayAnim", "Open");
			RightCurtainBattle.SendMessage("PlayAnim", "Open");
			StartCoroutine(CloseWindowLoad());

			// Asks for an e-mail once the player is past level 1, has none set and has not set one
			// on this device.
			if (GameVariables.variables.Level > 1 && GameVariables.variables.Email == string.Empty && DataSystem.GetVariable("EmailSet", "False") == "False")
			{
				windowEmail.WindowActivate();
			}
		}
		else
		{
			IsConnect = server.ConnectServer();
		}

		if (!IsConnect)
			windowConnect.SetActive(true);
		LabelLogin();
		LabelPassword();

		windowPreBattleAnim = PreBattleWindowObj.GetComponent<NGUIAnimWindow>();
		sourceAlert = GameObject.Find("Alerts").GetComponent<AudioSource>();
		findMatch = Resources.Load("Music/Menu/fight_match_01") as AudioClip;
		clipOpenShop = Resources.Load("Music/Menu/Shop_enter") as AudioClip;
		clipOpenCurtain = Resources.Load("Music/Menu/Curtain_open") as AudioClip;
		clipOpenLibrary = Resources.Load("Music/Menu/Library_window_pop_up") as AudioClip;
		clipCloseCurtain = Resources.Load("Music/Menu/Curtain_close") as AudioClip;
		musicClip[0] = Resources.Load("Music/MenuSound") as AudioClip;
		musicClip[1] = Resources.Load("Music/MenuSound1") as AudioClip;
		SettingsModule.musicSource.clip = musicClip[0];
		SettingsModule.musicSource.Play();

		StartCoroutine(UpdateExtra());

		AnalitycsSystemComponent.MainComponent.LogScreen("Menu");

		fixedTime = DateTime.Now.ToFileTime();
		Screen.sleepTimeout = -1;

		// Shows a video ad after more than 2 battles or above level 3, only to logged-in players
		// without premium. IsPay becoming true then turns off the 30-second stall check in Update
		// while the video runs.
		if (DataSystem.GetIntVariable("CountBattlesToAds", 0) > 2 || GameVariables.variables.Level > 3)
        {
			if (IsLogin && GameVariables.variables.EndPremium <= 0)
			{
				AdvertisingComponent.component.ShowVideo();
				server.OnesCommandSend("connect");
				IsPay = true;
			}
		}

				
	}

	/// <summary>
	/// Pumps the network client, runs the heartbeat and stall checks, and finishes the menu opening
	/// requested through InitMenu.
	/// </summary>
	void Update()
	{
		if (IsConnect)
		{
			server.UpdateServer();

			if (TimeCheckServer < Time.realtimeSinceStartup)
			{
				// A heartbeat is missed when no reply set IsCheck since the last send or the
				// socket is gone; the next check is then pushed 1000 s ahead so the window and log
				// are not repeated every frame.
				if (!IsCheck || server.ClientServer == null || !server.ClientServer.Connected)
				{
					windowConnect.SetActive(true);
					AnalitycsSystemComponent.MainComponent.LogScreen("Disconnect Window");
					TimeCheckServer = Time.realtimeSinceStartup + 1000;
					return;
				}
				IsCheck = false;
				server.OnesCommandSend("connect");
				TimeCheckServer = Time.realtimeSinceStartup + timeWaitServer;
			}
		}

		// ToFileTime counts 100 ns units, so dividing by 10,000,000 gives seconds; a gap of more
		// than 30 s since the last frame, such as the app being suspended, counts as a lost
		// connection unless IsPay is set, and the component stops updating.
		if ((DateTime.Now.ToFileTime() - fixedTime) / 10000000 > 30 && !isPay)
		{
			windowConnect.SetActive(true);
			AnalitycsSystemComponent.MainComponent.LogScreen("Disconnect Window");
			TimeCheckServer = Time.realtimeSinceStartup + 1000;
			enabled = false;
			return;
		}
		fixedTime = DateTime.Now.ToFileTime();
        if (InitMenu)
        {
            MainMenu.SetActive(true);

            CurtainsState("Open");
            if (eventLogin != null)
                eventLogin();
            AnalitycsSystemComponent.MainComponent.StartSession();
            InitMenu = false;
        }
    }

	/// <summary>
	/// Writes stored data and closes the live socket, if any, before the app exits.
	/// </summary>
	void OnApplicationQuit()
	{
		DataSystem.WriteData();

		if (IsConnect && server.ClientServer != null && server.ClientServer.Connected)
		{
			server.ClientServer.GetStream().Close();
			server.ClientServer.Close();
			server.ClientServer = null;	
		}
	}

	public void ContinueReading()
	{
		Application.OpenURL("http://www.cardgame.example/tou.php");
	}
	public void GoToSite()
	{
		Application.OpenURL("http://www.cardgame.example");
		Application.Quit();
	}

	/// <summary>
	/// Restarts the heartbeat: sends "connect" now and gives the reply a full 25 s before the next
	/// check.
	/// </summary>
	public void AdvertReset()
	{
		IsCheck = false;
		TimeCheckServer = Time.realtimeSinceStartup + timeWaitServer;
		server.OnesCommandSend("connect");	
	}

	/// <summary>
	/// Drops the session: closes the socket saved from a battle or else the current one, resets the
	/// static stores and reloads the menu scene as logged out.
	/// </summary>
	public void ReloadGame()
	{
		SavedVariables.variables.IsConnect = false;
		if (SavedVariables.variables.Server != null)
		{
			SavedVariables.variables.Server.Close();
			SavedVariables.variables.Server = null;
		}
		else if (server.ClientServer != null)
		{
			server.ClientServer.Close();
			server.ClientServer = null;	
		}
		SavedVariables.NewVariables();
		HeroesVariables.InitVariables();
		GameVariables.NewVariables();
		InitMenu = false;
        ButtonsSection.component.DisposePaySystem();
		SceneManager.LoadScene("Menu");
	}

	/// <summary>
	/// Unlike ReloadGame, the stores and socket are reset only when a session was kept in
	/// SavedVariables; the scene is reloaded either way.
	/// </summary>
	public void TryAgain()
	{
		if (SavedVariables.variables.IsConnect)
		{
			SavedVariables.NewVariables();
			HeroesVariables.InitVariables();
			GameVariables.NewVariables();
			if (SavedVariables.variables.Server != null)
			{
				SavedVariables.variables.Server.Close();
				SavedVariables.variables.Server = null;
			}
			else if (server.ClientServer != null)
			{
				server.ClientServer.Close();
				server.ClientServer = null;	
			}
		}
        ButtonsSection.component.DisposePaySystem();
        SceneManager.LoadScene("Menu");
	}

	/// <summary>
	/// timeToEndBan is parsed as seconds and shown in the largest unit that is at least 1: 7200
	/// gives 120 minutes, which is 2 hours, so hours are shown. Integer division drops the
	/// remainder, and non-numeric text makes long.Parse throw.
	/// </summary>
	public void BannedAccount(string timeToEndBan)
	{
		windowBanned.WindowActivate();
		string str;
		long TimeToEndBan = long.Parse(timeToEndBan);
		TimeToEndBan = TimeToEndBan/60;
		if (TimeToEndBan/60 < 1)
		{
			str = Localization.Get("bannedAccount") + " " + TimeToEndBan + " " + Localization.Get("minutesSymbol") + ".";
		}
		else
		{
			TimeToEndBan = TimeToEndBan/60;
			if (TimeToEndBan/24 < 1)
			{
				str = Localization.Get("bannedAccount") + " " + TimeToEndBan + " " + Localization.Get("hoursSymbol") + ".";	
			}
			else
			{
				TimeToEndBan = TimeToEndBan/24;
				str = Localization.Get("bannedAccount") + " " + TimeToEndBan + " " + Localization.Get("daysSymbol") + ".";	
			}
		}
		labelBanned.text = str;
		
	}

	/// <summary>
	/// Same unit choice as BannedAccount, but the text goes to the chat as a system message instead
	/// of a window.
	/// </summary>
	public void BannedChat(string timeToEndBan)
	{

		long TimeToEndBan = long.Parse(timeToEndBan);
		TimeToEndBan = TimeToEndBan/60;
		string str = string.Empty;
		if (TimeToEndBan/60 < 1)
		{
			str = "System: " + Localization.Get("bannedChat") + " " + TimeToEndBan + " " + Localization.Get("minutesSymbol") + ".";
			ChatComponent.component.NewMessage(str);
			return;

		}
		else
		{
			TimeToEndBan = TimeToEndBan/60;
			if (TimeToEndBan/24 < 1)
			{
				str = "System: " + Localization.Get("bannedChat") + " " + TimeToEndBan + " " + Localization.Get("hoursSymbol") + ".";
				ChatComponent.component.NewMessage(str);
			}
			else
			{
				TimeToEndBan = TimeToEndBan/24;
				str = "System: " + Localization.Get("bannedChat") + " " +TimeToEndBan + " " + Localization.Get("daysSymbol") + ".";
				ChatComponent.component.NewMessage(str);
			}
		}
	}

	/// <summary>
	/// Logs in with the credentials set by Registration; on failure it returns and leaves the login
	/// window open. On success the credentials are always stored, whatever the save toggle says.
	/// </summary>
	public void RegistrationComplete()
	{
		IsLogin = server.Connect(login, password);
        if (IsLogin)
        {
            server.OnesCommandSend("hello");
            server.OnesCommandSend("get_all_decks");
            server.OnesCommandSend("old_messages");
            server.OnesCommandSend("top_rating");
        }
		else
			return;

		LoginWindow.SetActive(false);
		windowLoadMenu.WindowActivate();

        DataSystem.SetVariable("NamesPlayer", login);
		DataSystem.SetVariable("PasswordPlayer", password);
		
		if (DataSystem.GetVariable("IsFirstRegistr", "True") == "True")
		{
      
			AnalitycsSystemComponent.MainComponent.LogEvent("Player Care", "Registration", "Complete");
			AnalitycsSystemComponent.MainComponent.LogEvent("Player Care", "Training Start", "Start");
			DataSystem.SetVariable("IsFirstRegistr", "False");
		}

	}

	/// <summary>
	/// While logged in and before the menu has been initialised, the switch is retried every 2.5 s
	/// through UpdateNewServer until InitMenu has set InitServer.
	/// </summary>
	public void ReconnectToNewServer(string IP, int PORT)
	{
		if (InitServer || !IsLogin)
		{
			if (server.ClientServer != null)
			{
				server.ClientServer.GetStream().Close();
				server.ClientServer.Close();
				server.ClientServer = new TcpClient();
			}
			server.SetDataServer(serverIp = IPAddress.Parse(IP).GetAddressBytes(), serverPort = PORT);
			// The login in use, also when it was not saved.
			server.Connect(login, password);
		}
		else
		{
			ip = IP;
			port = PORT;
			StartCoroutine(UpdateNewServer());
		}
	}

	private IEnumerator UpdateNewServer() {
		yield return new WaitForSeconds(2.5f);
		ReconnectToNewServer(ip, port);
	}

	public void ChangeLoginField()
	{
		loginLabel.enabled = false;
	}
	
	public void ChangePasswordField()
	{
		passwordLabel.enabled = false;
	}

	public void ChangeRegistrationLogin()
	{
		IsCheckLogin = false;
		registrLogin = UIInput.current.value;
		messageCheck.login = registrLogin;
	}

	/// <summary>
	/// Stores a login offered by the server and shows it, underlined, for SetNewLogin to adopt.
	/// </summary>
	public void CheckedLogin(string newLogin)
	{
		saveNewLogin = newLogin;
		labelNewLogin.enabled = true;

		objectLabelNewLogin.SetActive(true);

		labelNameNewLogin.text = "[u]" + newLogin + "[/u]";
	}

	public void SetNewLogin()
	{
		inputLogin.value = registrLogin = saveNewLogin;
		messageCheck.login = registrLogin;

		IsCheckLogin = true;
	}

	/// <summary>
	/// Shows the placeholder label only while the login field is empty and the login container is
	/// visible.
	/// </summary>
	public void LabelLogin()
	{
		if (LoginContainer.activeInHierarchy)
		{
			if (loginLabel.enabled)
			{
				if (loginField.value != string.Empty)
				{
					loginLabel.enabled = false;
				}
			}
			else
			{
				if (loginField.value == string.Empty)
				{
					loginLabel.enabled = true;
				}
			}
		}
	}

	public void LabelPassword()
	{
		if (LoginContainer.activeInHierarchy)
		{
			if (passwordLabel.enabled)
			{
				if (passwordField.value != string.Empty)
				{
					passwordLabel.enabled = false;
				}
			}
			else
			{
				if (passwordField.value == string.Empty)
				{
					passwordLabel.enabled = true;
				}
			}
		}
	}

	/// <summary>
	/// The hide coroutine starts only when the label was hidden, so a new warning within 5 s
	/// replaces the text but does not extend the time shown.
	/// </summary>
	public void SetRegistrWarning(string warning)
	{
		if (!labelWarn.enabled)
		{
			StartCoroutine("HideData");	
		}
		labelWarn.enabled = true;
		
		warningLocalize.key = warning;
		warningLocalize.OnLocalize();
	}

	IEnumerator HideData()
	{
		yield return new WaitForSeconds(5f);
		labelWarn.enabled = false;
	}

	/// <summary>
	/// delay is in milliseconds: 150,000 shows "2 minutes"; 45,000 is 0.75 minutes and shows "45
	/// seconds". Exactly 60,000 is not above 1 and shows "60 seconds".
	/// </summary>
	public void ServerShutdown(int delay)
	{
		if (!objectShutdown.activeInHierarchy)
			windowServerShutdown.WindowActivate();
		float minutes = ((float)delay)/1000;
		minutes /= 60;
		if (minutes > 1)
			labelShutdown.text = Localization.Get("serverClose") + " " + ((int)minutes) + " " + Localization.Get("minutes");
		else
			labelShutdown.text = Localization.Get("serverClose") + " " + ((int)(minutes*60)) + " " + Localization.Get("seconds");
	}

	public void TurnFindBattleWindow()
	{
		findingBattle.SetActive(true);
		findGameWindow.WindowClose();
	}

	public void ActiveFindBattleWindow()
	{
		findingBattle.SetActive(false);
		findGameWindow.WindowActivate();
	}

	/// <summary>
	/// Starts a search with FindParty, passing 2 during training and 1 otherwise, and moves
	/// straight to the pre-battle window; during a multiplayer search it only offers to stop that
	/// search.
	/// </summary>
	public void SingleBattle()
	{
		if (!IsStartSearch)
		{
			server.FindParty(true, TrainingComponent.isTraining ? 2 : 1);

			MainMenu.SetActive(false);
			CurtainsState("Close");
			SavedVariables.variables.IsTrain = true;
			windowPreBattleAnim.WindowActivate();

			findingBattle.SetActive(false);
			IsStartSearch = false;
			if (eventFindBattle != null)
				eventFindBattle();
		}
		else
		{
			windowStopFindBattle.WindowActivate();
		}
	}

	public void SingleBattleError()
	{
		AnalitycsSystemComponent.MainComponent.LogScreen("Menu");
		MainMenu.SetActive(true);
		CurtainsState("Open");
		windowPreBattleAnim.WindowClose();
	}

	public void MultyBattle()
	{
		if (!IsStartSearch)
		{
			server.FindParty(false);
		}
	}

    public void ConfirmFindBattleTrain()
    {
        if (!windowPreBattleAnim.gameObject.activeInHierarchy)
            windowPreBattleAnim.gameObject.SetActive(true);
    }
	/// <summary>
	/// Marks the search as running and starts the timer shown by UpdateExtra.
	/// </summary>
	public void ConfirmFindBattle()
	{
		AnalitycsSystemComponent.MainComponent.LogScreen("Find Battle");
		findGameWindow.WindowActivate();
		IsStartSearch = true;
		TimeFindGame = Time.realtimeSinceStartup;
    }

	public void FindBattleNotAvailable()
	{
		windowNotAvailableFindBattle.WindowActivate();
	}

    /// <summary>
    /// Called when an opponent is found: closes every menu window, hands over to PreBattleWindow,
    /// ends the search state and logs how long the search took in milliseconds.
    /// </summary>
    public void MultyBattleActive()
	{
		windowPreBattleAnim.WindowActivate();
		MainMenu.SetActive(false);
		libraryWindow.SetActive(false);
		settingsWindow.SetActive(false);
		storeWindow.SetActive(false);
		topWindowObject.SetActive(false);
		if (windowBanned.gameObject.activeInHierarchy)
			windowBanned.WindowClose();
		if (windowServerShutdown.gameObject.activeInHierarchy)
			windowServerShutdown.WindowClose();
		windowPromo.SetActive(false);
		windowRecall.SetActive(false);
		CurtainsState("Close");
		findingBattle.SetActive(false);
        PreBattleWindow.component.MultyBattleActive();

        IsStartSearch = false;
		if (eventFindBattle != null)
			eventFindBattle();	
		sourceAlert.clip = findMatch;
		sourceAlert.Play();
		if (findGameWindow.gameObject.activeInHierarchy)
			findGameWindow.WindowClose();

		AnalitycsSystemComponent.MainComponent.LogTiming("Time SR", (long)((Time.realtimeSinceStartup - TimeFindGame) * 1000f), "Find Game");
	}

	public void VersionGameIsOld()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_APP_ID&referrer=utm_source%3Dsite%26utm_medium%3Dsite");
	}

	public void CancelFindGame()
	{
		server.OnesCommandSend("cancelPlayRequest");
	}

	public void StopFindBattle()
	{
        AnalitycsSystemComponent.MainComponent.LogScreen("Menu");
        findingBattle.SetActive(false);

		if (findGameWindow.gameObject.activeInHierarchy)
			findGameWindow.WindowClose();
		
		IsStartSearch = false;
		if (eventFindBattle != null)
			eventFindBattle();

        CloseWindow();
    }
    private static int currentPosition = 0;
    private byte[] serverIp;
    private int serverPort;
    public void SendReadyForBattle()
	{
        server.ReadyForBattle();
	}

	public void VersionValidate()
	{
		oldVersionWindow.SetActive(true);
	}

	/// <summary>
	/// Keeps the socket in SavedVariables so the battle scene and the next menu load can reuse it
	/// instead of reconnecting.
	/// </summary>
	public void StartBattle()
	{
		SavedVariables.variables.Server = server.ClientServer;
		BattleLoadContainer.SetActive(true);
		loadWindow.WindowActivate();
		effectSource.clip = clipCloseCurtain;
		effectSource.Play();
		LeftCurtainBattle.SendMessage("PlayAnim", "Close");
		RightCurtainBattle.SendMessage("PlayAnim", "Close");
		if (eventStartBattle != null)
			eventStartBattle();
		StartCoroutine(BattleActive());
	}

	/// <summary>
	/// Sends a heartbeat, gives the curtain animation a second, saves data and then loads the
	/// battle scene.
	/// </summary>
	IEnumerator BattleActive()
	{
		server.OnesCommandSend("connect");
		yield return new WaitForSeconds(1f);
		DataSystem.WriteData();
        ButtonsSection.component.DisposePaySystem();
        SceneManager.LoadSceneAsync("WarScene");
    }

	IEnumerator CloseWindowLoad()
	{
		yield return new WaitForSeconds(1f);
		BattleLoadContainer.SetActive(false);
	}

	public void ExitSingleBattle()
	{
		CurtainsState("Open");
		MainMenu.SetActive(true);
		darkBackground.enabled = false;
	}

	/// <summary>
	/// Reads the remember-me toggle; ConnectToServer stores or blanks the credentials from it.
	/// </summary>
	public void SaveData()
	{
		IsSaveData = UIToggle.current.value;
	}

	/// <summary>
	/// Stored credentials follow the toggle whether or not the login succeeds; the login window
	/// closes only on success.
	/// </summary>
	public void ConnectToServer()
	{
        password = passwordField.value;
        login = loginField.value;
        
        IsLogin = server.Connect(login, password);
        if (IsSaveData)
		{

			DataSystem.SetVariable("NamesPlayer", login);
			DataSystem.SetVariable("PasswordPlayer", password);
		}
		else
		{
			DataSystem.SetVariable("NamesPlayer", string.Empty);
			DataSystem.SetVariable("PasswordPlayer", string.Empty);
		}
		if (IsLogin)
		{
			server.OnesCommandSend("hello");
			server.OnesCommandSend("get_all_decks");

			server.OnesCommandSend("old_messages");
			server.OnesCommandSend("top_rating");

			LoginWindow.SetActive(false);
			windowLoadMenu.WindowActivate();
			if (DataSystem.GetVariable("IsFirstRegistr", "True") == "True")
			{
				AnalitycsSystemComponent.MainComponent.LogEvent("Player Care", "Registration", "Complete");
				DataSystem.SetVariable("IsFirstRegistr", "False");
			}

			AnalitycsSystemComponent.MainComponent.LogEvent("Standart Event", "Login", "Start");
		}
	}

	public void Registration()
	{
		login = registrLogin;
		password = passwordRegistrationField.value;
		SendOnServer(new RegistrMessage(login, password, "login_password"));
	}

	public void ToLoginWindow()
	{
		LoginContainer.SetActive(true);
		RegistrationStartContainer.SetActive(false);
		LabelLogin();
		LabelPassword();
	}

	public void ToRegistrationWindow()
	{
		LoginContainer.SetActive(false);
		RegistrationDoneContainer.SetActive(false);
		RegistrationStartContainer.SetActive(true);
		IsCheckLogin = false;
		LabelLogin();
		LabelPassword();
		
	}

	public void ToBackRegistr()
	{
		LoginContainer.SetActive(false);
		RegistrationDoneContainer.SetActive(false);
		RegistrationStartContainer.SetActive(true);
		IsCheckLogin = true;
		LabelLogin();
		LabelPassword();
	}

	/// <summary>
	/// Needs a checked login: when unchecked it sends the check message and reads the result from
	/// server.IsValidLogin, and stays on the first step if the login is rejected.
	/// </summary>
	public void ToDoneRegistrationWindow()
	{

		if (!IsCheckLogin) 
		{
			SendOnServer(messageCheck);
	
			IsCheckLogin = server.IsValidLogin();	
		}
		if (!IsCheckLogin) return;

		RegistrationDoneContainer.SetActive(true);
		RegistrationStartContainer.SetActive(false);

	}

	/// <summary>
	/// Asks the server to cancel the pre-battle for the room kept in SavedVariables.
	/// </summary>
	public void CancelPreBattle()
	{
		AnalitycsSystemComponent.MainComponent.LogScreen("Menu");
		messageCancelPre.room = SavedVariables.variables.Room;
		server.SendOnServer(messageCancelPre);
	}

	/// <summary>
	/// Acts only while the pre-battle window is open. The first time on a device, it marks
	/// "IsTraining" and reloads the menu while keeping the session, so Awake keeps the login and
	/// Start takes the logged-in path.
	/// </summary>
	public void OpponentCancelBattle()
	{
		AnalitycsSystemComponent.MainComponent.LogScreen("Menu");
		if (windowPreBattleAnim.openState && PreBattleWindowObj.activeInHierarchy)
		{
			windowPreBattleAnim.WindowClose();
			windowCancelOpponent.WindowActivate();
			CloseLibrary();
            if (DataSystem.GetVariable("IsTraining", "False") != "True")
            {
                DataSystem.SetVariable("IsTraining", "True");
                SavedVariables.variables.IsConnect = true;
                SavedVariables.variables.Server = server.ClientServer;
                ButtonsSection.component.DisposePaySystem();
                SceneManager.LoadScene("Menu");
            }
		}
	}


	public void OpenLibrary()
	{
		CurtainsState("Close");
		MainMenu.SetActive(false);

		effectSource.clip = clipOpenLibrary;
		effectSource.Play();
	}

	public void CloseLibrary()
	{
		CurtainsState("Open");
		MainMenu.SetActive(true);
		AnalitycsSystemComponent.MainComponent.LogScreen("Menu");
		darkBackground.enabled = false;
	}
	public void OpenWindow()
	{
		MainMenu.SetActive(false);
		darkBackground.enabled = true;	
	}

	public void CloseWindow()
	{
		MainMenu.SetActive(true);
		darkBackground.enabled = false;
        AnalitycsSystemComponent.MainComponent.LogScreen("Menu");
    }

	public void OpenShop()
	{
		effectSource.clip = clipOpenShop;
		effectSource.Play();
	}

    private void OnApplicationFocus(bool focusStatus)
    {
        
    }


    /// <summary>
    /// Any command other than "Open" closes the curtains and hides the social panels.
    /// </summary>
    void CurtainsState(string command)
	{
		if (command == "Open")
		{
			effectSource.clip = clipOpenCurtain;
			objectSocialLeft.SetActive(true);
			objectSocialRight.SetActive(true);
		}
		else
		{
			effectSource.clip = clipCloseCurtain;
			objectSocialLeft.SetActive(false);
			objectSocialRight.SetActive(false);
		}
		effectSource.Play();
		LeftCurtain.SendMessage("PlayAnim", command);
		RightCurtain.SendMessage("PlayAnim", command);
	}
	
	public void SendOnServer(object message)
	{
		server.SendOnServer(message);
	}

	/// <summary>
	/// Drops the current connection and all running coroutines, resets the static stores and builds
	/// a new client to the address and port parsed in Start.
	/// </summary>
	private void ResetConnection()
	{
		IsCheck = true;

		SavedVariables.variables.IsConnect = false;
		IsConnect = false;

		StopAllCoroutines();

		if (SavedVariables.variables.Server != null)
		{
			SavedVariables.variables.Server.Close();
			SavedVariables.variables.Server = null;
		}
		else if (server.ClientServer != null)
		{
			server.ClientServer.Close();
			server.ClientServer = null;
		}


		SavedVariables.NewVariables();
		HeroesVariables.InitVariables();
		GameVariables.NewVariables();
		server = new InteractionNetwork();
		server.SetDataServer(serverIp, serverPort);

		IsConnect = server.ConnectServer();
	}

	/// <summary>
	/// After 5 s switches between the two menu tracks and allows UpdateExtra to schedule the next
	/// switch.
	/// </summary>
	IEnumerator startMusic()
	{
		yield return new WaitForSeconds(5f);
		SettingsModule.musicSource.clip = SettingsModule.musicSource.clip == musicClip[0] ? musicClip[1] : musicClip[0];
		SettingsModule.musicSource.Play();
		StartCoroutineMusic = false;
	}

	/// <summary>
	/// Runs for the life of the component every 0.5 s: restarts music when it stops, with
	/// StartCoroutineMusic preventing a second pending switch, and shows whole seconds of search
	/// time while a search runs.
	/// </summary>
	IEnumerator UpdateExtra()
	{
		while (true)
		{
			if (!SettingsModule.musicSource.isPlaying && !StartCoroutineMusic)
			{
				StartCoroutineMusic = true;
				StartCoroutine(startMusic());
			}

			if (IsStartSearch)
				labelTimer.text = ((int)(Time.realtimeSinceStartup - TimeFindGame)).ToString();
			yield return new WaitForSeconds(0.5f);
		}
	}
	#endregion
}
