/// <summary>
/// Answer to the "GetTypeObject" request: buildings reply Build, heroes reply Hero; None until a
/// reply arrives.
/// </summary>
public enum TypeEnemy
{
	None,
	Build,
	Hero
}
