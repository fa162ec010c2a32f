using System.Collections.Generic;
using System.Net.Sockets;

/// <summary>
/// Session state that lives across the Menu and WarScene loads: the open connection, the
/// battle room and mode, the chosen deck and the opponent.
/// </summary>
public class SavedVariables
{
	public static SavedVariables variables = new SavedVariables();

	public static void NewVariables()
	{
		variables = new SavedVariables();
	}

	#region Connection
	// The connected client handed from the menu to the battle and back.
	public TcpClient Server { get; set; }

	// Logged in already when the menu scene loads.
	public bool IsConnect { get; set; }

	// The menu must open the connection again when it loads.
	public bool IsReconnect { get; set; }

	// The localization CSV was downloaded in this run.
	public bool IsLoadLocalization { get; set; }
	#endregion

	#region Battle
	// Room of the current battle, stamped into every battle message.
	public int Room { get; set; }

	public bool IsTrain { get; set; }

	public bool IsDuel { get; set; }

	// Bag ids of the heroes chosen for the battle.
	public List<int> PlayerCart { get; set; }

	// Written at the battle start; nothing reads it.
	public string NameOpponent { set { } }

	public int AvatarOpponent { get; set; }

	public HeroesOpponent[] OpponentCart { get; set; }
	#endregion
}
