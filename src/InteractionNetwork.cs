/*
 * Runs the client side of a JSON-over-TCP protocol. Outgoing objects are serialized with LitJson,
 * ended with a zero byte and written to one TcpClient stream. Incoming bytes are gathered one at a
 * time until a zero byte ends a message. Connect and IsValidLogin block, polling the socket until
 * a reply arrives or a short timeout passes, while UpdateServer is polled repeatedly and handles
 * at most one complete message per call. Each parsed reply is stored in the static dataFromServer,
 * which the private handlers then read, and replies are routed by their _op and _status fields to
 * menu and window components.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using LitJson;
using UnityEngine;

public class InteractionNetwork
{
	private const string CURRENT_VERSION = "1.3";

	/// <summary>
	/// Endpoint used by ConnectServer; SetDataServer replaces both values, which only matters for a
	/// later successful connect.
	/// </summary>
	private int PORT = 30005;

	private byte[] IP = new byte[4] { 203, 0, 113, 1 };

	private static LoginClass loginMessage;

	/// <summary>
	/// Filled between initCombat and the ready send: InitBattle clears its heroes and sets its
	/// room, ReadyForBattle sends it, and StartBattle hands its hero list on.
	/// </summary>
	private static SelectHeroesMessage messageReady = new SelectHeroesMessage();

	/// <summary>
	/// Static and shared by every instance; overwritten by each message that UpdateServer or
	/// IsValidLogin parses, so handlers must read it before the next parse.
	/// </summary>
	private static allDataServer dataFromServer = new allDataServer();

	private TcpClient GeneralServer;

	private NetworkStream stream;

	/// <summary>
	/// One-byte buffer: the socket is read a byte at a time so that the zero terminator is seen as
	/// soon as it arrives.
	/// </summary>
	private byte[] dataRead = new byte[1];

	private byte[] dataWrite;

	/// <summary>
	/// True while Connect waits for the login reply; UpdateServer stops reading while it is set, so
	/// the reply's bytes are not taken by the wrong loop.
	/// </summary>
	private bool IsLogin;

	private bool IsStartBattle;

	private string JsonMessageWrite;

	private string JsonMessageRead;

	/// <summary>
	/// Bytes of the message in progress, shared by all three read loops and kept across
	/// UpdateServer calls, so a message split over several calls is joined.
	/// </summary>
	private List<byte> allReadByte = new List<byte>();

	private Menu menu;

	private ChatComponent componentChat;

	/// <summary>
	/// Timeout in the read loops' units, OADate days times 100000: one unit is 86400 s / 100000 =
	/// 0.864 s, so 5 units is about 4.3 s.
	/// </summary>
	private float waitServer = 5f;

	/// <summary>
	/// Reused outgoing objects: fields set for one send stay set for the next.
	/// </summary>
	private FindBattle findBattle = new FindBattle();

	private Login login = new Login();

	private ConnectMessage connection = new ConnectMessage();

	public static allDataServer DataFromServer => dataFromServer;

	public static LoginClass LoginMessage => loginMessage;

	public static SelectHeroesMessage ReadyMessage => messageReady;

	public TcpClient ClientServer
	{
		get
		{
			return GeneralServer;
		}
		// The stream is taken only if the assigned client is already connected; otherwise stream
		// keeps its previous value.
		set
		{
			GeneralServer = value;
			if (GeneralServer != null && GeneralServer.Connected)
			{
				stream = GeneralServer.GetStream();
			}
		}
	}

	public InteractionNetwork()
	{
		// Needs a main camera; the Menu and ChatComponent found on it are used by most handlers.
		GeneralServer = new TcpClient();
		menu = Camera.main.GetComponent<Menu>();
		componentChat = Camera.main.GetComponent<ChatComponent>();
	}

	public void SetDataServer(byte[] ip, int port)
	{
		IP = ip;
		PORT = port;
	}

	/// <summary>
	/// Connects only when not yet connected; an exception from Connect turns into false rather than
	/// propagating, and the stream is taken only after a successful connect.
	/// </summary>
	public bool ConnectServer()
	{
		if (!GeneralServer.Connected)
		{
			try
			{
				GeneralServer.Connect(new IPAddress(IP), PORT);
			}
			catch
			{
				return false;
			}
			stream = GeneralServer.GetStream();
		}
		return GeneralServer.Connected;
	}

	/// <summary>
	/// Sends a login_password ConnectMessage, then spins on the calling thread until the first
	/// zero-terminated reply or the timeout. Returns true only for status 200, storing the uid;
	/// known error statuses show a warning, 478 shows a ban, and unknown statuses just return
	/// false.
	/// </summary>
	public bool Connect(string userLogin, string password)
	{
		connection.login = userLogin;
		connection.password_or_token = password;
		connection.type = "login_password";
		if (!ConnectServer())
		{
			return false;
		}
		if (GeneralServer.Connected)
		{
			IsLogin = true;
			connection.lng = LanguageToString.GetCountryID();
			SendOnServer(connection);
			// Start time is scaled the same way as in the loop check, e.g. a difference above 5
			// after about 4.4 s ends the wait with the serverNoteRequest warning.
			double startTime = DateTime.Now.ToOADate();
			startTime *= 100000.0;
			while (true)
			{
				if (DateTime.Now.ToOADate() * 100000.0 - startTime > waitServer)
				{
					IsLogin = false;
					menu.SetRegistrWarning("serverNoteRequest");
					return false;
				}
				// Drains what is available; when nothing is, the outer loop spins and checks the
				// clock again.
				while (ClientServer.Available != 0)
				{
					stream.Read(dataRead, 0, dataRead.Length);
					// A zero byte ends a message: it is not added to the buffer, and the bytes
					// gathered so far are decoded as UTF-8 and parsed.
					if (dataRead[0] == 0)
					{
						JsonMessageRead = Encoding.UTF8.GetString(allReadByte.ToArray());
						allReadByte.Clear();
						loginMessage = JsonMapper.ToObject<LoginClass>(JsonMessageRead);
						// Cleared before status handling, so UpdateServer can read again whether
						// the login succeeded or not.
						IsLogin = false;
						if (loginMessage != null)
						{
							if (loginMessage._status == 200)
							{
								GameVariables.variables.uID = loginMessage.uid;
								return true;
							}
							if (loginMessage._status == 495)
							{
								menu.SetRegistrWarning("userLogined");
							}
							else if (loginMessage._status == 496)
							{
								menu.SetRegistrWarning("badLogin");
							}
							else if (loginMessage._status == 497)
							{
								menu.SetRegistrWarning("lengthPassword");
							}
							else if (loginMessage._status == 498)
							{
								menu.SetRegistrWarning("loginUsed");
							}
							else if (loginMessage._status == 499)
							{
								menu.SetRegistrWarning("loginLength");
							}
							else if (loginMessage._status == 481)
							{
								menu.SetRegistrWarning("incorrectLogin");
							}
							else if (loginMessage._status == 483)
							{
								menu.SetRegistrWarning("highLengthLogin");
							}
							else if (loginMessage._status == 480)
							{
								menu.SetRegistrWarning("incorrectPassword");
							}
							else if (loginMessage._status == 482)
							{
								menu.SetRegistrWarning("highLengthPassword");
							}
							else if (loginMessage._status == 478)
							{
								menu.BannedAccount(loginMessage.time);
							}
						}
						return false;
					}
					allReadByte.AddRange(dataRead);
				}
			}
		}
		JsonMessageRead = string.Empty;
		return false;
	}

	/// <summary>
	/// Reads available bytes until one message completes, handles it and stops at the break, so
	/// later bytes wait for the next call. Status 200 routes by _op to a handler or component;
	/// other statuses go through the else-if chain below.
	/// </summary>
	public void UpdateServer()
	{
		while (GeneralServer.Available != 0)
		{
			// Leaves the socket to Connect's own loop while a login is pending.
			if (IsLogin)
			{
				break;
			}
			stream.Read(dataRead, 0, dataRead.Length);
			if (dataRead[0] == 0)
			{
				JsonMessageRead = Encoding.UTF8.GetString(allReadByte.ToArray());
				allReadByte.Clear();
				Debug.Log(JsonMessageRead);
				dataFromServer = JsonMapper.ToObject<allDataServer>(JsonMessageRead);
				if (dataFromServer._status == 200)
				{
					switch (dataFromServer._op)
					{
					case "client_version":
						VersionClient();
						break;
					case "hello":
						menu.BagThisPlayer();
						// The hello reply hands this TcpClient to SavedVariables for use
						// elsewhere.
						SavedVariables.variables.Server = GeneralServer;
						break;
					case "get_all_decks":
						GetAllDeck();
						break;
					case "registration":
						menu.RegistrationComplete();
						break;
					case "buySlot":
						menu.UpdateInfoSlot();
						break;
					case "updateHero":
						menu.UpdateInfoCart();
						break;
					case "server_shutdown":
						menu.ServerShutdown(dataFromServer.delay);
						break;
					case "playRequest":
						if (!dataFromServer.training)
						{
							menu.ConfirmFindBattle();
						}
						else
						{
							menu.ConfirmFindBattleTrain();
						}
						break;
					case "initCombat":
						InitBattle();
						break;
					case "prepare_timeup":
						PreBattleWindow.component.StartBattle();
						break;
					case "selected_heroes":
						PreBattleWindow.component.HeroesIsSelect();
						break;
					case "oppenent_selected_heroes":
						PreBattleWindow.component.OpponentReady();
						break;
					case "opponent_info":
						StartBattle();
						break;
					case "cancel_battle":
						menu.OpponentCancelBattle();
						break;
					case "create_deck":
						CreateDeck();
						break;
					case "update_deck":
						AddCardToDeck();
						break;
					case "rename_deck":
						RenameDecks();
						break;
					case "chat":
						Chat();
						break;
					case "old_messages":
						OldMessages();
						break;
					case "connect":
						menu.CheckServer = true;
						break;
					case "changeAvatar":
						menu.UpdateAvatar(dataFromServer.avatar);
						break;
					case "cancelPlayRequest":
						menu.StopFindBattle();
						break;
					case "buyAvatar":
						BuyAvatar();
						break;
					case "buy_buttons":
						PurchaseWorked();
						break;
					case "buy_collection":
						CollectionCarts();
						break;
					case "buy_premium":
						PremiumActivate();
						break;
					case "promo_code":
						PromoActivate();
						break;
					case "reconnect":
						menu.ReconnectToNewServer(dataFromServer.ip, dataFromServer.port);
						break;
					case "battle_with_login":
						FriendlyBattleComponent.component.OpponentInvited(dataFromServer.wait);
						break;
					case "battle_with_login_response":
						FriendlyBattleComponent.component.OpponentAcceptInvite(dataFromServer.agree);
						break;
					case "battle_with_login_request":
						WindowAcceptInvite.component.ActivateWindowAcceptInvite(dataFromServer.login, dataFromServer.wait);
						break;
					case "sell_card":
						SellCard();
						break;
					case "top_rating":
						WindowTop.component.InitDataTop(dataFromServer.users);
						break;
					case "set_email":
						WindowEmail.component.EmailIsSet(state: true);
						break;
					case "restore_password":
						WindowRecoverPassword.component.RecoverDone();
						break;
					}
				}
				else if (dataFromServer._op.Equals("playRequest"))
				{
					menu.FindBattleNotAvailable();
				}
				else if (dataFromServer._status == 496)
				{
					menu.SetRegistrWarning("badLogin");
				}
				else if (dataFromServer._status == 497)
				{
					menu.SetRegistrWarning("lengthPassword");
				}
				else if (dataFromServer._status == 498)
				{
					// Status 498 means the login is taken, except on check_login replies, where
					// the login is passed to CheckedLogin instead.
					if (dataFromServer._op == "check_login")
					{
						menu.CheckedLogin(dataFromServer.login);
					}
					else
					{
						menu.SetRegistrWarning("loginUsed");
					}
				}
				else if (dataFromServer._status == 499)
				{
					menu.SetRegistrWarning("loginLength");
				}
				else if (dataFromServer._status == 481)
				{
					menu.SetRegistrWarning("incorrectLogin");
				}
				else if (dataFromServer._status == 483)
				{
					menu.SetRegistrWarning("highLengthLogin");
				}
				else if (dataFromServer._status == 480)
				{
					menu.SetRegistrWarning("incorrectPassword");
				}
				else if (dataFromServer._status == 482)
				{
					menu.SetRegistrWarning("highLengthPassword");
				}
				else if (dataFromServer._status == 485)
				{
					PromoWindow.MainComponent.AlertPromo("promoUsed");
				}
				else if (dataFromServer._status == 484)
				{
					PromoWindow.MainComponent.AlertPromo("promoNotExist");
				}
				else if (dataFromServer._op == "initCombat")
				{
					menu.SingleBattleError();
				}
				else if (dataFromServer._status == 478)
				{
					menu.BannedAccount(dataFromServer.time);
				}
				else if (dataFromServer._status == 479)
				{
					menu.BannedChat(dataFromServer.time);
				}
				else if (dataFromServer._status == 474)
				{
					FriendlyBattleComponent.component.MessageException("notPlayerSameName");
				}
				else if (dataFromServer._status == 475)
				{
					FriendlyBattleComponent.component.MessageException("notAcceptInvite");
				}
				else if (dataFromServer._status == 476)
				{
					FriendlyBattleComponent.component.MessageException("playerNotConnect");
				}
				else if (dataFromServer._status == 477)
				{
					FriendlyBattleComponent.component.MessageException("opponentRefused");
				}
				else if (dataFromServer._op == "set_email")
				{
					WindowEmail.component.EmailIsSet(state: false);
				}
				break;
			}
			allReadByte.AddRange(dataRead);
		}
	}

	/// <summary>
	/// Same framing and timeout as Connect, but IsLogin is not set. Waits for one reply; status 200
	/// hides the new-login label and returns true, a known error status shows its warning, and a
	/// timeout shows serverNoteRequest and returns false.
	/// </summary>
	public bool IsValidLogin()
	{
		double startTime = DateTime.Now.ToOADate();
		startTime *= 100000.0;
		while (true)
		{
			if (DateTime.Now.ToOADate() * 100000.0 - startTime > waitServer)
			{
				menu.SetRegistrWarning("serverNoteRequest");
				break;
			}
			while (ClientServer.Available != 0)
			{
				stream.Read(dataRead, 0, dataRead.Length);
				if (dataRead[0] == 0)
				{
					JsonMessageRead = Encoding.UTF8.GetString(allReadByte.ToArray());
					allReadByte.Clear();
					dataFromServer = JsonMapper.ToObject<allDataServer>(JsonMessageRead);
					if (dataFromServer._status == 200)
					{
						menu.labelNewLogin.enabled = false;
						menu.objectLabelNewLogin.SetActive(value: false);
						return true;
					}
					if (dataFromServer._status == 496)
					{
						menu.SetRegistrWarning("badLogin");
					}
					else if (dataFromServer._status == 497)
					{
						menu.SetRegistrWarning("lengthPassword");
					}
					else if (dataFromServer._status == 498)
					{
						if (dataFromServer._op == "check_login")
						{
							menu.CheckedLogin(dataFromServer.login);
						}
						else
						{
							menu.SetRegistrWarning("loginUsed");
						}
					}
					else if (dataFromServer._status == 499)
					{
						menu.SetRegistrWarning("loginLength");
					}
					else if (dataFromServer._status == 481)
					{
						menu.SetRegistrWarning("incorrectLogin");
					}
					else if (dataFromServer._status == 483)
					{
						menu.SetRegistrWarning("highLengthLogin");
					}
					else if (dataFromServer._status == 480)
					{
						menu.SetRegistrWarning("incorrectPassword");
					}
					else if (dataFromServer._status == 482)
					{
						menu.SetRegistrWarning("highLengthPassword");
					}
					return false;
				}
				allReadByte.AddRange(dataRead);
			}
		}
		return false;
	}

	/// <summary>
	/// Any difference from CURRENT_VERSION, including a missing version field, calls
	/// VersionValidate.
	/// </summary>
	private void VersionClient()
	{
		if (CURRENT_VERSION != dataFromServer.version)
		{
			menu.VersionValidate();
		}
	}

	/// <summary>
	/// Copies opponent nick, training flag and avatar into SavedVariables and fills the pre-battle
	/// window; in training the enemy ready sprite is hidden and MultyBattleActive is skipped.
	/// </summary>
	private void InitBattle()
	{
		SavedVariables.variables.NameOpponent = dataFromServer.enemyNick;
		SavedVariables.variables.IsTrain = dataFromServer.training;
		SavedVariables.variables.AvatarOpponent = dataFromServer.avatar;
		PreBattleWindow.component.spriteReadyEnemy.enabled = !SavedVariables.variables.IsTrain;
		// Sprite name comes from the avatar number, e.g. avatar 3 gives "Avatar_small_3".
		PreBattleWindow.component.spriteAvatarEnemy.spriteName = "Avatar_small_" + SavedVariables.variables.AvatarOpponent;
		if (!dataFromServer.training)
		{
			menu.MultyBattleActive();
		}
		// Picks from an earlier battle are dropped, so the next ready message carries only this
		// battle's heroes.
		messageReady.heroes.Clear();
		// One chained assignment stores the room both in SavedVariables and in the ready message.
		messageReady.room = (SavedVariables.variables.Room = dataFromServer.room);
		PreBattleWindow.component.nameOpponent.text = dataFromServer.enemyNick;
		if (SavedVariables.variables.IsTrain)
		{
			// The analytics screen name depends on the stored IsTraining setting, read as "False"
			// when absent.
			if (DataSystem.GetVariable("IsTraining", "False") == "True")
			{
				AnalitycsSystemComponent.MainComponent.LogScreen("Training Window");
			}
			else
			{
				AnalitycsSystemComponent.MainComponent.LogScreen("Learn Window");
			}
		}
		else
		{
			AnalitycsSystemComponent.MainComponent.LogScreen("Multiplayer Window");
		}
	}

	/// <summary>
	/// Replaces the whole deck array, then refreshes only the deck views that currently exist.
	/// </summary>
	private void GetAllDeck()
	{
		HeroesVariables.decksPlayer = dataFromServer.decks;
		if (DeckComponent.componentDeck != null)
		{
			DeckComponent.componentDeck.UpdateData();
		}
		if (PreBattleWindow.component != null)
		{
			PreBattleWindow.component.UpdateData();
		}
	}

	/// <summary>
	/// Same as GetAllDeck, with a user info refresh added.
	/// </summary>
	private void CreateDeck()
	{
		HeroesVariables.decksPlayer = dataFromServer.decks;
		menu.UpdateUserInfo();
		if (DeckComponent.componentDeck != null)
		{
			DeckComponent.componentDeck.UpdateData();
		}
		if (PreBattleWindow.component != null)
		{
			PreBattleWindow.component.UpdateData();
		}
	}

	/// <summary>
	/// Replaces the card list of each deck whose id equals dataFromServer.deck; if none matches,
	/// the decks stay as they were but the views still refresh.
	/// </summary>
	private void AddCardToDeck()
	{
		for (int i = 0; i < HeroesVariables.decksPlayer.Length; i++)
		{
			if (HeroesVariables.decksPlayer[i].id == dataFromServer.deck)
			{
				HeroesVariables.decksPlayer[i].cards = dataFromServer.cards;
			}
		}
		if (DeckComponent.componentDeck != null)
		{
			DeckComponent.componentDeck.UpdateData();
		}
		if (PreBattleWindow.component != null)
		{
			PreBattleWindow.component.UpdateData();
		}
	}

	/// <summary>
	/// Same matching as AddCardToDeck, but only the title changes.
	/// </summary>
	private void RenameDecks()
	{
		for (int i = 0; i < HeroesVariables.decksPlayer.Length; i++)
		{
			if (HeroesVariables.decksPlayer[i].id == dataFromServer.deck)
			{
				HeroesVariables.decksPlayer[i].title = dataFromServer.title;
			}
		}
		if (DeckComponent.componentDeck != null)
		{
			DeckComponent.componentDeck.UpdateData();
		}
		if (PreBattleWindow.component != null)
		{
			PreBattleWindow.component.UpdateData();
		}
	}

	private void Chat()
	{
		// Bold sender then text, e.g. from "A" and message "hi" gives "[b]A:[/b] hi".
		componentChat.NewMessage("[b]" + dataFromServer.from + ":[/b] " + dataFromServer.message);
	}

	/// <summary>
	/// Appends each stored message in array order, in the same format as Chat.
	/// </summary>
	private void OldMessages()
	{
		for (int i = 0; i < dataFromServer.messages.Length; i++)
		{
			componentChat.NewMessage("[b]" + dataFromServer.messages[i].from + ":[/b] " + dataFromServer.messages[i].message);
		}
	}

	private void BuyAvatar()
	{
		menu.UpdateUserInfo();
		AnalitycsSystemComponent.MainComponent.LogEvent("Purchase of money", "Avatars", string.Empty);
	}

	/// <summary>
	/// Only the first opponent_info on an instance starts the battle, because IsStartBattle is set
	/// here and nothing in this class clears it. PlayerCart receives the same list object as
	/// messageReady.heroes.
	/// </summary>
	private void StartBattle()
	{
		if (!IsStartBattle)
		{
			IsStartBattle = true;
			SavedVariables.variables.PlayerCart = messageReady.heroes;
			SavedVariables.variables.OpponentCart = dataFromServer.opponentHeroes;
			menu.StartBattle();
		}
	}

	/// <summary>
	/// Registers each added card through AddCardDataHeroes; the returned ints, one per card in the
	/// same order, go to four views.
	/// </summary>
	private void CollectionCarts()
	{
		menu.UpdateUserInfo();
		int[] newCards = new int[dataFromServer.added_cards.Length];
		for (int i = 0; i < dataFromServer.added_cards.Length; i++)
		{
			newCards[i] = HeroesVariables.AddCardDataHeroes(dataFromServer.added_cards[i]);
		}
		CollectionsSection.MainComponent.NewCards(newCards);
		PreBattleWindow.component.AddNewCards(newCards);
		CreatePackWindow.createPackComponent.AddNewCards(newCards);
		ShowWindowLibrary.component.AddNewCards(newCards);
	}

	private void PremiumActivate()
	{
		PremiumSection.component.windowThanksPay.WindowActivate();
		menu.UpdateUserInfo();
	}

	/// <summary>
	/// A non-empty heroesPromo means the code granted cards, which are added through AddCart and
	/// shown; otherwise the reply updates gold, silver and premium. User info is refreshed either
	/// way.
	/// </summary>
	private void PromoActivate()
	{
		if (dataFromServer.heroesPromo != null && dataFromServer.heroesPromo.Length != 0)
		{
			int[] newCards = new int[dataFromServer.heroesPromo.Length];
			for (int i = 0; i < dataFromServer.heroesPromo.Length; i++)
			{
				newCards[i] = HeroesVariables.AddCart(dataFromServer.heroesPromo[i]);
			}
			PreBattleWindow.component.AddNewCards(newCards);
			CreatePackWindow.createPackComponent.AddNewCards(newCards);
			ShowWindowLibrary.component.AddNewCards(newCards);
			PromoWindow.MainComponent.AddCards(newCards);
		}
		else
		{
			PromoWindow.MainComponent.UserChange(dataFromServer.gold, dataFromServer.silver, dataFromServer.premium);
		}
		menu.UpdateUserInfo();
	}

	public void SellCard()
	{
		// Reports the sold card's inBagId and reward, then refreshes through the static
		// Menu.component rather than the cached menu.
		CartLibrary.upgradeCart.CardIsSell(dataFromServer.inBagId, dataFromServer.reward);
		Menu.component.UpdateUserInfo();
	}

	/// <summary>
	/// Because findBattle is reused, this overload sends whatever level an earlier two-argument
	/// call set, or 0 if none did.
	/// </summary>
	public void FindParty(bool training)
	{
		findBattle.training = training;
		SendOnServer(findBattle);
	}

	public void FindParty(bool training, int level)
	{
		findBattle.level = level;
		findBattle.training = training;
		SendOnServer(findBattle);
	}

	/// <summary>
	/// User info is refreshed only when the reply's start flag is false; analytics, purchase
	/// consumption and the thanks window run on every successful buy_buttons reply.
	/// </summary>
	public void PurchaseWorked()
	{
		if (!dataFromServer.start)
		{
			menu.UpdateUserInfo();
		}
		ButtonsSection.component.PaySystem.SendDataToAnalytics();
		ButtonsSection.component.PaySystem.ConsumePurchase();
		StoreWindow.component.windowThanksPay.WindowActivate();
	}

	/// <summary>
	/// Reuses the Login object by overwriting its _op, so the sent JSON holds only the given
	/// command.
	/// </summary>
	public void OnesCommandSend(string command)
	{
		login._op = command;
		SendOnServer(login);
	}

	/// <summary>
	/// Sends the heroes and room as they stand; InitBattle must have run for the current battle for
	/// the room to match.
	/// </summary>
	public void ReadyForBattle()
	{
		SendOnServer(messageReady);
	}

	/// <summary>
	/// Appends the zero terminator that the read loops split on. Needs stream set by ConnectServer
	/// or ClientServer. Every message is logged except ConnectMessage and RegistrMessage, which
	/// carry password_or_token.
	/// </summary>
	public void SendOnServer(object message)
	{
		JsonMessageWrite = JsonMapper.ToJson(message) + "\0";
		if (!(message is ConnectMessage) && !(message is RegistrMessage))
		{
			Debug.Log(JsonMessageWrite);
		}
		dataWrite = Encoding.UTF8.GetBytes(JsonMessageWrite);
		stream.Write(dataWrite, 0, dataWrite.Length);
	}
}
public class Login
{
	public string _op = "login";
}
public class ChatMessageServer
{
	public string _op = "chatSend";

	public byte[] msg;
}
/// <summary>
/// Single shape for every reply; JsonMapper fills only the fields present, so the others keep their
/// defaults, and _op starts as "login".
/// </summary>
public class allDataServer
{
	public string _op = "login";

	public string from;

	public string message;

	public string enemyNick;

	public string title;

	public string version;

	public string client;

	public string time;

	public string ip;

	public string login;

	public string wait;

	public string premium;

	public int port;

	public int uid;

	public int _status;

	public int deck;

	public int playerID;

	public int deck_can_buy;

	public int room;

	public int avatar;

	public int delay;

	public int period;

	public int gold;

	public int silver;

	public int reward;

	public int inBagId;

	public int[] cards;

	public int levels;

	public byte[] msg;

	public Dictionary<string, HeroesInf[]> heroes;

	public DataPlayer user;

	public HeroesInf hero;

	public HeroesInf[] heroesPromo;

	public bool training;

	public bool start;

	public bool agree;

	public DeckData[] decks;

	public HeroesOpponent[] opponentHeroes;

	public ChatMessages[] messages;

	public DataOfHeroes[] added_cards;

	public DataTopPlayer[] users;
}
public class DataTopPlayer
{
	public string nick;

	public int rating;

	public int id;

	public int avatar;
}
/// <summary>
/// Login request built by Connect, which sets type to login_password and lng from the country id.
/// </summary>
public class ConnectMessage
{
	public string _op = "login";

	public string type;

	public string steamId;

	public string password_or_token = string.Empty;

	public string login = string.Empty;

	public string lng = string.Empty;
}
public class CheckLoginMessage
{
	public string _op = "check_login";

	public string login = string.Empty;
}
public class RegistrMessage
{
	public string _op = "registration";

	public string type;

	public string password_or_token = string.Empty;

	public string login = string.Empty;

	public string email = string.Empty;

	/// <summary>
	/// Sets every field but email, which stays empty unless assigned afterwards.
	/// </summary>
	public RegistrMessage(string login, string passwordOrToken, string type)
	{
		this.login = login;
		password_or_token = passwordOrToken;
		this.type = type;
	}
}
public class LoginClass
{
	public string _op = "login";

	public int _status;

	public int uid;

	public string time;

	public DataPlayer user;

	public DataOfHeroes[] heroes;
}
public class PaySlot
{
	public string _op = "buySlot";

	public bool isGold;
}
public class MailSetMessage
{
	public string _op = "set_email";

	public string email;
}
public class UpdateMessage
{
	public string _op = "updateHero";

	public int idInBag;

	public bool isGold;
}
public class CancelMessage
{
	public string _op = "cancel_battle";

	public int room;
}
public class FindBattle
{
	public string _op = "playRequest";

	public string type = "phone";

	public bool training;

	public int level;
}
public class SelectHeroesMessage
{
	public string _op = "selected_heroes";

	public int room;

	/// <summary>
	/// Created empty so that InitBattle's Clear and later additions work on first use.
	/// </summary>
	public List<int> heroes = new List<int>();
}
public class ReadyMessage
{
	public string _op = "ready";

	public int room;

	/// <summary>
	/// The room is read from SavedVariables when the object is built, not when it is sent.
	/// </summary>
	public ReadyMessage()
	{
		room = SavedVariables.variables.Room;
	}
}
public class HeroesOpponent
{
	public string id;

	public int level;
}
public class OperationDeckCarts
{
	public string _op = "update_deck";

	public List<int> cards;

	public int deck;
}
public class PayDeck
{
	public string _op = "create_deck";

	public string title = "New Deck";

	public bool isGold;
}
public class RenameDeck
{
	public string _op = "rename_deck";

	public string title;

	public int deck;
}
public class MessageChat
{
	public string _op = "chat";

	public string message = string.Empty;
}
public class AvatarMessage
{
	public string _op = "changeAvatar";

	public int avatar;
}
public class AvatarPay
{
	public string _op = "buyAvatar";

	public readonly bool isGold = true;

	public int avatar;
}
public class CollectionPay
{
	public string _op = "buy_collection";

	public int collection;

	public bool is_gold = true;
}
public class PremiumPay
{
	public string _op = "buy_premium";

	public int premium;
}
public class ChatMessages
{
	public string from;

	public string message;
}
public class PurchaseMessage
{
	public string _op = "buy_buttons";

	public string client;

	public string steamUser;

	public string productId;

	public bool start = true;
}
public class PurchaseApplyMessage
{
	public string _op = "buy_buttons";

	public string client;

	public ulong order;

	public bool start = true;
}
public class PurchaseMessageAndroid
{
	public string signature;

	public string _op = "buy_buttons";

	public string client = "android";

	/// <summary>
	/// Created up front so its fields can be filled in before sending.
	/// </summary>
	public DataAndroidPurchase receipt = new DataAndroidPurchase();
}
public class PurchaseMessageIOS
{
	public string _op = "buy_buttons";

	public string client = "ios";

	public string typePack = string.Empty;

	public Dictionary<string, string> receipt = new Dictionary<string, string>();
}
public class DataAndroidPurchase
{
	public string orderId;

	public string packageName;

	public string productId;

	public long purchaseTime;

	public int purchaseState;

	public string developerPayload;

	public string purchaseToken;
}
public class PromocodeMessage
{
	public string _op = "promo_code";

	public string promo;
}
public class InviteMessage
{
	public string _op = "battle_with_login";

	public string login;
}
public class AcceptInviteMessage
{
	public string _op = "battle_with_login_response";

	public bool agree;
}
public class SellCardMessage
{
	public string _op = "sell_card";

	public int inBagId;
}
public class LevelPlayer
{
	public int sumExp;

	public int ToUpLevel;

	public LevelPlayer(int sumExp, int ToUpLevel)
	{
		this.ToUpLevel = ToUpLevel;
		this.sumExp = sumExp;
	}
}
public class SlotsPlayer
{
	public int gold;

	public int silver;

	public int levelUnlock;

	public SlotsPlayer(int gold, int silver, int levelUnlock)
	{
		this.gold = gold;
		this.silver = silver;
		this.levelUnlock = levelUnlock;
	}
}
public class DeckPlayer
{
	public int gold;

	public int silver;

	public DeckPlayer(int gold, int silver)
	{
		this.gold = gold;
		this.silver = silver;
	}
}
public class DataPlayer
{
	public int id;

	public int gold;

	public int silver;

	public int level;

	public int exp;

	public int energy;

	public int energy_timer;

	public int slots;

	public int slots_to_buy;

	public int decks_count;

	public int rating;

	public int currentAvatar;

	public string premium;

	public string login;

	public string email;

	public List<int> avatars;
}
/// <summary>
/// Element type of added_cards and of a login reply's heroes; CollectionCarts passes each one to
/// AddCardDataHeroes.
/// </summary>
public class DataOfHeroes
{
	public int inBagId;

	public string heroId;

	public int level;

	public int exp;
}
/// <summary>
/// Element type of heroesPromo; PromoActivate passes each one to AddCart.
/// </summary>
public class HeroesInf
{
	public string id;

	public int inBagId;

	public int level;

	public int damage;

	public int health;

	public int goldPrice;

	public int silverPrice;

	public int mana;

	public int wood;

	public int cloth;

	public int exp;

	public string name;

	public bool spell;

	public byte unique;
}
/// <summary>
/// AddCardToDeck and RenameDecks find a deck by comparing id with the reply's deck field.
/// </summary>
public class DeckData
{
	public int id;

	public string title;

	public int[] cards;
}
