using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using LitJson;
using UnityEngine;

/// <summary>
/// Battle counterpart of InteractionNetwork, on the WarScene main camera beside GUIPlayer and
/// FinishGame: owns the socket handed over by the menu, sends every battle request and hands each
/// server message to the scene by its _op. Every message is seen from this client's side (left,
/// Player1) against the opponent (right, Enemy); isPlayer marks what this client did or owns.
/// </summary>
public class WorkingMessage : MonoBehaviour
{
	#region Public Variables
	/// <summary>
	/// Set in Awake, so GUIPlayer, the windows and the places can use it from their Start.
	/// </summary>
	public static WorkingMessage server;

	/// <summary>
	/// Last parsed message; spells read data and dataSpells from it inside UseSpell.
	/// </summary>
	public GettingMessage getMessage;

	/// <summary>
	/// Buildings on the field by grid cell, indexed [y, x].
	/// </summary>
	public GameObject[,] buildingsPlayer;
	public GameObject[,] buildingsEnemy;

	/// <summary>
	/// Build places by grid cell [y, x]: the player's plots and garrets share one coordinate space,
	/// and the enemy's places mirror it.
	/// </summary>
	public PlaceOfConstructionDOWN[,] placesPlayer;
	public PlaceOfGarret[,] garretsPlayer;
	public PlaceEnemy[,] placesEnemy;

	/// <summary>
	/// Heroes on the field by id; the hero object carries the same name.
	/// </summary>
	public Dictionary<string, GameObject> HeroesScene = new Dictionary<string, GameObject>();

	/// <summary>
	/// Raised after each server frame, once the resources are updated.
	/// </summary>
	public event Menu.DefaultEvent eventFrame;

	public TcpClient ClientServer
	{
		get { return clientServer; }
	}

	/// <summary>
	/// The player's spells by card id, filled by GUIPlayer.
	/// </summary>
	public Dictionary<string, RootSpell> SpellObject
	{
		set { spellObject = value; }
	}
	#endregion

	#region Private Variables
	private TcpClient clientServer;
	private NetworkStream stream;
	private byte[] dataRead = new byte[4096];
	private byte[] dataWrite;
	/// <summary>
	/// Bytes of a message not finished yet; they wait for the next read.
	/// </summary>
	private List<byte> allReadByte = new List<byte>();
	private string JsonMessageWrite;
	private string JsonMessageRead;

	private Dictionary<string, RootSpell> spellObject;
	/// <summary>
	/// The opponent's spells by card id, tagged "Enemy" so each plays on the right side.
	/// </summary>
	private Dictionary<string, RootSpell> enemySpells = new Dictionary<string, RootSpell>();

	private BattleChatComponent chatComponent;

	private List<PlaceOfConstructionDOWN> plots = new List<PlaceOfConstructionDOWN>();
	private List<PlaceOfGarret> garrets = new List<PlaceOfGarret>();

	//Hero components, and the x each hero glides to with its speed
	private Dictionary<string, RootPerson> heroesPerson = new Dictionary<string, RootPerson>();
	private Dictionary<string, float> heroesTarget = new Dictionary<string, float>();
	private Dictionary<string, float> heroesSpeed = new Dictionary<string, float>();
	private HashSet<string> heroesFrame = new HashSet<string>();
	private List<string> heroesRemove = new List<string>();
	private float lastFrameTime;
	private float frameTime = 0.25f;

	private int[] resources = new int[3];
	private int[] addResources = new int[3];
	#endregion

	#region Logic
	void Awake()
	{
		//Singleton
		server = this;
		clientServer = SavedVariables.variables.Server;
		stream = clientServer.GetStream();
		GatherPlaces();
	}

	void Start()
	{
		// Places are gathered in Awake and again here: hidden plots switch themselves off in their
		// Start, and the field may be built before or after this camera.
		GatherPlaces();
		FindPlaces();
		chatComponent = FindObjectOfType<BattleChatComponent>();
		// The opponent's spells exist before they are cast, so their Start has already run by
		// then.
		for (int i = 0; i < SavedVariables.variables.OpponentCart.Length; i++)
		{
			string cardId = SavedVariables.variables.OpponentCart[i].id;
			GameObject cardModel = Resources.Load("CartModels/" + cardId) as GameObject;
			if (!enemySpells.ContainsKey(cardId) && cardModel.GetComponent<RootSpell>() != null)
			{
				GameObject spell = Instantiate(cardModel, Vector3.one * 1000, cardModel.transform.rotation);
				spell.tag = "Enemy";
				enemySpells.Add(cardId, spell.GetComponent<RootSpell>());
			}
		}
		// The server starts the battle once this client has loaded the scene.
		SendOnServer(new ReadyMessage());
	}

