/*
 * Drives one avatar tile. UpdateAvatar sets which avatar the tile shows and whether it is locked,
 * which switches between the select container and the pay container. ChangeAvatar sends a change
 * message to the server for an owned avatar. For a locked one, it checks gold against the shared
 * static price. If the player has enough, it opens the store's confirm window with PayAvatar as
 * the callback; if not, it opens the not-enough-gold window showing the shortfall.
 */
using UnityEngine;

public class AvatarObjectComponent : ComponentObject
{
    private bool IsPay;
    public GameObject SelectContainer;
    public GameObject PayContainer;
    public UILabel labelCost;
    
    private AvatarMessage messageChange = new AvatarMessage();
    private AvatarPay avatarPayMessage = new AvatarPay();
    
    /// <summary>
    /// Shared by every tile. SetCostAvatar changes it for all of them, but a label already filled
    /// in Awake keeps the old text.
    /// </summary>
    private static int costAvatar = 20;
    
    private UISprite MainSprite;
	/// <summary>
	/// Looks up the UISprite on this object on first use and caches it.
	/// </summary>
	private UISprite mainSprite
	{
		get
		{
			if (MainSprite == null)
			{
				MainSprite = GetComponent<UISprite>();
			}
			return MainSprite;
		}
	}
	
	void Awake()
    {
        labelCost.text = costAvatar.ToString();
    }

    public void UpdateAvatar(int numberAvatar, bool IsPay)
    {
        this.IsPay = IsPay;
        avatarPayMessage.avatar = numberAvatar;
        messageChange.avatar = numberAvatar;
        SelectContainer.SetActive(!IsPay);
        PayContainer.SetActive(IsPay);

        // For example, avatar 3 shows the sprite "Avatar_big_3".
        mainSprite.spriteName = "Avatar_big_" + numberAvatar.ToString();
    }

    public void ChangeAvatar()
    {
        if (IsPay)
        {
            if (GameVariables.variables.Gold >= costAvatar)
            {
                AnalitycsSystemComponent.MainComponent.LogItem("Gold",1,"Avatars","Avatar "+avatarPayMessage.avatar);
                StoreWindow.component.windowPayConfirm.WindowActivate();
                // Nothing is sent here; the purchase only goes to the server if the confirm window
                // invokes this callback.
                StoreWindow.component.componentConfirm.confirmPurchase = PayAvatar;
            }
            else 
            {
                // For example, a cost of 20 with 15 gold shows "5" followed by the localized text.
                StoreWindow.component.labelWindowPay.text = (costAvatar - GameVariables.variables.Gold).ToString()+" "+ Localization.Get(StoreWindow.KeyEnough);
                StoreWindow.component.windowPayButtons.WindowActivate();
            }
        }
        else
        {
            Menu.component.SendOnServer(messageChange);
        }
    }

    public void PayAvatar()
    {
        Menu.component.SendOnServer(avatarPayMessage);
        StoreWindow.component.mainSource.Play();
    }

    public static void SetCostAvatar(int cost)
    {
        costAvatar = cost;
    }
}
