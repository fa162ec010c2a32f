/*
 * Defines plain data shapes for game messages. SendedMessage and its subclasses each set an _op
 * string and stamp the room from SavedVariables.variables.Room when constructed. GettingMessage
 * and its nested classes hold incoming event data: frame resources, hero positions, damage,
 * conveyor entries and builds. Nothing here sends, parses or checks data; the classes only carry
 * fields.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for incoming data; _op starts as "gameEventUser" until something overwrites it.
/// </summary>
public class NetworkMessage
{
    public int _status;
    public string _op = "gameEventUser";
}

public class SendedMessage
    {
        public int room;
        public string _op = "gameEventUser";

        /// <summary>
        /// Room is read once here, so an instance keeps the room it was built in even if
        /// SavedVariables.variables.Room changes before it is used.
        /// </summary>
        public SendedMessage()
        {
            room = SavedVariables.variables.Room;
        }
    }

    /// <summary>
    /// classes for send message
    /// </summary>
public class CallPerson : SendedMessage
{
    public int heroInBag;

    public CallPerson()
    {
        // This runs after the base constructor, so "matchAddHero" replaces the inherited
        // "gameEventUser"; the same order sets _op in every subclass below.
        _op = "matchAddHero";
        room = SavedVariables.variables.Room;
    }
}

public class PayBuild : SendedMessage
{
    public BuildSend build;

    public PayBuild()
    {
        _op = "build";
        room = SavedVariables.variables.Room;
    }
}

public class UpLevelBuild : SendedMessage
{
    public BuildLevel build;

    public UpLevelBuild()
    {
        _op = "level_up";
        room = SavedVariables.variables.Room;
    }
}

public class ImproveMessage : SendedMessage
{
    public int type;
    public ImproveMessage()
    {
        room = SavedVariables.variables.Room;
        _op = "improvement";
    }
} 

/// <summary>
/// Gathers under one type the fields of many different incoming events; any field the data does not
/// fill stays at its default of null, 0 or false.
/// </summary>
public class GettingMessage : NetworkMessage
{
    public CurrentFrameData playerLeft;
    public CurrentFrameData playerRight;
    public Dictionary<string, string> dataSpells;
    public DamageCurrentData[] attack;
    public ConveyorObj[] conveyor;
    public ConveyorObj hero;
    public DataPlayer user;
    public HeroesInf[] heroes;
    public HeroesInf[] addCards;
    public BuildData build;
    public int baseLeft;
    public int baseRight;
    public int toEnd;
    public int type;
    public int level;
    public int blocked;
    public int heroInBag;
    public int cardInBag;
    public int x;
    public int y;
    public int count;
    public int gate_health;
    public string card;
    public string id;
    public string enemy;
    public string heroCrossbow;
    public string message;
    public string from;
    public DataBuildLoc data;
    public bool isClose;
    public bool isPlayer;
    public bool isMe;
    public bool win;
    public bool give_up;
    public bool disconnected;
}

/// <summary>
/// Per-side snapshot holding resource totals and their increase values as doubles, plus that side's
/// heroes.
/// </summary>
public class CurrentFrameData
{
    public double wood;
    public double clothe;
    public double science;
    public double woodIncrease;
    public double clothIncrease;
    public double scienceIncrease;
    public HeroesCurrentData[] heroes;
}

public class HeroesCurrentData
{
    public string id;
    public double xCord;
    public HeroState heroState;
}

public class DamageCurrentData
{
    public string id;
    public int damage;
    public int health; 
}

public class ConveyorObj
{
    public int id;
    public string heroId;
    /// <summary>
    /// As a byte, level holds only 0 to 255.
    /// </summary>
    public byte level;
    public bool fromConveyor;
}

public class BuildData
{
    public byte level;
    public byte x;
    public byte y;
    public TypeBuild type;
}
