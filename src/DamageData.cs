/// <summary>
/// One hit on a base or hero: damage above 0 hurts, below 0 heals, 0 was blocked; health is the
/// target's health left in percent (0 to 100).
/// </summary>
public class DamageData
{
	public int damage;
	public int health;
}
