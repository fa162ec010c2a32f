/*
 * Detail window for one owned card. It shows the card's stats, its level and experience, the next
 * level's stat gains and gold or silver price, and offers upgrade and sell. UpdateCart opens it
 * for a card position, and UpdateOnlyCart fills every label from HeroesVariables for that
 * position. The pay and sell handlers send messages built for the current position. After an
 * upgrade, Menu's updateCartInfo event redraws the window and plays the upgrade sound. Sell prices
 * live in a static table that server data can overwrite through SetSellCost.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class UpgradeCart : ComponentObject
{
	/// <summary>
	/// Sell price in silver, indexed by the card's unique value 0–2.
	/// </summary>
	static int[] costSellCard = new int[] {200, 400, 2000};

	public GameObject objectHero;
	public GameObject objectSpell;
	public GameObject payObject;
	public UISprite spriteCart;
	public UISprite expSprite;
	public UISprite nameCart;
	public UISprite faceCart;
	public NGUIAnimWindow windowSellCard;
	public UILabel labelGold;	
	public UILabel labelSilver;
	public UILabel goldPay;
	public UILabel silverPay;
	public UILabel newMana;
	public UILabel newTree;
	public UILabel newCloth;
	public UILabel newManaSpell;
	public UILabel oldMana;
	public UILabel oldTree;
	public UILabel oldCloth;
	public UILabel oldManaSpell;
	public UILabel labelLevel;
	public UILabel labellevelToMax;
	public UILabel mana;
	public UILabel health;
	public UILabel damage;
	public UILabel tree;
	public UILabel cloth;
	public UILabel level;
	public UILabel labelDefExp;
	public UILabel maxLevel;
	public UILabel labelSellCard;
	public UILabel areYouSellCard;
	public UILocalize description;
	public UIButton silverButton;
	public UIButton goldButton;
	public LibraryCartUpgrade cartSprite;
	UILabel labelSilverButton;
	UILabel labelGoldButton;
	TweenScale tweenScaleLabelDef;
	GameObject MainCamera;
	AudioClip upgradeClip;
	AudioClip clipOpen;
	SellCardMessage messageSell = new SellCardMessage();
	UpdateMessage updateMessage = new UpdateMessage();
	int posInMassive;
	int UpgradeTo;
	string frameSprite;
	CartInfo information;
	/// <summary>
	/// Stat changes for this card keyed by target level, so levelUpgrades[UpgradeTo] describes the
	/// next level.
	/// </summary>
	Dictionary<int, CartUpdate> levelUpgrades;

	void Awake ()
	{
		tweenScaleLabelDef = labelDefExp.GetComponent<TweenScale>();
		labelGoldButton = goldButton.transform.GetChild(0).GetComponent<UILabel>();
		labelSilverButton = silverButton.transform.GetChild(0).GetComponent<UILabel>();
		MainCamera = Camera.main.gameObject;
		upgradeClip = Resources.Load("Music/Menu/card_upgrade") as AudioClip;

		SettingsModule.ComponentWindow.updateName += UpdateCartName;
		Menu.component.updateCartInfo += UpdateCartInfo;
		
	}
	
	/// <summary>
	/// The open sound is loaded once and reused; position is passed on to the card sprite
	/// animation.
	/// </summary>
	public void UpdateCart(Vector3 position, int cart)
	{	
		mainGameObject.SetActive(true);
		if(clipOpen == null)
		{
			clipOpen = Resources.Load("Music/Menu/Library_window_card_open") as AudioClip;
		}

		ShowWindowLibrary.effectSource.clip = clipOpen;
		ShowWindowLibrary.effectSource.Play();

		posInMassive = cart;
		cartSprite.UpdateCart(position);
		UpdateOnlyCart(cart);
	}

	void UpdateOnlyCart(int cart)
	{
		posInMassive = cart;
		
		nameCart.atlas = Menu.atlasLaunguage[Localization.language];
		
		// The frame sprite follows the card's unique value. Any other value keeps the frame from
		// the previously shown card.
		switch(HeroesVariables.infoOfCart[posInMassive].unique)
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
			// A spell with unique 1 gets the frame "SpellCartBlue", and its combat stats are
			// blanked.
			frameSprite = "Spell" + frameSprite;
			damage.text = string.Empty;
			health.text = string.Empty;
			cloth.text = string.Empty;
			tree.text = string.Empty;
		}
		else
		{
			tree.text = HeroesVariables.infoOfCart[posInMassive].tree.ToString();
			cloth.text = HeroesVariables.infoOfCart[posInMassive].cloth.ToString();
			health.text = HeroesVariables.infoOfCart[posInMassive].health.ToString();
			damage.text = HeroesVariables.infoOfCart[posInMassive].damage.ToString();
		}
		
		mana.text = HeroesVariables.infoOfCart[posInMassive].mana.ToString();
		spriteCart.spriteName = frameSprite;
		// The card id string is also assigned to this GameObject's name.
		string nameSprite = name = HeroesVariables.AvailableCarts[posInMassive].ToString();
		nameCart.spriteName = nameSprite;
		faceCart.spriteName = nameSprite;
		
		information = HeroesVariables.infoOfCart[posInMassive];
		levelUpgrades = HeroesVariables.UpdateCarts[posInMassive];
		
		labelGold.text = GameVariables.variables.Gold.ToString();
		labelSilver.text = GameVariables.variables.Silver.ToString();		
		labelLevel.text = level.text = HeroesVariables.infoOfCart[posInMassive].level.ToString();
		labellevelToMax.text = HeroesVariables.infoOfCart[posInMassive].level + "/" + HeroesVariables.levelCards;
		// With exp 30 and expCards 120 the bar fills to 0.25.
		expSprite.fillAmount = (float)HeroesVariables.infoOfCart[posInMassive].exp / HeroesVariables.expCards;
		
		updateMessage.idInBag = HeroesVariables.infoOfCart[posInMassive].inBagId;
		description.key = HeroesVariables.AvailableCarts[posInMassive] + "Des";
		description.OnLocalize();
		Localization.language = Localization.language;
		
		// A card at level 3 with levelCards 5 gets UpgradeTo 4. At level 5 UpgradeTo is 6, so the
		// max-level branch runs and payment is hidden.
		UpgradeTo = HeroesVariables.infoOfCart[posInMassive].level + 1;
		
		silverPay.color = goldPay.color = Color.white;
		silverButton.enabled = goldButton.enabled = 
			labelDefExp.enabled = maxLevel.enabled = false;
		
		payObject.SetActive(true);
		
		if(UpgradeTo < HeroesVariables.levelCards + 1)
		{
			bool isHero = levelUpgrades[UpgradeTo].IsHero;
			objectHero.SetActive(isHero);
			objectSpell.SetActive(!isHero);
		
			if(isHero)
			{
				oldMana.text = information.mana.ToString();
				newMana.text = levelUpgrades[UpgradeTo].nextMana.ToString();
				
				oldCloth.text = information.cloth.ToString();
				newCloth.text = levelUpgrades[UpgradeTo].nextCloth.ToString();
				
				oldTree.text = information.tree.ToString();
				newTree.text = levelUpgrades[UpgradeTo].nextTree.ToString();
			}
			else
			{
				oldManaSpell.text = information.mana.ToString();
				newManaSpell.text = levelUpgrades[UpgradeTo].nextMana.ToString();
			}
			
			// costCards is indexed by unique, then by the target level written as a string, for
			// example "4".
			int gold = HeroesVariables.costCards[(int)information.unique][UpgradeTo.ToString()].gold;
			int silver = HeroesVariables.costCards[(int)information.unique][UpgradeTo.ToString()].silver;
			
			goldPay.text = gold.ToString();
			silverPay.text = silver.ToString();
			
			labelGoldButton.color = Color.white;
			labelSilverButton.color = Color.white;
		
			tweenScaleLabelDef.enabled = false;
			
			silverButton.enabled = goldButton.enabled = true;
			
			// Without full experience both buttons stay enabled but turn red; the pay handlers
			// then only play the warning tween.
			if(HeroesVariables.infoOfCart[posInMassive].exp < HeroesVariables.expCards)
			{
				labelDefExp.enabled = true;
				labelGoldButton.color = labelSilverButton.color = Color.red;
			}
			
			if(gold > GameVariables.variables.Gold)
			{
				goldPay.color = Color.red;
			}
			
			if(silver > GameVariables.variables.Silver)
			{
				silverPay.color = Color.red;
			}
		}
		else
		{
			objectHero.SetActive(false);
			objectSpell.SetActive(false);
			maxLevel.enabled = true;
			
			payObject.SetActive(false);
		}
	}
	
	void UpdateCartName()
	{
		nameCart.atlas = Menu.atlasLaunguage[Localization.language];
	}
	
	void UpdateCartInfo(int posMassive)
	{
		UpdateOnlyCart(posMassive);
		ShowWindowLibrary.effectSource.clip = upgradeClip;
		ShowWindowLibrary.effectSource.Play();
	}
	
	public void PayAtSilver()
	{
		// Experience is checked again here because the buttons stay clickable without full
		// experience.
		if(HeroesVariables.infoOfCart[posInMassive].exp < HeroesVariables.expCards)
		{
			tweenScaleLabelDef.enabled = true;
			tweenScaleLabelDef.ResetToBeginning();
			tweenScaleLabelDef.PlayForward();
			
			return;
		}
		
		updateMessage.isGold = false;
		
		// The request is delivered by SendMessage to whatever components on the main camera
		// implement SendOnServer.
		MainCamera.SendMessage("SendOnServer", updateMessage);
	}
	
	public void PayAtGold()
	{
		if(HeroesVariables.infoOfCart[posInMassive].exp < HeroesVariables.expCards)
		{
			tweenScaleLabelDef.enabled = true;
			tweenScaleLabelDef.ResetToBeginning();
			tweenScaleLabelDef.PlayForward();
			
			return;
		}
		
		updateMessage.isGold = true;
		
		MainCamera.SendMessage("SendOnServer", updateMessage);
	}
	
	public void CloseUpgrade()
	{
		mainGameObject.SetActive(false);
	}
	
	public void StartSell()
	{
		// With the default table, a unique 1 card asks about 400 silver.
		int sellPrice = costSellCard[HeroesVariables.infoOfCart[posInMassive].unique];
		areYouSellCard.text = Localization.Get("areYouSold") + " " + sellPrice + " " + Localization.Get("silver") + "?";
	}
	
	public void SellCard()
	{
		messageSell.inBagId = HeroesVariables.infoOfCart[posInMassive].inBagId;
		Menu.component.SendOnServer(messageSell);
		mainGameObject.SetActive(false);
	}
	
	public void CardIsSell(int inBagId, int reward)
	{
		mainGameObject.SetActive(false);
		windowSellCard.WindowActivate();
		labelSellCard.text = Localization.Get("soldAndGet") + " " + reward.ToString() + " " + Localization.Get("silver");
		
		// The sold card is found by bag id, and setting IsSold makes
		// PreBattleWindow.UpdateCartInfo destroy that card when it receives the position.
		int pos = HeroesVariables.getPosBagId[inBagId];
		
		HeroesVariables.infoOfCart[pos].IsSold = true;
		
		Menu.component.EventUpdateCart(pos);
	}
	
	public static void SetSellCost(DataSellCards data)
	{
		// Overwrites the shared price table for every instance.
		costSellCard[0] = data.normal;
		costSellCard[1] = data.unique;
		costSellCard[2] = data.hero;
	}
}
