/// <summary>
/// Holds a HeroesInf card's prices, stats and resource costs, copied field by field in the
/// constructor.
/// </summary>
public class CartUpdate
{
    public int goldUpdate;
    public int silverUpdate;
    public int nextDamage;
    public int nextHealth;
    public int inBagId;
    public int nextMana;
    public int nextCloth;
    public int nextTree;
    public bool IsHero;

    public CartUpdate(HeroesInf infCart)
    {
        goldUpdate = infCart.goldPrice;
        silverUpdate = infCart.silverPrice;
        nextDamage = infCart.damage;
        nextHealth = infCart.health;
        // A card counts as a hero whenever it is not a spell.
        IsHero = !infCart.spell;
        inBagId = infCart.inBagId;
        nextCloth = infCart.cloth;
        nextTree = infCart.wood;
        nextMana = infCart.mana;
    }
}
