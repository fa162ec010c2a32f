using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: one server stand-in on free loopback ports for the whole run, the game's
/// HTTP pointed at it through the proxy setting, saved data in a fresh folder, and the start's
/// scene builders registered. Each test begins from an empty engine and a fresh profile.
/// </summary>
public abstract class GameTest : IDisposable
{
	static readonly StringBuilder log = new StringBuilder();
	static int accounts;
	static readonly string dataPath = Path.Combine(Path.GetTempPath(), "cardgame-tests-" + Environment.ProcessId);
	protected static readonly GameServerHost Server = StartServer();

	static GameServerHost StartServer()
	{
		string root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "Game.sln"))) root = Path.GetDirectoryName(root);
		GameServerHost server = new GameServerHost(Path.Combine(root, "data"));
		server.Start();
		string proxy = "http://127.0.0.1:" + server.HttpPort;
		Environment.SetEnvironmentVariable("http_proxy", proxy);
		WebRequest.DefaultWebProxy = new WebProxy(proxy);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
		Environment.SetEnvironmentVariable("GAME_RESOURCES", Path.Combine(root, "Resources"));
		Console.SetOut(new LogWriter(Console.Out));
		Program.RegisterScenes();
		return server;
	}

	protected GameTest()
	{
		EngineLoop.Reset();
		lock (log) log.Clear();
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
		ForgetSavedData();
		SavedVariables.NewVariables();
		GameVariables.NewVariables();
		HeroesVariables.InitVariables();
	}

	public void Dispose()
	{
		if (ButtonsSection.component != null) ButtonsSection.component.DisposePaySystem();
		if (SavedVariables.variables.Server != null) SavedVariables.variables.Server.Close();
		if (Menu.component != null && Menu.component.Server != null && Menu.component.Server.ClientServer != null) Menu.component.Server.ClientServer.Close();
		EngineLoop.Reset();
	}

	/// <summary>Drops DataSystem's memory, as a new process would start.</summary>
	protected static void ForgetSavedData()
	{
		typeof(DataSystem).GetField("variables", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>What the game logged since the test began.</summary>
	protected static string Log { get { lock (log) return log.ToString(); } }

	protected static void Frames(int count) { EngineLoop.RunFrames(count); }

	/// <summary>
	/// Runs frames until the condition holds, for up to that many seconds of the wall clock: the
	/// server keeps real time, while the frames run faster than it.
	/// </summary>
	protected static void Until(Func<bool> condition, float seconds = 20f)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		while (!condition())
		{
			Assert.True(clock.Elapsed.TotalSeconds < seconds && !EngineLoop.QuitRequested, "timed out; log:\n" + Log);
			Frames(1);
			Thread.Sleep(1);
		}
	}

	/// <summary>Loads the Menu scene as the start does and waits for the TCP connection.</summary>
	protected static Menu StartMenu()
	{
		SceneManager.LoadScene("Menu");
		Frames(2);
		return Menu.component;
	}

	/// <summary>The shown object at that path under the UI root.</summary>
	protected static GameObject Find(string path)
	{
		GameObject go = GameObject.Find("UI Root/" + path);
		Assert.True(go != null, path + " is not shown");
		return go;
	}

	protected static bool Shown(string path) { return GameObject.Find("UI Root/" + path) != null; }

	/// <summary>A fresh account on the server, numbered, so that a name can be used again.</summary>
	protected static Account NewAccount(string name)
	{
		int n = Interlocked.Increment(ref accounts);
		return Server.State.AddAccount(name + "_" + n, "pw_" + n);
	}

	/// <summary>Clicks a shown button; a frame passes, as before the user's next click.</summary>
	protected static void Click(string path)
	{
		Find(path).SendMessage("OnClick");
		Frames(1);
	}

	/// <summary>A click as NGUI makes it: the button is current while its onClick runs.</summary>
	protected static void Click(Component button) { button.SendMessage("OnClick"); }

	protected static void Type(string path, string text) { Find(path).GetComponent<UIInput>().value = text; }

	/// <summary>A drag as NGUI sends it: pressed on the card, released over the slot (null: over nothing).</summary>
	protected static void Drag(Component card, Component slot)
	{
		UICamera.mRayHitObject = card.gameObject;
		card.SendMessage("OnDragStart");
		UICamera.mRayHitObject = slot != null ? slot.gameObject : null;
		card.SendMessage("OnDragEnd");
		Frames(1);
	}

	/// <summary>What the player sent with this op, as the server received it.</summary>
	protected static List<JsonObject> Sent(string login, string op)
	{
		lock (Server.State.Sync)
			return Server.State.Received.Where(r => r.StartsWith(login + ": ")).Select(r => JsonNode.Parse(r.Substring(login.Length + 2)).AsObject())
				.Where(m => (string)m["_op"] == op).ToList();
	}

	/// <summary>
	/// Starts the menu and waits until the first keep-alive reply is read, as a user typing would
	/// (Connect would take a pending one for the login reply).
	/// </summary>
	protected static Menu OpenMenu()
	{
		Menu menu = StartMenu();
		Until(() => (bool)SceneKit.Get(menu, "IsCheck"));
		return menu;
	}

	/// <summary>Starts the menu, leaves the first-launch registration and sends the login form.</summary>
	protected static Menu Login(string login, string password, bool remember = false)
	{
		Menu menu = OpenMenu();
		if (Shown("LoginWindow/RegistrationStartContainer")) Click("LoginWindow/RegistrationStartContainer/ButtonBack");
		Type("LoginWindow/LoginContainer/InputLogin", login);
		Type("LoginWindow/LoginContainer/InputPassword", password);
		if (remember) Click("LoginWindow/LoginContainer/ToggleSave");
		Click("LoginWindow/LoginContainer/ButtonLogin");
		return menu;
	}

	protected static Menu LoggedIn(Account account, bool remember = false)
	{
		Menu menu = Login(account.Login, account.Password, remember);
		Until(() => menu.MainMenu.activeSelf);
		return menu;
	}

	/// <summary>
	/// A second player speaking the game's protocol (zero-terminated JSON) straight to the server
	/// stand-in; every message read is handed to Received on the reader thread.
	/// </summary>
	protected abstract class ProtocolClient : IDisposable
	{
		readonly TcpClient tcp = new TcpClient();

		protected ProtocolClient()
		{
			tcp.Connect(IPAddress.Loopback, Server.TcpPort);
			new Thread(Read) { IsBackground = true }.Start();
		}

		protected void Write(JsonObject m)
		{
			byte[] data = Encoding.UTF8.GetBytes(m.ToJsonString() + "\0");
			tcp.GetStream().Write(data, 0, data.Length);
		}

		protected abstract void Received(JsonObject m);

		void Read()
		{
			List<byte> bytes = new List<byte>();
			try
			{
				NetworkStream stream = tcp.GetStream();
				int b;
				while ((b = stream.ReadByte()) >= 0)
				{
					if (b != 0) { bytes.Add((byte)b); continue; }
					Received(JsonNode.Parse(Encoding.UTF8.GetString(bytes.ToArray())).AsObject());
					bytes.Clear();
				}
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException) { }
		}

		public void Dispose() { tcp.Close(); }
	}

	/// <summary>The second player: a bare TCP client speaking the zero-terminated JSON protocol to the server stand-in.</summary>
	protected sealed class Rival : ProtocolClient
	{
		public readonly Account Account;
		int room;

		/// <summary>The room of the last initCombat.</summary>
		public int Room { get { return room; } }
		readonly List<JsonObject> inbox = new List<JsonObject>();

		public Rival(Account account)
		{
			Account = account;
			Send("login", "type", "login_password", "login", account.Login, "password_or_token", account.Password);
			Assert.Equal(200, (int)Wait("login")["_status"]);
		}

		/// <summary>Sends a message with the current room and the given name/value pairs.</summary>
		public void Send(string op, params object[] fields)
		{
			JsonObject m = new JsonObject { ["_op"] = op, ["room"] = room };
			for (int i = 0; i < fields.Length; i += 2) m[(string)fields[i]] = JsonSerializer.SerializeToNode(fields[i + 1]);
			Write(m);
		}

		/// <summary>Searches for a battle and waits until the game client's pre-battle shows this rival in the same room.</summary>
		public void Search()
		{
			Send("playRequest", "type", "phone", "training", false, "level", 0);
			Wait("initCombat");
			Until(() => SavedVariables.variables.Room == room && PreBattleWindow.component.nameOpponent.text == Account.Login);
		}

		public void SelectHeroes()
		{
			Send("selected_heroes", "heroes", Account.Cards.Take(3).Select(c => c.InBagId).ToArray());
		}

		protected override void Received(JsonObject m)
		{
			if ((string)m["_op"] == "initCombat") room = (int)m["room"];
			lock (inbox) inbox.Add(m);
		}

		/// <summary>Takes the first unread message of that op, or null.</summary>
		public JsonObject Take(string op)
		{
			lock (inbox)
			{
				JsonObject m = inbox.FirstOrDefault(x => (string)x["_op"] == op);
				inbox.Remove(m);
				return m;
			}
		}

		public bool Has(string op)
		{
			lock (inbox) return inbox.Any(x => (string)x["_op"] == op);
		}

		/// <summary>Runs the game's frames until a message of that op arrives, and takes it.</summary>
		public JsonObject Wait(string op, float seconds = 60f)
		{
			Until(() => Has(op), seconds);
			return Take(op);
		}
	}

	sealed class LogWriter : TextWriter
	{
		readonly TextWriter inner;
		public LogWriter(TextWriter inner) { this.inner = inner; }
		public override Encoding Encoding { get { return Encoding.UTF8; } }
		public override void Write(char value) { lock (log) log.Append(value); inner.Write(value); }
		public override void Write(string value) { lock (log) log.Append(value); inner.Write(value); }
		public override void WriteLine(string value) { Write(value + "\n"); }
	}
}
