/*
 * Shows tree, cloth and mana numbers that a crisis can raise for a while, plus a glowing countdown
 * while the crisis is blocked. Start reads the base numbers from the labels and sends
 * GetNumberCart, and SetNumberCart then marks whether blocking applies. StartCrisis writes the
 * raised values and a deadline. Update restores the base values after that deadline, runs the
 * blocked countdown, and disables the component once both deadlines have passed.
 */
using UnityEngine;

public class Crisis : ComponentObject
{	
	#region Public Variables
	#endregion

	#region Protected variables
	#endregion

	#region Private variables

	private UILabel tree;

	private UILabel cloth;

	private UILabel mana;

	private UILabel labelTimer;

	private UISprite spriteCrisis;

	private UISprite spriteGlow;

	private int startTree;

	private int startCloth;

	private int startMana;

	private float saveTime = 0;
	private float saveTimeBlocked = 0;

	private bool isCrisis;

	#endregion

	#region Logic

	private void Start()
	{
		var container = mainTransform.FindChild("ContainerCrisis");
		spriteCrisis = container.FindChild("SpriteCrisis").GetComponent<UISprite>();
		spriteGlow = container.FindChild("GlowCrisis").GetComponent<UISprite>();
		labelTimer = spriteGlow.transform.GetChild(0).GetComponent<UILabel>();
		tree = mainTransform.FindChild("Tree").GetComponent<UILabel>();
		cloth = mainTransform.FindChild("Cloth").GetComponent<UILabel>();
		mana = mainTransform.FindChild("Mana").GetComponent<UILabel>();
		// A label that fails to parse leaves 0. Tree and cloth zeros are then never rewritten, but
		// mana always is.
		int.TryParse(tree.text, out startTree);
		int.TryParse(cloth.text, out startCloth);
		int.TryParse(mana.text, out startMana);

		SendMessage("GetNumberCart", mainGameObject);
	}

	private void Update()
	{
		if (saveTimeBlocked >= Time.realtimeSinceStartup)
		{
			// Shows whole seconds left, truncated: 3.7 remaining shows 3.
			labelTimer.text = ((int)(saveTimeBlocked - Time.realtimeSinceStartup)).ToString();
		}
		else if (saveTimeBlocked != 0)
		{
			saveTimeBlocked = 0;

			labelTimer.enabled = spriteGlow.enabled = false;
		}
		if (saveTime != 0 && saveTime < Time.realtimeSinceStartup)
		{
			saveTime = 0;
			spriteCrisis.enabled = false;
			if (startTree != 0)
			{
				tree.text = startTree.ToString();
			}
			if (startCloth != 0)
			{
				cloth.text = startCloth.ToString();
			}
			mana.text = startMana.ToString();
		}
		if (saveTime < Time.realtimeSinceStartup && saveTimeBlocked < Time.realtimeSinceStartup)
		{
			enabled = false;
		}
	}

	#endregion

	#region Comunication

	public void StartCrisis(float percentage, float time)
	{
		spriteCrisis.enabled = enabled = true;
		if (startTree != 0)
		{
			// Truncates toward zero: a base of 10 with percentage 0.25 gives 12.5, shown as 12.
			tree.text = ((int)(startTree * (1 + percentage))).ToString();
		}
		if (startCloth != 0)
		{
			cloth.text = ((int)(startCloth * (1 + percentage))).ToString();
		}
		mana.text = ((int)(startMana * (1 + percentage))).ToString();

		saveTime = Time.realtimeSinceStartup + time;
	}

	public void BlockedCrisis(float time)
	{
		// Has an effect only after SetNumberCart has marked this cart. It shows the countdown but
		// leaves the numbers unchanged.
		if (isCrisis)
		{
			saveTimeBlocked = Time.realtimeSinceStartup + time;
			labelTimer.enabled = spriteGlow.enabled = true;
		}
	}

	private void SetNumberCart(int number)
	{
		isCrisis = HeroesVariables.infoOfCart[number].id == 22;
	}

	#endregion

}