	void Update()
	{
		ReadServer();
		MoveHeroes();
	}

	/// <summary>
	/// Reads what has arrived without blocking, then handles every finished message; a zero byte
	/// ends each one. A message is taken off the buffer before it is handled, so a failing handler
	/// loses only its own message.
	/// </summary>
	void ReadServer()
	{
		while (clientServer.Available > 0)
		{
			int count = stream.Read(dataRead, 0, dataRead.Length);
			for (int i = 0; i < count; i++)
			{
				allReadByte.Add(dataRead[i]);
			}
		}
		int end;
		while ((end = allReadByte.IndexOf(0)) >= 0)
		{
			JsonMessageRead = Encoding.UTF8.GetString(allReadByte.GetRange(0, end).ToArray());
			allReadByte.RemoveRange(0, end + 1);
			GetMessage();
		}
	}

	public void SendOnServer(object message)
	{
		// The server splits messages on a zero byte, so every request ends with "\0".
		JsonMessageWrite = JsonMapper.ToJson(message) + "\0";
		Debug.Log(JsonMessageWrite);
		dataWrite = Encoding.UTF8.GetBytes(JsonMessageWrite);
		stream.Write(dataWrite, 0, dataWrite.Length);
	}

	public void SetBuildingPlayer(byte x, byte y, GameObject building)
	{
		buildingsPlayer[y, x] = building;
	}

	public void SetBuildingEnemy(byte x, byte y, GameObject building)
	{
		buildingsEnemy[y, x] = building;
	}
	#endregion

	#region Messages
	void GetMessage()
	{
		getMessage = JsonMapper.ToObject<GettingMessage>(JsonMessageRead);
		// Frames come several times a second and are not written to the log.
		if (getMessage._op != "frame")
		{
			Debug.Log(JsonMessageRead);
		}
		// Refused requests (not enough resources and the like) change nothing.
		if (getMessage._status != 200)
		{
			return;
		}
		switch (getMessage._op)
		{
			case "start_battle":
				GUIPlayer.component.StartBattle();
				GUIPlayer.component.UpdateMaxResources(getMessage.count);
				break;
			case "frame":
				FrameUpdate();
				break;
			case "matchAddHero":
				AddHero(getMessage.hero, getMessage.isPlayer);
				break;
			case "conveyor":
				for (int i = 0; i < getMessage.conveyor.Length; i++)
				{
					AddHero(getMessage.conveyor[i], getMessage.isPlayer);
				}
				break;
			case "spell":
				// Each side casts with its own instance, so the spell plays at the caster's side.
				if (getMessage.isPlayer)
				{
					spellObject[getMessage.card].UseSpell(getMessage.enemy);
				}
				else
				{
					enemySpells[getMessage.card].UseSpell(getMessage.enemy);
				}
				break;
			case "build":
				if (getMessage.isPlayer)
				{
					PlacePlayer(getMessage.build.x, getMessage.build.y).BuildConstruction(getMessage.build.type);
				}
				else
				{
					placesEnemy[getMessage.build.y, getMessage.build.x].BuildConstruction(getMessage.build.type);
				}
				break;
			case "level_up":
				buildingsPlayer[getMessage.build.y, getMessage.build.x].GetComponent<BasicBuilding>().LevelRaise(getMessage.build.level);
				break;
			case "remove_build":
				if (getMessage.isPlayer)
				{
					PlacePlayer(getMessage.x, getMessage.y).DestroyBuild(getMessage.x, getMessage.y);
					buildingsPlayer[getMessage.y, getMessage.x] = null;
				}
				else
				{
					placesEnemy[getMessage.y, getMessage.x].DestroyBuild(getMessage.x, getMessage.y);
					buildingsEnemy[getMessage.y, getMessage.x] = null;
				}
				break;
			case "get_max_resources_count":
				GUIPlayer.component.UpdateMaxResources(getMessage.count);
				break;
			case "improvement":
				ForgeWindow.forgeWindow.UpdateSpecial(getMessage.toEnd, getMessage.type, getMessage.level);
				break;
			case "improvement_done":
				ForgeWindow.forgeWindow.UpdateSpecial(getMessage.type, getMessage.level);
				break;
			case "construct_improvement":
				ShopBuildersWindow.shopBuildersWindow.UpdateSpecial(getMessage.toEnd, getMessage.type, getMessage.level);
				break;
			case "construct_improvement_done":
				if (getMessage.isPlayer)
				{
					ShopBuildersWindow.shopBuildersWindow.UpdateSpecial(getMessage.type, getMessage.level);
				}
				// Of the opponent's research only the gate (line 2) shows on this side.
				else if (getMessage.type == 2)
				{
					GateUpdate.mainUpdate.GateLevel(false, getMessage.level);
				}
				break;
			case "gateChange":
				GateUpdate.mainUpdate.basePlayer.SetPass(getMessage.isClose);
				break;
			case "match_chat":
				// The [b] tags are NGUI markup that bold the sender name.
				chatComponent.NewMessage("[b]" + getMessage.from + ":[/b] " + getMessage.message);
				break;
			case "crossbow":
				Transform target = HeroesScene[getMessage.heroCrossbow].transform;
				if (getMessage.isPlayer)
				{
					// toEnd is the reload in milliseconds; the dial counts it down in seconds.
					GateUpdate.mainUpdate.PlayerCrossbow.GetComponent<Crossbow>().WithServerShoot(target, getMessage.toEnd / 1000f);
				}
				else
				{
					GateUpdate.mainUpdate.EnemyCrossbow.GetComponent<CrossbowRoot>().WithServerShoot(target);
				}
				break;
			case "connect":
				GUIPlayer.component.CheckServer = true;
				break;
			case "cancel_battle":
				GUIPlayer.component.OpponentCancelBattle();
				break;
			case "end_game":
				// The opponent gave up or left: the victory applies after the "enemy left" window.
				if ((getMessage.give_up || getMessage.disconnected) && getMessage.win)
				{
					FinishGame.component.SetDataRound(getMessage);
					FinishGame.component.EndGameGiveUp();
				}
				else
				{
					FinishGame.component.EndFight(getMessage, getMessage.win);
				}
				break;
		}
	}

