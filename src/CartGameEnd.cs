/*
 * Fills a card view for the end-of-game screen from `HeroesVariables` at the given index. It sets
 * the frame by rarity, the stats, experience fill, level and localized description. The view grows
 * from 0.4 scale to 1 in `Update`. It re-picks the name atlas whenever the settings window raises
 * `updateName`; it subscribes in `Awake` and unsubscribes in `OnDestroy`.
 */
using UnityEngine;

public class CartGameEnd : ComponentObject
{
    public UISprite mainSprite;
    public UISprite expSprite;
    public UISprite nameCart;
    public UISprite faceCart;

    public UILabel mana;
    public UILabel health;
    public UILabel damage;
    public UILabel tree;
    public UILabel cloth;
    public UILabel level;

    public UILocalize description;

    private int posInMassive;

    private string frameSprite;

    private float speed;

    private void Awake()
    {
        SettingsModule.ComponentWindow.updateName += UpdateCartName;
        // Starts small so `Update` can ease it up to full size with `SmoothDamp`.
        mainTransform.localScale = Vector3.one * 0.4F;
    }

    private void OnDestroy()
    {
        SettingsModule.ComponentWindow.updateName -= UpdateCartName;
    }

    private void Update()
    {
        if(mainTransform.localScale.x != 1)
        {
            mainTransform.localScale = Vector3.one * Mathf.SmoothDamp(mainTransform.localScale.x , 1, ref speed, 0.1f);
        }
    }

    public void PosInMassive(int pos)
    {
        posInMassive =  pos;
        nameCart.atlas = Menu.atlasLaunguage[Localization.language];
        // Rarity 0, 1 and 2 map to the green, blue and red frames. Any other value leaves
        // `frameSprite` as it was.
        switch(HeroesVariables.infoOfCart[posInMassive].unique)
        {
            case 0: 
                frameSprite =  "CartGreen";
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
            frameSprite = "Spell" + frameSprite;
            // Spells get the "Spell" frame variant and show only mana, so the four unit stat
            // labels are blanked.
            damage.text = health.text = cloth.text = tree.text = string.Empty;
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
        // The card id string becomes the face sprite, the name sprite and the GameObject's name.
        faceCart.spriteName = nameCart.spriteName = name = HeroesVariables.AvailableCarts[posInMassive].ToString();
        // Experience over the per-level threshold gives the fill.
        expSprite.fillAmount = (float)HeroesVariables.infoOfCart[posInMassive].exp / HeroesVariables.expCards;
        level.text = HeroesVariables.infoOfCart[posInMassive].level.ToString();
        // The description key is the card id followed by "Des"; `OnLocalize` applies it at once.
        description.key = HeroesVariables.AvailableCarts[posInMassive] + "Des";
        description.OnLocalize();
    }
    private void UpdateCartName()
    {
        nameCart.atlas = Menu.atlasLaunguage[Localization.language];
    }
}
