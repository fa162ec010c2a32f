/*
 * Defines more request shapes. Each sets a fixed _op and copies the current room at construction.
 * BuildLevel and BuildSend are the grid-position payloads that UpLevelBuild and PayBuild carry.
 */
using UnityEngine;

/// <summary>
/// Declares room and _op itself instead of inheriting SendedMessage, so it fills the same fields
/// but is not a SendedMessage.
/// </summary>
public class BuildDestroyMessage
{
    public int room;
    public int x;
    public int y;
    public string _op = "remove_build";

    /// <summary>
    /// Leaves x and y at 0.
    /// </summary>
    public BuildDestroyMessage()
    {
        room = SavedVariables.variables.Room;
    }

    public BuildDestroyMessage(int x, int y)
    {
        room = SavedVariables.variables.Room;
        this.x = x;
        this.y = y;
    }
}

public class BuildLevel
{
    public int x;
    public int y;
}

public class BuildSend
{
    public int x;
    public int y;
    public TypeBuild type;
}

public class ExchangeMessage
    {
        public string _op;
        public int room;
        public int getType;
        public int sendType;
        public int getCount;

        public ExchangeMessage()
        {
            _op = "exchange";
            room = SavedVariables.variables.Room;
        }
    }

public class SpellMessage : SendedMessage
{
    public int cardInBag;
    public string hero;

    public SpellMessage()
    {
        _op = "spell";
        room = SavedVariables.variables.Room;
    }
}

/// <summary>
/// Inherits the "spell" _op from SpellMessage and adds only a byte grid cell, 0 to 255 on each
/// axis.
/// </summary>
public class SabotageMessage : SpellMessage
{
    public byte x;
    public byte y;
}

public class CrossbowFire : SendedMessage
{
    public string hero;

    public CrossbowFire()
    {
        _op = "crossbow";
        room = SavedVariables.variables.Room;
    }
}

public class ChatBattleMessage : SendedMessage
    {
        public string message;

        public ChatBattleMessage()
        {
            _op = "match_chat";
            room = SavedVariables.variables.Room;
        }
    }