	/// <summary>
	/// Resources, heroes, bases and hits of one server frame; the left side is this player.
	/// </summary>
	void FrameUpdate()
	{
		// Resource order is tree, cloth, mana, as GUIPlayer expects.
		resources[0] = (int)getMessage.playerLeft.wood;
		resources[1] = (int)getMessage.playerLeft.clothe;
		resources[2] = (int)getMessage.playerLeft.science;
		addResources[0] = (int)getMessage.playerLeft.woodIncrease;
		addResources[1] = (int)getMessage.playerLeft.clothIncrease;
		addResources[2] = (int)getMessage.playerLeft.scienceIncrease;
		GUIPlayer.component.ChangeResources(resources);
		GUIPlayer.component.ChangeAddResources(addResources);

		// Heroes glide to the new x over the time between server frames; frames read in the same
		// update keep the last interval.
		if (Time.time > lastFrameTime)
		{
			frameTime = Time.time - lastFrameTime;
			lastFrameTime = Time.time;
		}
		heroesFrame.Clear();
		HeroesFrame(getMessage.playerLeft.heroes);
		HeroesFrame(getMessage.playerRight.heroes);
		// A hero missing from the frame has left the field.
		heroesRemove.Clear();
		foreach (string id in HeroesScene.Keys)
		{
			if (!heroesFrame.Contains(id))
			{
				heroesRemove.Add(id);
			}
		}
		for (int i = 0; i < heroesRemove.Count; i++)
		{
			Destroy(HeroesScene[heroesRemove[i]]);
			HeroesScene.Remove(heroesRemove[i]);
			heroesPerson.Remove(heroesRemove[i]);
			heroesTarget.Remove(heroesRemove[i]);
			heroesSpeed.Remove(heroesRemove[i]);
		}

		Base basePlayer = GateUpdate.mainUpdate.basePlayer;
		Base baseEnemy = GateUpdate.mainUpdate.baseEnemy;
		// A base just rebuilt by GateLevel has no health bar until its Start runs next frame.
		if (basePlayer.HealthDynamicObject != null)
		{
			basePlayer.UpdateHealthLevel(getMessage.baseLeft);
		}
		if (baseEnemy.HealthDynamicObject != null)
		{
			baseEnemy.UpdateHealthLevel(getMessage.baseRight);
		}

		if (getMessage.attack != null)
		{
			for (int i = 0; i < getMessage.attack.Length; i++)
			{
				DamageData data = new DamageData();
				data.damage = getMessage.attack[i].damage;
				data.health = getMessage.attack[i].health;
				switch (getMessage.attack[i].id)
				{
					case "baseLeft":
						if (basePlayer.HealthDynamicObject != null)
						{
							basePlayer.SetDamageData(data);
						}
						break;
					case "baseRight":
						if (baseEnemy.HealthDynamicObject != null)
						{
							baseEnemy.SetDamageData(data);
						}
						break;
					default:
						heroesPerson[getMessage.attack[i].id].SetHealthRatio(data.health / 100f);
						heroesPerson[getMessage.attack[i].id].SendMessage("SetDamageData", data);
						break;
				}
			}
		}

		if (eventFrame != null)
		{
			eventFrame();
		}
	}
	#endregion

