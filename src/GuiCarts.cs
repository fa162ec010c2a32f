using UnityEngine;

/// <summary>
/// One card button "CartButton0".."CartButton8" of the battle card bar. A click, or the number key
/// of its place (1 for CartButton0) while isKeyboardCall is on, calls the hero or casts the spell.
/// The cost labels are the children "Tree", "Cloth" and "Mana", the same ones Crisis reads.
/// </summary>
public class GuiCarts : ComponentObject
{
	#region Public Variables

	/// <summary>
	/// Keyboard shortcuts on; off while typing in the chat and during training.
	/// </summary>
	public static bool isKeyboardCall = true;

	/// <summary>
	/// Card frame (by rarity) and card face (by card id).
	/// </summary>
	public UISprite mainSprite;
	public UISprite faceCart;

	#endregion

	#region Private variables

	private UILabel tree;
	private UILabel cloth;
	private UILabel mana;

	private int bagId;
	private int posInMassive;
	private KeyCode keyCart;

	#endregion

	#region Logic

	private void Update()
	{
		if (isKeyboardCall && Input.GetKeyDown(keyCart))
		{
			CallCart();
		}
	}

	/// <summary>
	/// NGUI click on the button.
	/// </summary>
	private void OnClick()
	{
		CallCart();
	}

	private void CallCart()
	{
		if (HeroesVariables.infoOfCart[posInMassive].IsSpell)
		{
			GUIPlayer.component.SelectSpell(bagId);
		}
		else
		{
			GUIPlayer.component.SelectHero(bagId);
		}
	}

	#endregion

	#region Comunications

	/// <summary>
	/// Runs while the button still has its scene name "CartButton" + place, before GUIPlayer renames
	/// it.
	/// </summary>
	public void InitCart()
	{
		keyCart = KeyCode.Alpha1 + int.Parse(name.Substring("CartButton".Length));
		tree = mainTransform.FindChild("Tree").GetComponent<UILabel>();
		cloth = mainTransform.FindChild("Cloth").GetComponent<UILabel>();
		mana = mainTransform.FindChild("Mana").GetComponent<UILabel>();
	}

	public void NumberCart(int bagId)
	{
		this.bagId = bagId;
	}

	/// <summary>
	/// Shows the card at posInMassive. Spells cost mana only, so their wood and cloth labels are
	/// empty (Crisis reads them as 0).
	/// </summary>
	public void InfoOfCart(int posInMassive)
	{
		this.posInMassive = posInMassive;
		CartInfo info = HeroesVariables.infoOfCart[posInMassive];
		mainSprite.spriteName = FrameSprite(info.unique, info.IsSpell);
		if (info.IsSpell)
		{
			tree.text = cloth.text = string.Empty;
		}
		else
		{
			tree.text = info.tree.ToString();
			cloth.text = info.cloth.ToString();
		}
		mana.text = info.mana.ToString();
		faceCart.spriteName = HeroesVariables.AvailableCarts[posInMassive].ToString();
	}

	/// <summary>
	/// Card frame sprite by rarity (0 green, 1 blue, 2 red), "Spell" + frame for spells.
	/// </summary>
	public static string FrameSprite(int unique, bool isSpell)
	{
		string frame = unique == 2 ? "CartRed" : unique == 1 ? "CartBlue" : "CartGreen";
		return isSpell ? "Spell" + frame : frame;
	}

	private void GetNumberCart(GameObject sender)
	{
		sender.SendMessage("SetNumberCart", posInMassive);
	}

	#endregion
}
