// Stand-in for the game's server: one match — pre-battle hero selection, then the battle ticks (plain rules, not the real game's).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	internal sealed class Hero
	{
		public int Id, Side, Level, Hp, MaxHp, Damage, InBag, Swings;
		public CardDef Def;
		public double X, Speed, AttackTimer, DeadFor;
		public int State; // HeroState: stand 0, move 1, attack 2, spell 3, death 4
		public DateTime StunUntil, ShieldUntil;
		public bool Alive => State != 4;
	}

	internal sealed class Cell
	{
		public bool Room;
		public int Type = -1, Level;
		public DateTime FrozenUntil;
	}

	internal sealed class Research
	{
		public bool Shop;
		public int Line, Level;
		public DateTime End;
	}

	/// <summary>One side of a match: a client or the training bot.</summary>
	internal sealed class Side
	{
		public ClientSession Session;
		public Account Account;
		public string Nick;
		public int Avatar;
		public List<OwnedCard> Cards = new List<OwnedCard>();
		public bool Selected, Ready;
		public double Wood = 100, Cloth = 60, Science = 40, CrossbowReload = 3, BotTimer = 3;
		public int BaseHp, MaxBaseHp;
		public Cell[,] Grid = new Cell[7, 2];
		public int[] Forge = new int[7];
		public int[] Shop = { 0, 1, 1, 0, 0 };
		public List<Research> Researching = new List<Research>();
		public bool GateClosed;
		/// <summary>The tutorial bot sends heroes half as often.</summary>
		public bool Tutorial;
		public DateTime CrisisUntil;
		public bool IsBot => Session == null;

		public Side()
		{
			for (int x = 0; x < 7; x++)
				for (int y = 0; y < 2; y++) Grid[x, y] = new Cell();
		}

		public IEnumerable<Cell> Buildings(int type) => Grid.Cast<Cell>().Where(c => c.Type == type);
	}

	internal sealed partial class Room
	{
		private enum Phase { Select, Loading, Running, Over }
		private static readonly double[] BaseX = { -35, 35 };
		private const int Lab = 0, Sawmill = 1, Weaving = 2, Forge = 3, RoomPlot = 4, ShopBuilders = 5, Bad = 6, Library = 7, Warehouse = 8, RoomGarret = 9;

		private readonly ServerState state;
		private readonly Side[] sides = new Side[2];
		private readonly bool training, duel;
		private readonly List<Hero> heroes = new List<Hero>();
		private readonly List<(object target, int damage, int health)> hits = new List<(object, int, int)>();
		private Phase phase = Phase.Select;
		private DateTime deadline;
		private bool timeupSent;
		private int nextHeroId = 1, ticks;
		private GameData Data => state.Data;

		public int Id { get; }

		/// <summary>True once the clients have gone to (or are loading) the battle scene.</summary>
		public bool InBattleScene => phase == Phase.Loading || phase == Phase.Running;

		public Room(ServerState state, ClientSession a, ClientSession b, bool training, bool duel, int level)
		{
			this.state = state;
			this.training = training;
			this.duel = duel;
			Id = state.NewRoomId();
			sides[0] = Join(a, 0);
			sides[1] = b != null ? Join(b, 1) : Bot(level);
			deadline = DateTime.UtcNow.AddMilliseconds(state.SelectTimeMs);
			state.Rooms.Add(this);
			for (int i = 0; i < 2; i++)
			{
				var other = sides[1 - i];
				sides[i].Session?.Send(ServerState.Msg("initCombat").With("enemyNick", other.Nick).With("training", training)
					.With("avatar", other.Avatar).With("room", Id));
			}
		}

		private Side Join(ClientSession s, int index)
		{
			s.Room = this;
			s.Side = index;
			s.Searching = false;
			return new Side { Session = s, Account = s.Account, Nick = s.Account.Login, Avatar = s.Account.Avatar };
		}

		/// <summary>The training bot: the common heroes, level 1 in the tutorial (level 1), else the player's best card level.</summary>
		private Side Bot(int level)
		{
			int cardLevel = level <= 1 ? 1 : sides[0].Account.Cards.Select(c => c.Level).DefaultIfEmpty(1).Max();
			var bot = new Side { Nick = "Bot", Avatar = 1, Selected = true, Ready = true, Tutorial = level <= 1 };
			int bag = 1;
			foreach (string id in new[] { "0", "2", "4", "5" })
				bot.Cards.Add(new OwnedCard { InBagId = bag++, HeroId = id, Level = cardLevel });
			bot.BotTimer = level <= 1 ? 8 : 3;
			return bot;
		}

		private Side SideOf(ClientSession s) => sides[s.Side];

		private void Send(int side, JsonObject message) => sides[side].Session?.Send(message);

		private void Both(Func<int, JsonObject> build)
		{
			for (int i = 0; i < 2; i++)
				if (sides[i].Session != null) sides[i].Session.Send(build(i));
		}

		private static JsonObject Msg(string op, int status = 200) => ServerState.Msg(op, status);

		#region Selection and start
		/// <summary>Ops of a client in this room; false lets the menu handler answer.</summary>
		public bool HandleBattle(ClientSession s, string op, JsonObject m)
		{
			switch (op)
			{
				case "selected_heroes": SelectHeroes(s, m); return true;
				case "cancel_battle":
					if (phase != Phase.Select) { s.Send(Msg(op, 400)); return true; }
					Send(1 - s.Side, Msg("cancel_battle"));
					Close();
					return true;
				case "ready":
					SideOf(s).Ready = true;
					if (phase == Phase.Loading && sides.All(x => x.Ready)) Start();
					else if (phase == Phase.Loading) deadline = DateTime.UtcNow.AddMilliseconds(state.ReadyWaitMs);
					return true;
				case "matchAddHero": case "spell": case "build": case "level_up": case "remove_build": case "improvement":
				case "construct_improvement": case "exchange": case "gateChange": case "get_max_resources_count":
				case "match_chat": case "giveUp": case "crossbow":
					if (phase != Phase.Running) s.Send(Msg(op, 400));
					else BattleOp(s.Side, op, m);
					return true;
			}
			return false;
		}

		private void SelectHeroes(ClientSession s, JsonObject m)
		{
			var side = SideOf(s);
			var ids = (m["heroes"] as JsonArray)?.Select(n => GameData.Int(n)).Distinct().ToList();
			var cards = ids?.Select(id => side.Account.Card(id)).Where(c => c != null).Take(side.Account.Slots).ToList();
			if (phase != Phase.Select || side.Selected || cards == null || cards.Count == 0)
			{
				s.Send(Msg("selected_heroes", 400));
				return;
			}
			side.Cards = cards;
			side.Selected = true;
			s.Send(Msg("selected_heroes"));
			Send(1 - s.Side, Msg("oppenent_selected_heroes"));
			if (sides.All(x => x.Selected))
			{
				phase = Phase.Loading;
				deadline = DateTime.UtcNow.AddMilliseconds(state.ReadyWaitMs + 20000);
				Both(i => Msg("opponent_info").With("opponentHeroes",
					ServerState.JArray(sides[1 - i].Cards, c => new JsonObject { ["id"] = c.HeroId, ["level"] = c.Level })));
			}
		}

		private void Start()
		{
			phase = Phase.Running;
			foreach (var side in sides)
				side.BaseHp = side.MaxBaseHp = state.BaseHealth;
			Both(i => Msg("start_battle").With("count", Cap(sides[i])));
		}

		/// <summary>Leaves the room without rewards.</summary>
		private void Close()
		{
			phase = Phase.Over;
			state.Rooms.Remove(this);
			foreach (var side in sides)
				if (side.Session != null && side.Session.Room == this) side.Session.Room = null;
		}

		/// <summary>The client's link closed.</summary>
		public void Left(ClientSession s)
		{
			if (phase == Phase.Running) End(1 - s.Side, false, true);
			else
			{
				sides[s.Side].Session = null;
				Send(1 - s.Side, Msg("cancel_battle"));
				Close();
			}
		}
		#endregion

		#region Ticking
		public void Tick(DateTime now)
		{
			if (phase == Phase.Select && now > deadline)
			{
				if (!timeupSent)
				{
					timeupSent = true;
					deadline = now.AddSeconds(15);
					for (int i = 0; i < 2; i++)
						if (!sides[i].Selected) Send(i, Msg("prepare_timeup"));
				}
				else
				{
					for (int i = 0; i < 2; i++)
						if (sides[i].Selected) Send(i, Msg("cancel_battle"));
					Close();
				}
				return;
			}
			if (phase == Phase.Loading && now > deadline)
			{
				for (int i = 0; i < 2; i++)
					if (sides[i].Ready) Send(i, Msg("cancel_battle"));
				Close();
				return;
			}
			if (phase != Phase.Running) return;
			Simulate(now, ServerState.TickMs / 1000.0 * state.BattleSpeed);
			if (phase == Phase.Running && ++ticks % 5 == 0) SendFrames();
		}

		private void Simulate(DateTime now, double dt)
		{
			for (int i = 0; i < 2; i++)
			{
				var side = sides[i];
				var (wood, cloth, science) = Income(side, now);
				int cap = Cap(side);
				side.Wood = Math.Min(cap, side.Wood + wood * dt);
				side.Cloth = Math.Min(cap, side.Cloth + cloth * dt);
				side.Science = Math.Min(cap, side.Science + science * dt);
				foreach (var r in side.Researching.Where(r => r.End <= now).ToList())
				{
					side.Researching.Remove(r);
					ResearchDone(i, r);
				}
				if (side.IsBot && (side.BotTimer -= dt) <= 0)
				{
					side.BotTimer = state.BotSpawnSeconds * (side.Tutorial ? 2 : 1);
					var card = side.Cards[state.Random.Next(side.Cards.Count)];
					Spawn(i, card);
				}
				Crossbow(i, dt);
			}
			foreach (var h in heroes.ToList()) MoveHero(h, now, dt);
			foreach (var h in heroes.Where(h => h.ShieldUntil != default && h.ShieldUntil <= now).ToList())
			{
				h.ShieldUntil = default;
				Both(v => Msg("spell").With("card", "14").With("enemy", h.Id.ToString()).With("isPlayer", v == h.Side)
					.With("dataSpells", new JsonObject { ["14"] = "end" }));
			}
			// A dead hero stays listed about a real second, whatever the battle speed, so the clients' frames show its death.
			heroes.RemoveAll(h => !h.Alive && (h.DeadFor += ServerState.TickMs / 1000.0) > 1.0);
			for (int i = 0; i < 2; i++)
				if (sides[i].BaseHp <= 0 && phase == Phase.Running)
				{
					SendFrames();
					End(1 - i, false, false);
				}
		}

		private void MoveHero(Hero h, DateTime now, double dt)
		{
			if (!h.Alive) return;
			if (h.StunUntil > now) { h.State = 0; return; }
			int dir = h.Side == 0 ? 1 : -1;
			double enemyBase = BaseX[1 - h.Side];
			var foe = heroes.Where(e => e.Alive && e.Side != h.Side && (e.X - h.X) * dir >= -0.5 && (e.X - h.X) * dir <= 2.0)
				.OrderBy(e => Math.Abs(e.X - h.X)).FirstOrDefault();
			bool atBase = Math.Abs(enemyBase - h.X) <= 3;
			if (foe != null || atBase)
			{
				// Every third swing is the hero's skill (HeroState spell).
				h.State = h.Swings % 3 == 2 ? 3 : 2;
				if ((h.AttackTimer -= dt) > 0) return;
				h.AttackTimer = 1;
				h.Swings++;
				if (foe != null) HitHero(foe, h.Damage, now);
				else HitBase(1 - h.Side, h.Damage);
				return;
			}
			// A closed gate keeps the side's heroes at their base.
			if (sides[h.Side].GateClosed && Math.Abs(h.X - BaseX[h.Side]) < 5) { h.State = 0; return; }
			h.State = 1;
			h.X += dir * h.Speed * dt;
		}

		private void HitHero(Hero target, int damage, DateTime now)
		{
			if (target.ShieldUntil > now) damage = 0;
			target.Hp = Math.Max(0, target.Hp - damage);
			if (target.Hp == 0) target.State = 4;
			hits.Add((target, damage, target.Hp * 100 / target.MaxHp));
		}

		private void HitBase(int side, int damage)
		{
			var s = sides[side];
			s.BaseHp = Math.Clamp(s.BaseHp - damage, 0, s.MaxBaseHp);
			hits.Add((side, damage, BasePercent(s)));
		}

		public void DamageBase(int side, int amount)
		{
			if (phase == Phase.Running) HitBase(side, amount);
		}

		public void SetResources(int side, double wood, double cloth, double science)
		{
			sides[side].Wood = wood; sides[side].Cloth = cloth; sides[side].Science = science;
		}

		/// <summary>Each base shoots the nearest enemy hero within 20 m every 3 s (the workshop's line 1 speeds and strengthens it).</summary>
		private void Crossbow(int i, double dt)
		{
			var side = sides[i];
			if ((side.CrossbowReload -= dt) > 0) return;
			var target = heroes.Where(h => h.Alive && h.Side != i && Math.Abs(h.X - BaseX[i]) <= 20).OrderBy(h => Math.Abs(h.X - BaseX[i])).FirstOrDefault();
			if (target == null) return;
			var line = Data.Improvement("shop_improvements", 1, side.Shop[1]);
			int reloadMs = 3000 - GameData.Int(line?["reloading"]);
			side.CrossbowReload = reloadMs / 1000.0;
			HitHero(target, 20 + GameData.Int(line?["damage"]), DateTime.UtcNow);
			Both(v => Msg("crossbow").With("heroCrossbow", target.Id.ToString()).With("isPlayer", v == i).With("toEnd", (int)(reloadMs / state.BattleSpeed)));
		}

		private void SendFrames()
		{
			var now = DateTime.UtcNow;
			Both(v =>
			{
				var attack = new JsonArray();
				foreach (var (target, damage, health) in hits)
					attack.Add(new JsonObject
					{
						["id"] = target is Hero h ? h.Id.ToString() : (int)target == v ? "baseLeft" : "baseRight",
						["damage"] = damage, ["health"] = health,
					});
				return Msg("frame").With("playerLeft", SideFrame(v, v, now)).With("playerRight", SideFrame(1 - v, v, now))
					.With("baseLeft", BasePercent(sides[v])).With("baseRight", BasePercent(sides[1 - v])).With("attack", attack);
			});
			hits.Clear();
		}

		private JsonObject SideFrame(int i, int viewer, DateTime now)
		{
			var side = sides[i];
			var (wood, cloth, science) = Income(side, now);
			return new JsonObject
			{
				["wood"] = Math.Floor(side.Wood), ["clothe"] = Math.Floor(side.Cloth), ["science"] = Math.Floor(side.Science),
				["woodIncrease"] = wood, ["clothIncrease"] = cloth, ["scienceIncrease"] = science,
				["heroes"] = ServerState.JArray(heroes.Where(h => h.Side == i), h => new JsonObject
				{
					["id"] = h.Id.ToString(), ["xCord"] = Math.Round(viewer == 0 ? h.X : -h.X, 2), ["heroState"] = h.State,
				}),
			};
		}

		private static int BasePercent(Side s) => s.MaxBaseHp == 0 ? 100 : (int)Math.Ceiling(s.BaseHp * 100.0 / s.MaxBaseHp);
		#endregion

		#region Economy
		/// <summary>Per second: 2 wood, 2 cloth, 1 science, plus each working sawmill/weaving/lab's effect; a library adds its effect in percent to science.</summary>
		private (int wood, int cloth, int science) Income(Side s, DateTime now)
		{
			int Sum(int type, string kind) => s.Buildings(type).Where(c => c.FrozenUntil <= now)
				.Sum(c => GameData.Int(Data.Building(kind, c.Level)?["effect"]));
			int science = 1 + Sum(Lab, "laboratory");
			science += science * s.Buildings(Library).Sum(c => GameData.Int(Data.Building("library", 1)?["effect"])) / 100;
			return (2 + Sum(Sawmill, "sawmill"), 2 + Sum(Weaving, "weaving"), science);
		}

		private int Cap(Side s) => 200 + s.Buildings(Warehouse).Sum(c => GameData.Int(Data.Building("warehouse", 1)?["effect"]));

		private bool Pay(Side s, int wood, int cloth, int science)
		{
			if (s.CrisisUntil > DateTime.UtcNow)
			{
				wood = wood * 3 / 2; cloth = cloth * 3 / 2; science = science * 3 / 2;
			}
			if (s.Wood < wood || s.Cloth < cloth || s.Science < science) return false;
			s.Wood -= wood; s.Cloth -= cloth; s.Science -= science;
			return true;
		}

		private bool Pay(Side s, JsonNode price) =>
			price == null || Pay(s, GameData.Int(price["wood"]), GameData.Int(price["clothe"]), GameData.Int(price["mana"]));
		#endregion
	}
}
