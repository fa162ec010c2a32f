using System.Collections.Generic;

/// <summary>
/// Profile of the logged-in player (filled from the server's DataPlayer) and the experience per
/// level from the design document.
/// </summary>
public class GameVariables
{
	#region Static
	public static GameVariables variables = new GameVariables();

	// Index = level - 1: sumExp is the experience at the start of the level, ToUpLevel the
	// experience from there to the next level.
	public static LevelPlayer[] levelsData;

	public static void NewVariables()
	{
		variables = new GameVariables();
	}

	public static void UpdateLevelsData(DataLevelPlayer[] levels)
	{
		levelsData = new LevelPlayer[levels.Length];
		for (int i = 0; i < levels.Length; i++)
		{
			levelsData[i] = new LevelPlayer(levels[i].sum, levels[i].to_next);
		}
	}

	// The prices of extra decks: no script reads them, so they are not kept.
	public static void UpdateDecksData(Dictionary<string, DataBasePlayer> decksSlots)
	{
	}
	#endregion

	#region Player
	public int uID;

	public int Gold { get; private set; }

	public int Silver { get; private set; }

	public int Level { get; private set; }

	public int Exp { get; private set; }

	public int Rating { get; private set; }

	public int Avatar { get; set; }

	// Premium time left in milliseconds; 0 when there is none.
	public long EndPremium { get; private set; }

	public string Email { get; private set; }

	public List<int> AvailableAvatars { get; private set; }

	// Open card slots of a deck; the first three are free.
	public int AvailableSlots { get; private set; }

	// Slots that can be bought now.
	public int AmountPaySlots { get; private set; }

	public GameVariables()
	{
		Level = 1;
		Email = string.Empty;
		AvailableAvatars = new List<int>();
	}

	public void PlayerDataInit(DataPlayer data)
	{
		Gold = data.gold;
		Silver = data.silver;
		Level = data.level;
		Exp = data.exp;
		Rating = data.rating;
		Avatar = data.currentAvatar;
		long endPremium;
		long.TryParse(data.premium, out endPremium);
		EndPremium = endPremium;
		Email = data.email ?? string.Empty;
		AvailableAvatars = data.avatars ?? new List<int>();
		AvailableSlots = data.slots;
		AmountPaySlots = data.slots_to_buy;
	}
	#endregion
}
