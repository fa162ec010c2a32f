/*
 * Fills one card's sprites and labels from the shared card tables at a given index, and stacks the
 * card's widgets in draw order. PosInMassive must run first, because subclasses later reuse
 * posInMassive to act on the same card.
 */
using UnityEngine;
public class CardRoot : ComponentObject
{
	public UISprite mainSprite;
	public UISprite expSprite;
	public UISprite faceCart;
	public UISprite nameCart;
	public UILabel mana;
	public UILabel health;
	public UILabel damage;
	public UILabel tree;
	public UILabel cloth;
	public UILabel level;
	public UILocalize description;
	[System.NonSerialized]
	public UIWidget[] widgetObject;

	protected int posInMassive;
	protected string frameSprite;
	private Ray ray;
	private RaycastHit[] hits;
	
	public virtual void PosInMassive(int pos)
	{
		posInMassive = pos;
		nameCart.atlas = Menu.atlasLaunguage[Localization.language];
		// The exp bar fill is exp divided by HeroesVariables.expCards, so 30 of 120 gives 0.25.
		// The float cast keeps the division from truncating to 0.
		expSprite.fillAmount = (float)HeroesVariables.infoOfCart[posInMassive].exp / HeroesVariables.expCards;
		// A unique value outside 0 to 2 leaves frameSprite as it was for the previous card shown
		// by this object.
		switch (HeroesVariables.infoOfCart[posInMassive].unique)
		{
		case 0:
			frameSprite = "CartGreen";
			break;
		case 1:
			frameSprite = "CartBlue";
			break;
		case 2:
			frameSprite = "CartRed";
			break;
		}
		if(HeroesVariables.infoOfCart[posInMassive].IsSpell)
		{
			// Spell cards get a frame with a "Spell" prefix, such as "SpellCartBlue", and show no
			// tree, cloth, health or damage values.
			frameSprite = "Spell" + frameSprite;
			damage.text = (tree.text = cloth.text = health.text = string.Empty);
		}
		else
		{
			tree.text = HeroesVariables.infoOfCart[posInMassive].tree.ToString();
			cloth.text = HeroesVariables.infoOfCart[posInMassive].cloth.ToString();
			health.text = HeroesVariables.infoOfCart[posInMassive].health.ToString();
			damage.text = HeroesVariables.infoOfCart[posInMassive].damage.ToString();
		}
		mana.text = HeroesVariables.infoOfCart[posInMassive].mana.ToString();
		mainSprite.spriteName = frameSprite;
		// The card id string names the game object and both the face and name sprites. With "Des"
		// appended, it becomes the description's localization key.
		name = (faceCart.spriteName = (nameCart.spriteName = HeroesVariables.AvailableCarts[posInMassive].ToString()));
		level.text = HeroesVariables.infoOfCart[posInMassive].level.ToString();
		description.key = HeroesVariables.AvailableCarts[posInMassive] + "Des";
	}
	
	public int ChangeDepth(int startDepth)
	{
		// The frame gets startDepth and every other widget gets startDepth + 1, so the frame draws
		// beneath them. The return value is the next free depth: 10 gives the frame 10, the rest
		// 11, and returns 12.
		mainSprite.depth = startDepth;
		startDepth++;
		expSprite.depth = 
		description.GetComponent<UIWidget>().depth = 
		cloth.depth = 
		level.depth = 
		tree.depth = 
		damage.depth = 
		health.depth = 
		mana.depth = 
		nameCart.depth = 
		faceCart.depth = startDepth;
		startDepth++;
		return startDepth;
	}
}
