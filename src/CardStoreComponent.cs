/*
 * Fills one store card view from the card data at a given index. PosInMassive chooses the frame
 * sprite from the spell flag and the unique value, and fills or blanks the stat labels. It names
 * the object, face sprite and name sprite after the card id, and sets the description localization
 * key. The name sprite's atlas follows the current language. It is swapped again on the settings
 * window's name-update event, which the component subscribes to in Awake and leaves in OnDestroy.
 */
using UnityEngine;

public class CardStoreComponent : MonoBehaviour
{
    public UISprite
        mainSprite,
        expSprite,
        faceCart,
        nameCart;

    public UILabel
        mana, health,
        damage, tree, cloth,level;

    public UILocalize
        ability, description;

    /// <summary>
    /// Index read at the same position in both infoOfCart and AvailableCarts.
    /// </summary>
    private int posInMassive;

    private string frameSprite;

    void Awake()
    {
        SettingsModule.ComponentWindow.updateName += UpdateCartName;
    }

    void OnDestroy()
    {
        SettingsModule.ComponentWindow.updateName -= UpdateCartName;
    }

    public void PosInMassive(int pos)
    {
        posInMassive = pos;

        nameCart.atlas = Menu.atlasLaunguage[Localization.language];
        // The float cast makes the division fractional. For example, 30 exp with expCards at 100
        // fills 0.3 of the bar.
        expSprite.fillAmount = (float)HeroesVariables.infoOfCart[posInMassive].exp/HeroesVariables.expCards;
        if (HeroesVariables.infoOfCart[posInMassive].IsSpell)
        {
            // unique values 0, 1 and 2 map to green, blue and red frames. Any other value leaves
            // frameSprite as it was from the previous call, or null on the first call.
            switch (HeroesVariables.infoOfCart[posInMassive].unique)
            {
                case 0:
                    frameSprite = "SpellCartGreen";
                    break;
                case 1:
                    frameSprite = "SpellCartBlue";
                    break;
                case 2:
                    frameSprite = "SpellCartRed";
                    break;
            }
            // Spells blank the tree, cloth, health and damage labels, while mana is still filled
            // below.
            damage.text = tree.text = health.text = cloth.text = string.Empty;
        }
        else
        {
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
            tree.text = HeroesVariables.infoOfCart[posInMassive].tree.ToString();
            cloth.text = HeroesVariables.infoOfCart[posInMassive].cloth.ToString();
            health.text = HeroesVariables.infoOfCart[posInMassive].health.ToString();
            damage.text = HeroesVariables.infoOfCart[posInMassive].damage.ToString();
        }
        mana.text = HeroesVariables.infoOfCart[posInMassive].mana.ToString();
        mainSprite.spriteName = frameSprite;
        string nameSprite = HeroesVariables.AvailableCarts[posInMassive].ToString();
        // Renames this GameObject itself to the card id string.
        name = nameSprite;
        faceCart.spriteName = nameSprite;
        nameCart.spriteName = nameSprite;
        level.text = HeroesVariables.infoOfCart[posInMassive].level.ToString();
        // The key is the card id with "Des" appended.
        description.key = HeroesVariables.AvailableCarts[posInMassive] + "Des";
    }

    private void UpdateCartName()
    {
        nameCart.atlas = Menu.atlasLaunguage[Localization.language];
    }
}
