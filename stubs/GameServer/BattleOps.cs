// Stand-in for the game's server: the battle requests (heroes, spells, buildings, research, market, gate, chat, give-up) and the end of a match.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	internal sealed partial class Room
	{
		private static readonly string[] PlotKinds = { "laboratory", "sawmill", "weaving", "forge", null, "shop" };

		private void BattleOp(int i, string op, JsonObject m)
		{
			var side = sides[i];
			bool ok = true;
			switch (op)
			{
				case "matchAddHero":
					var card = side.Cards.FirstOrDefault(c => c.InBagId == GameData.Int(m["heroInBag"]));
					ok = card != null && !card.Def.Spell && Pay(side, card.Def.Wood, card.Def.Cloth, card.Def.Mana);
					if (ok) Spawn(i, card);
					break;
				case "spell": ok = Spell(i, m); break;
				case "build": ok = Build(i, m["build"] as JsonObject); break;
				case "level_up":
					var at = m["build"] as JsonObject;
					var cell = CellAt(side, GameData.Int(at?["x"], -1), GameData.Int(at?["y"], -1));
					ok = cell != null && cell.Type >= Lab && cell.Type <= Weaving && cell.Level < 5 && Pay(side, Data.Building(PlotKinds[cell.Type], cell.Level + 1));
					if (ok)
					{
						cell.Level++;
						Send(i, Msg(op).With("build", new JsonObject { ["x"] = at["x"].DeepClone(), ["y"] = at["y"].DeepClone(), ["level"] = cell.Level }).With("isPlayer", true));
					}
					break;
				case "remove_build":
					int x = GameData.Int(m["x"], -1), y = GameData.Int(m["y"], -1);
					var old = CellAt(side, x, y);
					ok = old != null && old.Type >= 0 && old.Type != RoomPlot && old.Type != RoomGarret;
					if (ok)
					{
						side.Researching.RemoveAll(r => r.Shop ? old.Type == ShopBuilders : old.Type == Forge);
						// The room stays, ready for another building.
						old.Type = x <= 3 ? RoomPlot : RoomGarret; old.Level = 1;
						Both(v => Msg(op).With("x", x).With("y", y).With("isPlayer", v == i));
					}
					break;
				case "improvement":
				case "construct_improvement":
					ok = Improve(i, op == "construct_improvement", GameData.Int(m["type"]));
					break;
				case "exchange": ok = Exchange(side, m); if (ok) Send(i, Msg(op)); break;
				case "gateChange":
					side.GateClosed = !side.GateClosed;
					Send(i, Msg(op).With("isClose", side.GateClosed));
					break;
				case "get_max_resources_count": Send(i, Msg(op).With("count", Cap(side))); break;
				case "match_chat":
					string text = m["message"] is JsonValue t && t.TryGetValue<string>(out string s) ? s : null;
					if (!training && !string.IsNullOrWhiteSpace(text)) Both(v => Msg(op).With("from", side.Nick).With("message", text));
					break;
				case "giveUp": End(1 - i, true, false); break;
				case "crossbow": break; // the bases shoot by themselves here
			}
			if (!ok) Send(i, Msg(op, 400));
		}

		private void Spawn(int i, OwnedCard card)
		{
			var d = card.Def;
			var side = sides[i];
			int hpBonus = 0, dmgBonus = 0;
			for (int line = 1; line <= 6; line++)
			{
				int effect = GameData.Int(Data.Improvement("forge_improvements", line, side.Forge[line])?["effect"]);
				if (line % 2 == 1) dmgBonus += effect; else hpBonus += effect;
			}
			var h = new Hero
			{
				Id = nextHeroId++, Side = i, Def = d, Level = card.Level, InBag = card.InBagId, X = BaseX[i], Speed = d.Speed,
				MaxHp = d.HealthAt(card.Level) * (100 + hpBonus) / 100, Damage = d.DamageAt(card.Level) * (100 + dmgBonus) / 100, State = 1,
			};
			h.Hp = h.MaxHp;
			heroes.Add(h);
			Both(v => Msg("matchAddHero").With("hero", new JsonObject { ["id"] = h.Id, ["heroId"] = d.Id, ["level"] = h.Level, ["fromConveyor"] = false })
				.With("heroInBag", card.InBagId).With("isPlayer", v == i));
		}

		private bool Spell(int i, JsonObject m)
		{
			var side = sides[i];
			var enemy = sides[1 - i];
			var card = side.Cards.FirstOrDefault(c => c.InBagId == GameData.Int(m["cardInBag"]));
			if (card == null || !card.Def.Spell) return false;
			var now = DateTime.UtcNow;
			string targetName = m["hero"] is JsonValue tv && tv.TryGetValue<string>(out string tn) ? tn : null;
			var target = heroes.FirstOrDefault(h => h.Alive && h.Id.ToString() == targetName);
			string id = card.Def.Id;
			bool needsEnemy = id == "9" || id == "17" || id == "18", needsFriend = id == "14";
			if ((needsEnemy && (target == null || target.Side == i)) || (needsFriend && (target == null || target.Side != i))) return false;
			// The client keeps one shield per hero.
			if (needsFriend && target.ShieldUntil != default) return false;
			int x = GameData.Int(m["x"]), y = GameData.Int(m["y"]);
			var building = id == "11" ? CellAt(enemy, x, y) : null;
			if (id == "11" && (building == null || building.Type < 0)) return false;
			if (!Pay(side, 0, 0, card.Def.Mana)) return false;
			int power = 100 + 10 * (card.Level - 1);
			// Effect times run faster with the battle, as the research times do.
			int duration = (int)(card.Def.DurationMs / state.BattleSpeed);
			switch (id)
			{
				case "9": target.StunUntil = now.AddMilliseconds(duration); break;
				case "11":
					building.FrozenUntil = now.AddSeconds(15);
					foreach (var r in enemy.Researching.Where(r => r.Shop ? building.Type == ShopBuilders : building.Type == Forge)) r.End = r.End.AddSeconds(15);
					break;
				case "12":
					foreach (var h in heroes.Where(h => h.Alive && h.Side != i).ToList()) HitHero(h, card.Def.Damage * power / 100, now);
					break;
				case "13": HitBase(i, -side.MaxBaseHp * 15 * power / 10000); break;
				case "14": target.ShieldUntil = now.AddMilliseconds(duration); break;
				case "17": HitHero(target, card.Def.Damage * power / 100, now); break;
				case "18":
					target.X = BaseX[target.Side];
					target.StunUntil = now.AddMilliseconds(duration);
					break;
				case "22": enemy.CrisisUntil = now.AddMilliseconds(duration); break;
			}
			var data = new JsonObject { ["x"] = x, ["y"] = y, ["duration"] = duration };
			Both(v =>
			{
				var msg = Msg("spell").With("card", id).With("isPlayer", v == i).With("data", data.DeepClone());
				if (target != null) msg["enemy"] = target.Id.ToString();
				return msg;
			});
			return true;
		}

		private static Cell CellAt(Side s, int x, int y) => x >= 0 && x < 7 && y >= 0 && y < 2 ? s.Grid[x, y] : null;

		/// <summary>Plots (x 0..3; x 3 after workshop line 3) take a room first, then Lab/Sawmill/Weaving/Forge/ShopBuilders;
		/// garrets (x 4..6) take a garret room first, then Library/Warehouse/Bad.</summary>
		private bool Build(int i, JsonObject b)
		{
			var side = sides[i];
			int x = GameData.Int(b?["x"], -1), y = GameData.Int(b?["y"], -1), type = GameData.Int(b?["type"], -1);
			var cell = CellAt(side, x, y);
			if (cell == null || cell.Type >= 0 && cell.Type != RoomPlot && cell.Type != RoomGarret) return false;
			bool plot = x <= 3;
			if (plot && x == 3 && side.Shop[3] < 1) return false;
			JsonNode price;
			if (type == RoomPlot || type == RoomGarret)
			{
				if (cell.Room || (type == RoomPlot) != plot) return false;
				price = Data.Building(type == RoomPlot ? "room" : "room_garet", 1);
			}
			else if (plot && type >= Lab && type <= ShopBuilders)
			{
				if (!cell.Room || cell.Type != RoomPlot) return false;
				if ((type == Forge || type == ShopBuilders) && side.Buildings(type).Any()) return false;
				price = Data.Building(PlotKinds[type], 1);
			}
			else if (!plot && type >= Bad && type <= Warehouse)
			{
				if (!cell.Room || cell.Type != RoomGarret) return false;
				price = type == Bad ? null : Data.Building(type == Library ? "library" : "warehouse", 1);
			}
			else return false;
			if (!Pay(side, price)) return false;
			cell.Room = true;
			cell.Type = type;
			cell.Level = 1;
			Both(v => Msg("build").With("build", new JsonObject { ["x"] = x, ["y"] = y, ["type"] = type, ["level"] = 1 }).With("isPlayer", v == i));
			if (type == Warehouse) Send(i, Msg("get_max_resources_count").With("count", Cap(side)));
			return true;
		}

		/// <summary>Forge lines 1..6 (odd lines add damage, even lines health, in percent); workshop lines 1..4
		/// (crossbow, gate, extra plot, market). Paid at start, done after ResearchMs.</summary>
		private bool Improve(int i, bool shop, int line)
		{
			var side = sides[i];
			string section = shop ? "shop_improvements" : "forge_improvements";
			int[] levels = shop ? side.Shop : side.Forge;
			if (line < 1 || line >= levels.Length || !side.Buildings(shop ? ShopBuilders : Forge).Any()) return false;
			if (side.Researching.Any(r => r.Shop == shop && r.Line == line)) return false;
			var next = Data.Improvement(section, line, levels[line] + 1);
			if (next == null || !Pay(side, shop ? GameData.Int(next["wood"]) : 0, 0, shop ? 0 : GameData.Int(next["mana"]))) return false;
			var research = new Research { Shop = shop, Line = line, Level = levels[line] + 1, End = DateTime.UtcNow.AddMilliseconds(state.ResearchMs / state.BattleSpeed) };
			side.Researching.Add(research);
			Send(i, Msg(shop ? "construct_improvement" : "improvement").With("type", line).With("level", levels[line]).With("toEnd", (int)(state.ResearchMs / state.BattleSpeed)));
			return true;
		}

		private void ResearchDone(int i, Research r)
		{
			var side = sides[i];
			if (!r.Shop)
			{
				side.Forge[r.Line] = r.Level;
				Send(i, Msg("improvement_done").With("type", r.Line).With("level", r.Level));
				return;
			}
			side.Shop[r.Line] = r.Level;
			Send(i, Msg("construct_improvement_done").With("type", r.Line).With("level", r.Line == 3 ? r.Level - 1 : r.Level).With("isPlayer", true));
			if (r.Line == 2) Send(1 - i, Msg("construct_improvement_done").With("type", 2).With("level", r.Level).With("isPlayer", false));
		}

		/// <summary>Market (workshop line 4): getCount of one resource for getCount plus the level's fee in percent of another.</summary>
		private bool Exchange(Side side, JsonObject m)
		{
			int get = GameData.Int(m["getType"]), give = GameData.Int(m["sendType"]), count = GameData.Int(m["getCount"]);
			if (side.Shop[4] < 1 || get == give || count <= 0 || get < 2 || get > 4 || give < 2 || give > 4) return false;
			int fee = GameData.Int(Data.Improvement("shop_improvements", 4, side.Shop[4])?["effect"]);
			int cost = (count * (100 + fee) + 99) / 100;
			ref double Res(int type) { if (type == 2) return ref side.Science; if (type == 3) return ref side.Wood; return ref side.Cloth; }
			if (Res(give) < cost) return false;
			Res(give) -= cost;
			Res(get) = Math.Min(Cap(side), Res(get) + count);
			return true;
		}

		/// <summary>Ends the match: rewards for the clients (none in a duel) and end_game to those still connected.</summary>
		private void End(int winner, bool giveUp, bool disconnected)
		{
			if (phase == Phase.Over) return;
			for (int i = 0; i < 2; i++)
			{
				var side = sides[i];
				if (side.IsBot && side.Account == null) continue;
				bool win = i == winner;
				var cards = new List<OwnedCard>();
				var added = new List<OwnedCard>();
				var a = side.Account;
				if (!duel)
				{
					var level = state.Data.Levels().FirstOrDefault(l => l.level == a.Level);
					a.Exp += win ? level.win : level.loose;
					state.UpdateLevel(a);
					a.Silver += win ? 50 + 10 * a.Level : 15 + 5 * a.Level;
					if (!training) a.Rating = Math.Max(0, a.Rating + (win ? 25 : -15));
					foreach (var c in side.Cards.Select(c => a.Card(c.InBagId)).Where(c => c != null))
					{
						c.Exp = Math.Min(state.Data.MaxHeroExp, c.Exp + (win ? 20 : 10));
						cards.Add(c);
					}
					if (win && !training)
					{
						var pool = GameData.Cards.Where(c => c.Unique == 0).ToArray();
						added.Add(a.AddCard(pool[state.Random.Next(pool.Length)].Id));
					}
				}
				var session = side.Session;
				if (session != null && session.Room == this && !(disconnected && !win))
					session.Send(Msg("end_game").With("win", win).With("give_up", giveUp).With("disconnected", disconnected)
						.With("user", state.UserJson(a)).With("heroes", ServerState.JArray(cards, state.HeroInf))
						.With("addCards", ServerState.JArray(added, state.HeroInf)));
			}
			Close();
		}
	}
}
