using UnityEngine;

/// <summary>
/// Base of every hero on the field. State, position and health come from the server frames through
/// WorkingMessage; each frame the hook of the current state runs, then BackedFunc. numberCart is the
/// card id, the index into clipContainer.
/// </summary>
public class RootPerson : ComponentObject
{
	#region Public Variables

	/// <summary>
	/// Sounds of each hero kind by card id, one set per kind; no clips are assigned here.
	/// </summary>
	public static ClipHeroes[] clipContainer;

	#endregion

	#region Protected variables

	[SerializeField]
	protected string Skill;
	[SerializeField]
	protected string[] KicksRandom;
	protected Ray currentRay;
	protected HeroState heroState;
	protected int randKick;
	protected float kickProgress;
	protected bool kickSoundReady = true;
	protected int numberCart = -1;

	#endregion

	#region Private variables

	private const float ANGLE_RIGHT = 90f;

	private static GameObject PrefabDamage;
	private static GameObject PrefabHealth;

	private string run = "Run";
	private string stand = "Stand";
	private string death = "Death";

	/// <summary>
	/// 1 walks to +X (toward the enemy base of Player1), -1 to -X, 0 not known yet.
	/// </summary>
	private int direction;
	private float healthRatio = 1f;
	private bool IsDeath;

	#endregion

	#region Logic

	/// <summary>
	/// Heroes are copies of "CartModels/" + card id, named "<card id>(Clone)" until WorkingMessage
	/// renames them, so the card id is read on the first enable, before that.
	/// </summary>
	protected virtual void OnEnable()
	{
		if (numberCart < 0)
		{
			numberCart = int.Parse(name.Substring(0, name.IndexOf('(')));
		}
	}

	protected virtual void Start()
	{
		if (string.IsNullOrEmpty(Skill))
		{
			Skill = "Skill";
		}
		if (KicksRandom == null || KicksRandom.Length == 0)
		{
			KicksRandom = new string[] { "Kick", "Kick2" };
		}
		if (clipContainer == null || clipContainer.Length <= numberCart)
		{
			System.Array.Resize(ref clipContainer, numberCart + 1);
		}
		if (clipContainer[numberCart] == null)
		{
			clipContainer[numberCart] = new ClipHeroes();
		}
		// Damage pop-ups are shared with the bases' prefabs and pooled once for every hero.
		if (PrefabDamage == null)
		{
			PrefabDamage = Resources.Load("Prefabs/DamageBase") as GameObject;
			PrefabHealth = Resources.Load("Prefabs/HealthClearBase") as GameObject;
			ObjectPool.CreatePool(PrefabDamage, 5);
			ObjectPool.CreatePool(PrefabHealth, 5);
		}
		// Until the first move a hero faces the opposite base: Player1 walks to +X.
		if (direction == 0)
		{
			direction = CompareTag("Player1") ? 1 : -1;
			Direction(direction * ANGLE_RIGHT);
		}
	}

	protected virtual void Update()
	{
		// Area skills look along this ray: half a unit up, along the facing.
		currentRay = new Ray(mainTransform.position + Vector3.up * 0.5f, mainTransform.forward);
		switch (heroState)
		{
			case HeroState.stand:
				StandFunc();
				break;
			case HeroState.move:
				MoveFunc();
				break;
			case HeroState.attack:
				AttackFunc();
				break;
			case HeroState.spell:
				SpellFunc();
				break;
			case HeroState.death:
				DeathFunc();
				break;
		}
		BackedFunc();
	}

	#endregion

	#region Hooks

	protected virtual void SpellFunc()
	{
		mainAnimation.CrossFade(Skill);
	}

	/// <summary>
	/// Runs every frame after the state hook, whatever the state.
	/// </summary>
	protected virtual void BackedFunc()
	{
	}

	/// <summary>
	/// The kick sound plays once per swing past its middle; near the end of a swing the next kick is
	/// picked at random.
	/// </summary>
	protected virtual void AttackFunc()
	{
		mainAnimation.CrossFade(KicksRandom[randKick]);
		kickProgress = mainAnimation[KicksRandom[randKick]].normalizedTime;
		if (kickProgress > 0.5f && kickSoundReady)
		{
			mainSource.clip = clipContainer[numberCart].ClipKick;
			mainSource.Play();
			kickSoundReady = false;
		}
		else if (kickProgress < 0.5f && !kickSoundReady)
		{
			kickSoundReady = true;
		}
		if (kickProgress > 0.8f)
		{
			randKick = Random.Range(0, KicksRandom.Length);
		}
	}

	/// <summary>
	/// The death clip and sound start once when the state is entered.
	/// </summary>
	protected virtual void DeathFunc()
	{
		if (!IsDeath)
		{
			IsDeath = true;
			mainAnimation.CrossFade(death);
			mainSource.clip = clipContainer[numberCart].ClipDeath;
			mainSource.Play();
		}
	}

	protected virtual void MoveFunc()
	{
		mainAnimation.CrossFade(run);
	}

	protected virtual void StandFunc()
	{
		mainAnimation.CrossFade(stand);
	}

	/// <summary>
	/// Turns the hero to Angle degrees about Y: 90 faces +X, -90 faces -X.
	/// </summary>
	protected virtual void Direction(float Angle)
	{
		mainTransform.localEulerAngles = Vector3.up * Angle;
	}

	/// <summary>
	/// Damage pop-up in front of and above the hero: "-N" for damage, "+N" for a heal.
	/// </summary>
	protected virtual void SetDamageData(DamageData data)
	{
		Vector3 position = mainTransform.position - Vector3.forward * 2.0f + Vector3.up;
		if (data.damage > 0)
		{
			ObjectPool.Spawn(PrefabDamage, position, PrefabDamage.transform.rotation).SendMessage("SetText", "-" + data.damage);
		}
		else
		{
			ObjectPool.Spawn(PrefabHealth, position, PrefabHealth.transform.rotation).SendMessage("SetText", "+" + (-data.damage));
		}
	}

	#endregion

	#region Comunications

	public void SetState(HeroState state)
	{
		// Leaving death (a revive) lets the death clip play again next time.
		if (state != HeroState.death)
		{
			IsDeath = false;
		}
		heroState = state;
	}

	/// <summary>
	/// Moves the hero along the lane to x and turns it when it starts walking the other way.
	/// </summary>
	public void SetPosition(float x)
	{
		Vector3 position = mainTransform.position;
		if (x != position.x)
		{
			int newDirection = x > position.x ? 1 : -1;
			if (newDirection != direction)
			{
				direction = newDirection;
				Direction(direction * ANGLE_RIGHT);
			}
			position.x = x;
			mainTransform.position = position;
		}
	}

	/// <summary>
	/// Health left, 0..1.
	/// </summary>
	public void SetHealthRatio(float ratio)
	{
		healthRatio = ratio;
	}

	protected void GetTypeObject(GameObject sender)
	{
		sender.SendMessage("SetType", TypeEnemy.Hero);
	}

	protected void GetRationHealthObject(GameObject sender)
	{
		sender.SendMessage("SetRatioHealthObject", healthRatio);
	}

	#endregion
}
