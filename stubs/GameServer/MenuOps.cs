// Stand-in for the game's server: the menu-scene requests (account, collection, store, chat) and their replies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed partial class ServerState
	{
		private static string S(JsonObject m, string key) => m[key] is JsonValue v && v.TryGetValue<string>(out string s) ? s : null;
		private static int I(JsonObject m, string key) => GameData.Int(m[key]);
		private static bool B(JsonObject m, string key) => m[key] is JsonValue v && v.TryGetValue<bool>(out bool b) && b;

		internal void Handle(ClientSession s, JsonObject m)
		{
			string op = S(m, "_op") ?? string.Empty;
			switch (op)
			{
				case "login": Login(s, m); return;
				case "check_login": s.Send(Msg(op, CheckLogin(S(m, "login"), out string suggest)).With("login", suggest)); return;
				case "registration": Registration(s, m); return;
				case "restore_password":
					if (FindAccount(S(m, "login")) == null) s.Send(Msg(op, 496));
					else { Log("password mail sent to " + S(m, "login")); s.Send(Msg(op)); }
					return;
				case "connect": s.Send(Msg(op)); return;
			}
			Account a = s.Account;
			if (a == null)
			{
				s.Send(Msg(op, 401));
				return;
			}
			if (s.Room != null && s.Room.HandleBattle(s, op, m)) return;
			switch (op)
			{
				case "hello": Hello(s); break;
				case "get_all_decks": s.Send(Msg(op).With("decks", DecksJson(a))); break;
				case "old_messages":
					s.Send(Msg(op).With("messages", JArray(Chat.Skip(Math.Max(0, Chat.Count - 20)), c => new JsonObject { ["from"] = c.From, ["message"] = c.Message })));
					break;
				case "top_rating":
					s.Send(Msg(op).With("users", JArray(Accounts.Values.OrderByDescending(x => x.Rating).ThenBy(x => x.Id).Take(10),
						x => new JsonObject { ["nick"] = x.Login, ["rating"] = x.Rating, ["id"] = x.Id, ["avatar"] = x.Avatar })));
					break;
				case "set_email":
					string email = S(m, "email") ?? string.Empty;
					int at = email.IndexOf('@');
					if (at > 0 && email.IndexOf('.', at) > at + 1 && !email.EndsWith(".")) { a.Email = email; s.Send(Msg(op)); }
					else s.Send(Msg(op, 400));
					break;
				case "buySlot": BuySlot(s, m); break;
				case "updateHero": UpdateHero(s, m); break;
				case "sell_card": SellCard(s, m); break;
				case "changeAvatar":
					if (!a.Avatars.Contains(I(m, "avatar"))) { s.Send(Msg(op, 400)); break; }
					a.Avatar = I(m, "avatar");
					s.Send(Msg(op).With("avatar", a.Avatar));
					break;
				case "buyAvatar":
					int avatar = I(m, "avatar");
					if (avatar < 0 || avatar > 5 || a.Avatars.Contains(avatar) || !Pay(a, true, (Data.AvatarPrice, 0))) { s.Send(Msg(op, 400)); break; }
					a.Avatars.Add(avatar);
					s.Send(Msg(op).With("user", UserJson(a)));
					break;
				case "buy_collection": BuyCollection(s, m); break;
				case "buy_premium":
					JsonNode premium = Data.Design["buy_premium"]?[I(m, "premium").ToString()];
					if (premium == null || !Pay(a, true, GameData.Price(premium))) { s.Send(Msg(op, 400)); break; }
					AddPremium(a, GameData.Int(premium["days"]));
					s.Send(Msg(op).With("user", UserJson(a)));
					break;
				case "buy_buttons":
					// A store receipt cannot be checked by the stand-in, so no purchase is credited.
					s.Send(Msg(op, 402).With("start", B(m, "start")));
					break;
				case "promo_code": Promo(s, m); break;
				case "create_deck": CreateDeck(s, m); break;
				case "update_deck":
					var deck = a.Decks.FirstOrDefault(d => d.Id == I(m, "deck"));
					var ids = (m["cards"] as JsonArray)?.Select(n => GameData.Int(n)).ToList() ?? new List<int>();
					if (deck == null || ids.Count > 9 || ids.Any(id => a.Card(id) == null) || ids.Distinct().Count() != ids.Count) { s.Send(Msg(op, 400)); break; }
					deck.Cards = ids;
					s.Send(Msg(op).With("deck", deck.Id).With("cards", JArray(ids, id => id)));
					break;
				case "rename_deck":
					var named = a.Decks.FirstOrDefault(d => d.Id == I(m, "deck"));
					string title = S(m, "title");
					if (named == null || string.IsNullOrWhiteSpace(title)) { s.Send(Msg(op, 400)); break; }
					named.Title = title;
					s.Send(Msg(op).With("deck", named.Id).With("title", title));
					break;
				case "chat":
				case "chatSend":
					string text = op == "chat" ? S(m, "message")
						: Encoding.UTF8.GetString((m["msg"] as JsonArray)?.Select(n => (byte)GameData.Int(n, 32)).ToArray() ?? new byte[0]);
					if (a.ChatBanUntil > DateTime.UtcNow) { s.Send(Msg("chat", 479).With("time", ((long)(a.ChatBanUntil - DateTime.UtcNow).TotalSeconds).ToString())); break; }
					if (!string.IsNullOrWhiteSpace(text)) BroadcastChat(a.Login, text);
					break;
				default:
					if (!MatchOp(s, op, m)) s.Send(Msg(op, 404));
					break;
			}
		}

		#region Account
		private void Login(ClientSession s, JsonObject m)
		{
			// A login of a wrong form is answered as at registration (499 short, 483 long, 481 bad characters).
			int form = CheckLogin(S(m, "login"), out _);
			if (form != 200 && form != 498) { s.Send(Msg("login", form)); return; }
			var a = FindAccount(S(m, "login"));
			if (a == null || a.Password != S(m, "password_or_token")) { s.Send(Msg("login", 496)); return; }
			if (a.BanUntil > DateTime.UtcNow)
			{
				s.Send(Msg("login", 478).With("time", ((long)(a.BanUntil - DateTime.UtcNow).TotalSeconds).ToString()));
				return;
			}
			var other = SessionOf(a.Login);
			if (other != null && other != s) { s.Send(Msg("login", 495)); return; }
			s.Account = a;
			s.Send(Msg("login").With("uid", a.Id).With("user", UserJson(a)).With("heroes", JArray(a.Cards, OwnedJson)));
		}

		/// <summary>200 free; 499 short, 483 long, 481 bad characters, 498 taken (with a free suggestion).</summary>
		private int CheckLogin(string login, out string suggestion)
		{
			suggestion = login ?? string.Empty;
			if (login == null || login.Length < 3) return 499;
			if (login.Length > 16) return 483;
			if (!login.All(ch => char.IsLetterOrDigit(ch) || ch == '_')) return 481;
			if (FindAccount(login) == null) return 200;
			for (int n = 1; ; n++)
			{
				suggestion = (login.Length > 13 ? login.Substring(0, 13) : login) + n;
				if (FindAccount(suggestion) == null) return 498;
			}
		}

		private void Registration(ClientSession s, JsonObject m)
		{
			string login = S(m, "login"), password = S(m, "password_or_token") ?? string.Empty;
			int status = CheckLogin(login, out _);
			if (status == 200)
			{
				if (password.Length < 4) status = 497;
				else if (password.Length > 32) status = 482;
				else if (password.Any(char.IsWhiteSpace)) status = 480;
			}
			if (status == 200)
			{
				AddAccount(login, password);
				string email = S(m, "email");
				if (!string.IsNullOrEmpty(email)) FindAccount(login).Email = email;
			}
			s.Send(Msg("registration", status));
		}

		private void Hello(ClientSession s)
		{
			var table = new JsonObject();
			foreach (var d in GameData.Cards)
				table[d.Id] = JArray(Enumerable.Range(1, GameData.MaxCardLevel), l => HeroInf(d, l));
			s.Send(Msg("hello").With("levels", GameData.MaxCardLevel).With("heroes", table).With("user", UserJson(s.Account)));
		}

		private static JsonArray DecksJson(Account a) =>
			JArray(a.Decks, d => new JsonObject { ["id"] = d.Id, ["title"] = d.Title, ["cards"] = JArray(d.Cards, c => c) });

		private static void AddPremium(Account a, int days)
		{
			var from = a.PremiumEnd > DateTime.UtcNow ? a.PremiumEnd : DateTime.UtcNow;
			a.PremiumEnd = from.AddDays(days);
		}

		/// <summary>Takes the gold or the silver price; false (nothing taken) when short.</summary>
		private static bool Pay(Account a, bool isGold, (int gold, int silver) price)
		{
			if (isGold ? a.Gold < price.gold : a.Silver < price.silver) return false;
			if (isGold) a.Gold -= price.gold; else a.Silver -= price.silver;
			return true;
		}
		#endregion

		#region Collection and store
		private void BuySlot(ClientSession s, JsonObject m)
		{
			var a = s.Account;
			var prices = Data.SlotPrices();
			int index = a.Slots - 3;
			if (a.Slots >= 9 || index >= prices.Count || Data.SlotUnlockLevel(index) > a.Level || !Pay(a, B(m, "isGold"), prices[index])) { s.Send(Msg("buySlot", 400)); return; }
			a.Slots++;
			s.Send(Msg("buySlot").With("user", UserJson(a)));
		}

		private void UpdateHero(ClientSession s, JsonObject m)
		{
			var a = s.Account;
			var card = a.Card(I(m, "idInBag"));
			if (card == null || card.Level >= GameData.MaxCardLevel || card.Exp < Data.MaxHeroExp
				|| !Pay(a, B(m, "isGold"), Data.CardLevelPrice(card.Def.Unique, card.Level + 1)))
			{
				s.Send(Msg("updateHero", 400));
				return;
			}
			card.Level++;
			card.Exp -= Data.MaxHeroExp;
			s.Send(Msg("updateHero").With("hero", HeroInf(card)).With("user", UserJson(a)));
		}

		private void SellCard(ClientSession s, JsonObject m)
		{
			var a = s.Account;
			var card = a.Card(I(m, "inBagId"));
			if (card == null) { s.Send(Msg("sell_card", 400)); return; }
			a.Cards.Remove(card);
			int decks = a.Decks.Count(d => d.Cards.Remove(card.InBagId));
			int reward = Data.SellReward(card.Def.Unique);
			a.Silver += reward;
			s.Send(Msg("sell_card").With("inBagId", card.InBagId).With("reward", reward).With("user", UserJson(a)));
			// The client keeps its decks until they are sent again.
			if (decks > 0) s.Send(Msg("get_all_decks").With("decks", DecksJson(a)));
		}

		/// <summary>Three random cards from the pack's own ids (buy_collections "cards", the ones its preview shows).</summary>
		private void BuyCollection(ClientSession s, JsonObject m)
		{
			var a = s.Account;
			int pack = I(m, "collection");
			JsonNode entry = Data.Design["buy_collections"]?[pack.ToString()];
			if (pack < 1 || pack > 3 || !Pay(a, B(m, "is_gold"), GameData.Price(entry)))
			{
				s.Send(Msg("buy_collection", 400));
				return;
			}
			string[] pool = entry["cards"].AsArray().Select(id => GameData.Int(id).ToString()).ToArray();
			var added = new List<OwnedCard>();
			for (int i = 0; i < 3; i++) added.Add(a.AddCard(pool[Random.Next(pool.Length)]));
			s.Send(Msg("buy_collection").With("user", UserJson(a)).With("added_cards", JArray(added, OwnedJson)));
		}

		private void Promo(ClientSession s, JsonObject m)
		{
			var a = s.Account;
			string code = S(m, "promo") ?? string.Empty;
			if (!PromoCodes.TryGetValue(code.Trim(), out var promo)) { s.Send(Msg("promo_code", 484)); return; }
			if (!a.UsedPromos.Add(code.Trim())) { s.Send(Msg("promo_code", 485)); return; }
			var cards = promo.Cards.Select(id => a.AddCard(id)).ToList();
			a.Gold += promo.Gold;
			a.Silver += promo.Silver;
			if (promo.PremiumDays > 0) AddPremium(a, promo.PremiumDays);
			s.Send(Msg("promo_code").With("heroesPromo", JArray(cards, HeroInf)).With("gold", promo.Gold).With("silver", promo.Silver)
				.With("premium", ((long)promo.PremiumDays * 24 * 3600 * 1000).ToString()).With("user", UserJson(a)));
		}

		/// <summary>The first deck is free; each further one costs the next decks_slots price (at most 5 decks).</summary>
		private void CreateDeck(ClientSession s, JsonObject m)
		{
			var a = s.Account;
			var prices = Data.DeckPrices();
			int index = a.Decks.Count - 1;
			bool free = a.Decks.Count == 0;
			if (a.Decks.Count >= 5 || (!free && (index >= prices.Count || !Pay(a, B(m, "isGold"), prices[index]))))
			{
				s.Send(Msg("create_deck", 400));
				return;
			}
			string title = S(m, "title");
			a.Decks.Add(new Deck { Id = a.Decks.Count == 0 ? 1 : a.Decks.Max(d => d.Id) + 1, Title = string.IsNullOrWhiteSpace(title) ? "New Deck" : title });
			s.Send(Msg("create_deck").With("decks", DecksJson(a)).With("user", UserJson(a)));
		}
		#endregion

		internal void Disconnected(ClientSession s)
		{
			Sessions.Remove(s);
			s.Searching = false;
			s.Room?.Left(s);
			foreach (var other in Sessions.Where(o => o.InviteFrom == s)) other.InviteFrom = null;
			if (s.InviteFrom != null)
			{
				s.InviteFrom.Send(Msg("battle_with_login_response", 475).With("agree", false));
				s.InviteFrom = null;
			}
			if (s.Account != null) Log("logout " + s.Account.Login);
		}
	}
}
