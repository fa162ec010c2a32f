/// <summary>
/// Hero animation state sent in every server frame (HeroesCurrentData.heroState) as a number:
/// stand 0, move 1, attack 2, spell 3, death 4.
/// </summary>
public enum HeroState
{
	stand,
	move,
	attack,
	spell,
	death
}
