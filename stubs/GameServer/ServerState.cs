// Stand-in for the game's server: accounts, cards, decks, chat, promo codes and feedback in memory, plus the hooks tests use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed class OwnedCard
	{
		public int InBagId;
		public string HeroId;
		public int Level = 1;
		public int Exp;
		public CardDef Def => GameData.Card(HeroId);
	}

	public sealed class Deck
	{
		public int Id;
		public string Title;
		public List<int> Cards = new List<int>();
	}

	public sealed class Account
	{
		public int Id;
		public string Login, Password, Email = string.Empty;
		public int Gold, Silver, Level = 1, Exp, Rating;
		public int Avatar;
		public List<int> Avatars = new List<int> { 0 };
		public DateTime PremiumEnd = DateTime.MinValue;
		public int Slots = 3;
		public List<OwnedCard> Cards = new List<OwnedCard>();
		public List<Deck> Decks = new List<Deck>();
		public DateTime BanUntil = DateTime.MinValue, ChatBanUntil = DateTime.MinValue;
		public HashSet<string> UsedPromos = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		public int NextBagId = 1;

		public OwnedCard Card(int inBagId) => Cards.FirstOrDefault(c => c.InBagId == inBagId);

		public long PremiumLeftMs => Math.Max(0, (long)(PremiumEnd - DateTime.UtcNow).TotalMilliseconds);

		public OwnedCard AddCard(string heroId, int level = 1)
		{
			var card = new OwnedCard { InBagId = NextBagId++, HeroId = heroId, Level = level };
			Cards.Add(card);
			return card;
		}
	}

	/// <summary>A promo code: cards, or gold/silver, or premium days; each account may use it once.</summary>
	public sealed class PromoCode
	{
		public string[] Cards = Array.Empty<string>();
		public int Gold, Silver, PremiumDays;
	}

	public sealed class ChatLine
	{
		public string From, Message;
	}

	public sealed partial class ServerState
	{
		public const int TickMs = 50;

		/// <summary>Every change and every reply runs under this lock (tests inspecting state should take it too).</summary>
		public readonly object Sync = new object();
		public readonly GameData Data;
		public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
		public readonly Dictionary<string, PromoCode> PromoCodes = new Dictionary<string, PromoCode>(StringComparer.OrdinalIgnoreCase);
		public readonly List<ChatLine> Chat = new List<ChatLine>();
		public readonly List<Dictionary<string, string>> Feedback = new List<Dictionary<string, string>>();
		/// <summary>Every message the clients sent, as "login: json" (login "-" before logging in).</summary>
		public readonly List<string> Received = new List<string>();
		public Random Random = new Random(7);

		#region Settings tests may change
		public int TcpPort;
		/// <summary>The server list answers "TechWork" (maintenance window in the client).</summary>
		public bool TechWork;
		/// <summary>Multiplayer search refused (playRequest non-200).</summary>
		public bool SearchClosed;
		public int InviteWaitMs = 15000;
		public int SelectTimeMs = 120000;
		public int ReadyWaitMs = 20000;
		public int ResearchMs = 10000;
		public int BaseHealth = 1000;
		public double BattleSpeed = 1.0;
		public double BotSpawnSeconds = 10;
		/// <summary>No per-message lines on the console (feedback is still printed).</summary>
		public bool Quiet;
		#endregion

		internal readonly List<ClientSession> Sessions = new List<ClientSession>();
		internal readonly List<Room> Rooms = new List<Room>();
		private int nextAccountId = 1, nextRoom = 1000;

		public ServerState(GameData data)
		{
			Data = data;
			AddAccount("player1", "secret1").Gold = 500;
			AddAccount("player2", "secret2").Gold = 500;
			var rich = AddAccount("richman", "secret3");
			rich.Gold = 5000; rich.Silver = 100000; rich.Level = 5; rich.Exp = Data.Levels()[4].sum; rich.Rating = 1200;
			foreach (var c in rich.Cards) c.Exp = Data.MaxHeroExp;
			AddPromo("CARDS3", new PromoCode { Cards = new[] { "5", "14", "17" } });
			AddPromo("GOLD100", new PromoCode { Gold = 100, Silver = 1000 });
			AddPromo("SILVER500", new PromoCode { Silver = 500 });
			AddPromo("PREMIUM7", new PromoCode { PremiumDays = 7 });
			Chat.Add(new ChatLine { From = "System", Message = "Welcome!" });
		}

		#region Test API
		/// <summary>New account with the starter cards, one deck of them, 3 open slots, 1000 silver.</summary>
		public Account AddAccount(string login, string password)
		{
			lock (Sync)
			{
				var a = new Account { Id = nextAccountId++, Login = login, Password = password, Silver = 1000 };
				foreach (string id in GameData.StarterCards) a.AddCard(id);
				a.Decks.Add(new Deck { Id = 1, Title = "Deck 1", Cards = a.Cards.Take(a.Slots).Select(c => c.InBagId).ToList() });
				Accounts[login] = a;
				return a;
			}
		}

		public Account FindAccount(string login)
		{
			lock (Sync) return login != null && Accounts.TryGetValue(login, out var a) ? a : null;
		}

		public bool IsLoggedIn(string login)
		{
			lock (Sync) return SessionOf(login) != null;
		}

		public void AddPromo(string code, PromoCode promo)
		{
			lock (Sync) PromoCodes[code] = promo;
		}

		/// <summary>Bans the account: login answers 478 with the seconds left; a logged-in client gets the 478 at once.</summary>
		public void Ban(string login, TimeSpan time)
		{
			lock (Sync)
			{
				var a = FindAccount(login);
				a.BanUntil = DateTime.UtcNow + time;
				SessionOf(login)?.Send(Msg("ban", 478).With("time", ((long)time.TotalSeconds).ToString()));
			}
		}

		/// <summary>Chat messages of the account are answered 479 with the seconds left.</summary>
		public void BanChat(string login, TimeSpan time)
		{
			lock (Sync) FindAccount(login).ChatBanUntil = DateTime.UtcNow + time;
		}

		public void PushServerShutdown(int delayMs) => PushAll(Msg("server_shutdown").With("delay", delayMs));

		public void PushClientVersion(string version) => PushAll(Msg("client_version").With("version", version));

		/// <summary>Sends the client to another server; the account leaves this session at once, so its login there is not refused as still logged in.</summary>
		public void PushReconnect(string login, string ip, int port)
		{
			lock (Sync)
			{
				var s = SessionOf(login);
				if (s == null) return;
				s.Send(Msg("reconnect").With("ip", ip).With("port", port));
				s.Account = null;
			}
		}

		/// <summary>A lobby chat line from anyone (e.g. "System") to every logged-in client.</summary>
		public void PushChat(string from, string message)
		{
			lock (Sync) BroadcastChat(from, message);
		}

		/// <summary>Sends any message to the client logged in as <paramref name="login"/>; false if none.</summary>
		public bool Push(string login, JsonObject message)
		{
			lock (Sync)
			{
				var s = SessionOf(login);
				s?.Send(message);
				return s != null;
			}
		}

		public void PushAll(JsonObject message)
		{
			lock (Sync)
				foreach (var s in Sessions.Where(s => s.Account != null)) s.Send(message.DeepClone().AsObject());
		}

		/// <summary>Lowers the base of the named player's side in its running battle (to end a fight quickly).</summary>
		public void DamageBase(string login, int amount)
		{
			lock (Sync)
			{
				var s = SessionOf(login);
				if (s?.Room != null) s.Room.DamageBase(s.Side, amount);
			}
		}

		/// <summary>Sets the wood, cloth and science of the named player's side in its running battle (capped as usual).</summary>
		public void SetResources(string login, int wood, int cloth, int science)
		{
			lock (Sync)
			{
				var s = SessionOf(login);
				s?.Room?.SetResources(s.Side, wood, cloth, science);
			}
		}

		/// <summary>Room id of the player's current battle, or 0.</summary>
		public int RoomOf(string login)
		{
			lock (Sync) return SessionOf(login)?.Room?.Id ?? 0;
		}

		public void AddFeedback(Dictionary<string, string> form)
		{
			lock (Sync) Feedback.Add(form);
			Console.WriteLine("[server] feedback: " + string.Join(", ", form.Select(kv => kv.Key + "=" + kv.Value)));
		}
		#endregion

		#region Shared helpers
		internal ClientSession SessionOf(string login) =>
			Sessions.FirstOrDefault(s => s.Account != null && string.Equals(s.Account.Login, login, StringComparison.OrdinalIgnoreCase));

		internal static JsonObject Msg(string op, int status = 200) => new JsonObject { ["_op"] = op, ["_status"] = status };

		internal int NewRoomId() => nextRoom++;

		internal void Log(string text)
		{
			if (!Quiet) Console.WriteLine("[server] " + text);
		}

		/// <summary>DataPlayer as the client's LitJson class reads it (premium: ms left, as a string).</summary>
		internal JsonObject UserJson(Account a)
		{
			// Slots for sale: the next priced ones whose unlock level the player has reached.
			int priced = Data.SlotPrices().Count, forSale = 0;
			while (a.Slots - 3 + forSale < priced && a.Slots + forSale < 9 && Data.SlotUnlockLevel(a.Slots - 3 + forSale) <= a.Level) forSale++;
			var avatars = new JsonArray();
			foreach (int av in a.Avatars) avatars.Add(av);
			return new JsonObject
			{
				["id"] = a.Id, ["gold"] = a.Gold, ["silver"] = a.Silver, ["level"] = a.Level, ["exp"] = a.Exp,
				["energy"] = 0, ["energy_timer"] = 0, ["slots"] = a.Slots,
				["slots_to_buy"] = forSale,
				["decks_count"] = a.Decks.Count, ["rating"] = a.Rating, ["currentAvatar"] = a.Avatar,
				["premium"] = a.PremiumLeftMs.ToString(), ["login"] = a.Login, ["email"] = a.Email, ["avatars"] = avatars,
			};
		}

		/// <summary>HeroesInf of a card type at a level; the prices are those of reaching that level.</summary>
		internal JsonObject HeroInf(CardDef d, int level, int inBagId = 0, int exp = 0)
		{
			var price = level > 1 ? Data.CardLevelPrice(d.Unique, level) : (0, 0);
			return new JsonObject
			{
				["id"] = d.Id, ["inBagId"] = inBagId, ["level"] = level,
				["damage"] = d.DamageAt(level), ["health"] = d.HealthAt(level),
				["goldPrice"] = price.Item1, ["silverPrice"] = price.Item2,
				["mana"] = d.Mana, ["wood"] = d.Wood, ["cloth"] = d.Cloth, ["exp"] = exp,
				["name"] = "AI" + d.Id, ["spell"] = d.Spell, ["unique"] = d.Unique,
			};
		}

		internal JsonObject HeroInf(OwnedCard c) => HeroInf(c.Def, c.Level, c.InBagId, c.Exp);

		internal static JsonObject OwnedJson(OwnedCard c) =>
			new JsonObject { ["inBagId"] = c.InBagId, ["heroId"] = c.HeroId, ["level"] = c.Level, ["exp"] = c.Exp };

		internal static JsonArray JArray<T>(IEnumerable<T> items, Func<T, JsonNode> map)
		{
			var a = new JsonArray();
			foreach (var i in items) a.Add(map(i));
			return a;
		}

		/// <summary>Sets the player level from the exp by the design level table.</summary>
		internal void UpdateLevel(Account a)
		{
			foreach (var l in Data.Levels())
				if (a.Exp >= l.sum) a.Level = l.level;
		}

		internal void BroadcastChat(string from, string message)
		{
			Chat.Add(new ChatLine { From = from, Message = message });
			if (Chat.Count > 50) Chat.RemoveAt(0);
			foreach (var s in Sessions.Where(s => s.Account != null && s.Room?.InBattleScene != true))
				s.Send(Msg("chat").With("from", from).With("message", message));
		}

		/// <summary>Timer tick: invites, selection time-outs and running battles.</summary>
		internal void Tick()
		{
			lock (Sync)
			{
				var now = DateTime.UtcNow;
				foreach (var s in Sessions.ToList())
				{
					if (s.InviteFrom != null && now > s.InviteUntil)
					{
						s.InviteFrom.Send(Msg("battle_with_login_response", 475).With("agree", false));
						s.InviteFrom = null;
					}
				}
				foreach (var r in Rooms.ToList()) r.Tick(now);
			}
		}

		internal void CloseAll()
		{
			lock (Sync)
				foreach (var s in Sessions.ToList()) s.Close();
		}
		#endregion
	}

	internal static class JsonExtensions
	{
		public static JsonObject With(this JsonObject o, string key, JsonNode value)
		{
			o[key] = value;
			return o;
		}
	}
}