	#region Heroes
	/// <summary>
	/// Makes a hero from its card model at its side's base, named by its id; RootPerson turns it
	/// toward the enemy by its tag.
	/// </summary>
	void AddHero(ConveyorObj hero, bool isPlayer)
	{
		string id = hero.id.ToString();
		GameObject heroModel = Resources.Load("CartModels/" + hero.heroId) as GameObject;
		Vector3 basePosition = (isPlayer ? GateUpdate.mainUpdate.basePlayer : GateUpdate.mainUpdate.baseEnemy).mainTransform.position;
		GameObject heroObject = Instantiate(heroModel, new Vector3(basePosition.x, 0, basePosition.z), heroModel.transform.rotation);
		heroObject.name = id;
		heroObject.tag = isPlayer ? "Player1" : "Enemy";
		HeroesScene.Add(id, heroObject);
		heroesPerson.Add(id, heroObject.GetComponent<RootPerson>());
		heroesTarget.Add(id, basePosition.x);
		heroesSpeed.Add(id, 0);
	}

	void HeroesFrame(HeroesCurrentData[] heroes)
	{
		for (int i = 0; i < heroes.Length; i++)
		{
			string id = heroes[i].id;
			heroesFrame.Add(id);
			heroesTarget[id] = (float)heroes[i].xCord;
			heroesSpeed[id] = Mathf.Abs(heroesTarget[id] - HeroesScene[id].transform.position.x) / frameTime;
			heroesPerson[id].SetState(heroes[i].heroState);
		}
	}

	/// <summary>
	/// Each hero walks toward its frame x at a speed that gets it there by the next frame.
	/// </summary>
	void MoveHeroes()
	{
		foreach (KeyValuePair<string, RootPerson> hero in heroesPerson)
		{
			float x = hero.Value.mainTransform.position.x;
			hero.Value.SetPosition(Mathf.MoveTowards(x, heroesTarget[hero.Key], heroesSpeed[hero.Key] * Time.deltaTime));
		}
	}
	#endregion

	#region Field
	void GatherPlaces()
	{
		Gather(plots);
		Gather(garrets);
	}

	// Adds the active places of that kind not in the list yet.
	static void Gather<T>(List<T> places) where T : Component
	{
		foreach (T place in FindObjectsOfType<T>())
		{
			if (!places.Contains(place))
			{
				places.Add(place);
			}
		}
	}

	/// <summary>
	/// Builds the grids from the player's plots and garrets (their public x, y) and finds the
	/// enemy places by name, "PlaceEnemy" + x + y, on the same cells.
	/// </summary>
	void FindPlaces()
	{
		// The grids span the highest cell any plot or garret uses.
		int sizeX = 0, sizeY = 0;
		foreach (int[] cell in plots.Select(p => new int[] { p.x, p.y }).Concat(garrets.Select(g => new int[] { g.x, g.y })))
		{
			if (cell[0] >= sizeX) sizeX = cell[0] + 1;
			if (cell[1] >= sizeY) sizeY = cell[1] + 1;
		}
		placesPlayer = new PlaceOfConstructionDOWN[sizeY, sizeX];
		garretsPlayer = new PlaceOfGarret[sizeY, sizeX];
		placesEnemy = new PlaceEnemy[sizeY, sizeX];
		buildingsPlayer = new GameObject[sizeY, sizeX];
		buildingsEnemy = new GameObject[sizeY, sizeX];
		for (int i = 0; i < plots.Count; i++)
		{
			placesPlayer[plots[i].y, plots[i].x] = plots[i];
		}
		for (int i = 0; i < garrets.Count; i++)
		{
			garretsPlayer[garrets[i].y, garrets[i].x] = garrets[i];
		}
		for (int y = 0; y < sizeY; y++)
		{
			for (int x = 0; x < sizeX; x++)
			{
				GameObject place = GameObject.Find("PlaceEnemy" + x + y);
				if (place != null)
				{
					placesEnemy[y, x] = place.GetComponent<PlaceEnemy>();
				}
			}
		}
	}

	/// <summary>
	/// The player's plot or garret on a cell.
	/// </summary>
	ResourcePlaceLoad PlacePlayer(int x, int y)
	{
		if (placesPlayer[y, x] != null)
		{
			return placesPlayer[y, x];
		}
		return garretsPlayer[y, x];
	}
	#endregion
}
