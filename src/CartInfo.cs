/// <summary>
/// One owned card: its type, bag id, level and experience, rarity and the stats of its level.
/// </summary>
public class CartInfo
{
	// Card type id (22 is the "crisis" spell).
	public int id;

	// Server id of this copy.
	public int inBagId;

	public int level;

	public int exp;

	// Rarity: 0 green, 1 blue, 2 red.
	public byte unique;

	public bool IsSpell;

	// Sold cards keep their place so indexes stay valid.
	public bool IsSold;

	#region Costs
	public int mana;

	public int tree;

	public int cloth;
	#endregion

	#region Unit
	public int health;

	public int damage;
	#endregion

	// A card given with its stats (battle reward, promo code).
	public CartInfo(HeroesInf hero)
	{
		id = int.Parse(hero.id);
		inBagId = hero.inBagId;
		Refresh(hero);
	}

	// A card from the login list; stats is the design entry of its type at its level.
	public CartInfo(DataOfHeroes hero, HeroesInf stats)
	{
		id = int.Parse(hero.heroId);
		inBagId = hero.inBagId;
		level = hero.level;
		exp = hero.exp;
		SetStats(stats);
	}

	/// <summary>
	/// Takes the level, exp and stats of an upgraded or rewarded copy; type and bag id stay.
	/// </summary>
	public void Refresh(HeroesInf hero)
	{
		level = hero.level;
		exp = hero.exp;
		SetStats(hero);
	}

	private void SetStats(HeroesInf stats)
	{
		unique = stats.unique;
		IsSpell = stats.spell;
		mana = stats.mana;
		tree = stats.wood;
		cloth = stats.cloth;
		health = stats.health;
		damage = stats.damage;
	}
}
