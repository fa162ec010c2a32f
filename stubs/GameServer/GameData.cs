// Stand-in for the game's server: design data (data/design_document.json) and the card catalogue it hands out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>One card type: hero (walks and fights) or spell; rarity 0 normal, 1 unique, 2 hero.</summary>
	public sealed class CardDef
	{
		public string Id;
		public bool Spell;
		public byte Unique;
		public int Mana, Wood, Cloth, Health, Damage;
		public double Speed;   // hero: metres per second
		public int DurationMs; // spell: effect time sent back with the echo

		public CardDef(string id, bool spell, byte unique, int mana, int wood, int cloth, int health, int damage, double speed, int durationMs = 0)
		{
			Id = id; Spell = spell; Unique = unique; Mana = mana; Wood = wood; Cloth = cloth;
			Health = health; Damage = damage; Speed = speed; DurationMs = durationMs;
		}

		/// <summary>Stats grow by a tenth of the base per level above 1.</summary>
		public int HealthAt(int level) => Health + Health * (level - 1) / 10;
		public int DamageAt(int level) => Damage + Damage * (level - 1) / 10;
	}

	public sealed class GameData
	{
		public const int MaxCardLevel = 10;

		/// <summary>The cards the client has models for (Resources/CartModels/&lt;id&gt;, classes AI&lt;id&gt;).</summary>
		public static readonly CardDef[] Cards =
		{
			new CardDef("0", false, 0, 0, 20, 10, 120, 12, 2.0),
			new CardDef("2", false, 0, 0, 25, 15, 150, 10, 1.6),
			new CardDef("4", false, 1, 0, 40, 20, 220, 18, 1.4),
			new CardDef("5", false, 1, 5, 30, 30, 180, 22, 1.8),
			new CardDef("15", false, 2, 10, 60, 40, 400, 30, 1.2),
			new CardDef("19", false, 2, 15, 50, 50, 320, 40, 1.5),
			new CardDef("1", false, 0, 0, 20, 15, 130, 11, 1.8),
			new CardDef("3", false, 0, 0, 30, 10, 160, 9, 1.6),
			new CardDef("6", false, 1, 5, 35, 25, 200, 16, 1.5),
			new CardDef("7", false, 1, 0, 45, 15, 240, 14, 1.3),
			new CardDef("8", false, 1, 10, 25, 35, 170, 20, 1.7),
			new CardDef("10", false, 1, 5, 40, 30, 210, 19, 1.5),
			new CardDef("16", false, 2, 15, 55, 45, 380, 32, 1.3),
			new CardDef("20", false, 2, 10, 60, 35, 420, 28, 1.2),
			new CardDef("21", false, 2, 20, 50, 50, 360, 36, 1.4),
			new CardDef("23", false, 2, 25, 65, 55, 450, 38, 1.1),
			new CardDef("9", true, 0, 20, 0, 0, 0, 0, 0, 3000),
			new CardDef("11", true, 1, 30, 0, 0, 0, 0, 0, 10000),
			new CardDef("12", true, 0, 15, 0, 0, 0, 25, 0, 0),
			new CardDef("13", true, 0, 25, 0, 0, 0, 0, 0, 0),
			new CardDef("14", true, 1, 20, 0, 0, 0, 0, 0, 8000),
			new CardDef("17", true, 1, 35, 0, 0, 0, 60, 0, 0),
			new CardDef("18", true, 2, 40, 0, 0, 0, 0, 0, 5000),
			new CardDef("22", true, 2, 45, 0, 0, 0, 0, 0, 15000),
		};

		/// <summary>Cards of a new account (three slots open).</summary>
		public static readonly string[] StarterCards = { "0", "0", "2", "4", "9", "13" };

		private JsonNode design;

		public GameData(string dataDir) { DataDir = dataDir; }

		public string DataDir { get; }

		public static CardDef Card(string id) => Cards.FirstOrDefault(c => c.Id == id);

		/// <summary>Read when first needed, so a file written after the start is still used.</summary>
		public JsonNode Design
		{
			get
			{
				if (design == null)
				{
					string file = Path.Combine(DataDir, "design_document.json");
					if (File.Exists(file))
					{
						try { design = JsonNode.Parse(File.ReadAllText(file)); } catch { }
					}
				}
				return design ?? new JsonObject();
			}
		}

		public static int Int(JsonNode node, int fallback = 0)
		{
			if (node is JsonValue v)
			{
				if (v.TryGetValue<int>(out int i)) return i;
				if (v.TryGetValue<long>(out long l)) return (int)l;
				if (v.TryGetValue<double>(out double d)) return (int)d;
				if (v.TryGetValue<string>(out string s) && int.TryParse(s, out i)) return i;
				if (v.TryGetValue<bool>(out bool b)) return b ? 1 : 0;
			}
			return fallback;
		}

		/// <summary>Gold and silver of a priced entry, e.g. of Design["buy_collections"]["2"].</summary>
		public static (int gold, int silver) Price(JsonNode entry) => (Int(entry?["gold"]), Int(entry?["silver"]));

		public int MaxHeroExp => Int(Design["max_hero_exp"]);

		/// <summary>Upgrade price to level <paramref name="level"/> for a rarity (cards_levels).</summary>
		public (int gold, int silver) CardLevelPrice(byte unique, int level) => Price(Design["cards_levels"]?[unique.ToString()]?[level.ToString()]);

		public int SellReward(byte unique) => Int(Design["sell_cards"]?[unique == 0 ? "normal" : unique == 1 ? "unique" : "hero"]);

		/// <summary>The price list of extra card slots in key order (the first is the 4th slot).</summary>
		public List<(int gold, int silver)> SlotPrices() => PriceList("cards_slots");

		/// <summary>Player level that unlocks the extra slot number <paramref name="index"/> (cards_slots "id").</summary>
		public int SlotUnlockLevel(int index) =>
			Int((Design["cards_slots"] as JsonObject)?.OrderBy(kv => int.TryParse(kv.Key, out int k) ? k : 0).ElementAtOrDefault(index).Value?["id"]);

		public List<(int gold, int silver)> DeckPrices() => PriceList("decks_slots");

		private List<(int gold, int silver)> PriceList(string section)
		{
			var list = new List<(int, int)>();
			if (Design[section] is JsonObject o)
				foreach (var kv in o.OrderBy(kv => int.TryParse(kv.Key, out int k) ? k : 0))
					list.Add(Price(kv.Value));
			return list;
		}

		public int AvatarPrice => Int(Design["avatars"]?["gold"]);

		/// <summary>Player level table: (level, sum exp to reach it, exp to the next, win/lose exp reward).</summary>
		public List<(int level, int sum, int toNext, int win, int loose)> Levels() => (Design["levels"] as JsonArray ?? new JsonArray())
			.Select(l => (Int(l["level"]), Int(l["sum"]), Int(l["to_next"]), Int(l["add_rewards"]?["win"]), Int(l["add_rewards"]?["loose"]))).ToList();

		/// <summary>One building level entry {level, wood, clothe, mana, effect}; level is 1-based.</summary>
		public JsonNode Building(string kind, int level)
		{
			JsonNode node = Design[kind];
			if (node is JsonArray a) return a.Count == 0 ? null : a[Math.Clamp(level - 1, 0, a.Count - 1)];
			return node;
		}

		/// <summary>Improvement line entry of forge_improvements / shop_improvements; level is 1-based.</summary>
		public JsonNode Improvement(string section, int line, int level)
		{
			if (Design[section]?[line.ToString()] is JsonArray a && level >= 1 && level <= a.Count) return a[level - 1];
			return null;
		}
	}
}
