using UnityEngine;

/// <summary>
/// A card of the store packs, shown by card type id with its level 1 stats from
/// HeroesVariables.heroesData.
/// </summary>
public class InfoCartComponent : MonoBehaviour
{
	#region Public Variables

	public UISprite
		mainSprite,
		faceCart,
		nameCart;

	public UILabel
		mana, health,
		damage, tree, cloth;

	public UILocalize description;

	#endregion

	#region Logic

	void Awake()
	{
		// Keeps the name atlas in step with language changes.
		SettingsModule.ComponentWindow.updateName += UpdateCartName;
	}

	private void UpdateCartName()
	{
		nameCart.atlas = Menu.atlasLaunguage[Localization.language];
	}

	#endregion

	#region Comunications

	/// <summary>
	/// heroId is the card type id as a string, the key of heroesData.
	/// </summary>
	public void SetHeroID(string heroId)
	{
		HeroesInf hero = HeroesVariables.heroesData[heroId][0];

		nameCart.atlas = Menu.atlasLaunguage[Localization.language];
		mainSprite.spriteName = GuiCarts.FrameSprite(hero.unique, hero.spell);
		if (hero.spell)
		{
			// Spells show only mana.
			damage.text = tree.text = health.text = cloth.text = string.Empty;
		}
		else
		{
			tree.text = hero.wood.ToString();
			cloth.text = hero.cloth.ToString();
			health.text = hero.health.ToString();
			damage.text = hero.damage.ToString();
		}
		mana.text = hero.mana.ToString();
		name = faceCart.spriteName = nameCart.spriteName = heroId;
		description.key = heroId + "Des";
	}

	#endregion
}
