/*
 * Gold store panel. It publishes itself through a static field, shows the player's gold, and
 * refreshes that value on the menu's player-info update. It also wraps a PortablePaySystem created
 * in Start. PayPack buys the product named by the pressed button.
 */
using UnityEngine;

public class ButtonsSection : MonoBehaviour
{
    public static ButtonsSection component;

    public NGUIAnimWindow windowWait;
    public UILabel[] labelsButtons = new UILabel[4];
    public UILabel labelCurrentGold;

    private PortablePaySystem paySystem;

    /// <summary>
    /// Set in Start. Unity runs OnEnable before Start on first activation, so this flag makes the
    /// inventory query wait until paySystem exists.
    /// </summary>
    private bool IsStart = false;

    /// <summary>
    /// Four fixed dollar prices, exposed read-only through DollarsCost.
    /// </summary>
    private static readonly double[] dollarsCost = new double[4] { 1.99, 5.99, 15.99, 29.99 };

    public PortablePaySystem PaySystem
    {
        get { return paySystem; }
    }

    public static double[] DollarsCost
    {
        get { return dollarsCost; }
    }

	void Awake ()
	{
	    labelCurrentGold.text = GameVariables.variables.Gold.ToString();
        component = this;
        Menu.component.updatePlayerInfo += UpdateDataPlayer;
	}

    void Start()
    {
        paySystem = new PortablePaySystem();
        IsStart = true;
    }

    public void PayPack()
    {
        // The name of the GameObject of the button that fired this handler is passed as the
        // product identifier.
        paySystem.PurchaseProduct(UIButton.current.name);
        
    }

    public void DisposePaySystem()
    {
        if (paySystem != null)
        {
            paySystem.DisposePaySystem();
        }
    }

    void UpdateDataPlayer()
    {
        labelCurrentGold.text = GameVariables.variables.Gold.ToString();
    }

    void OnEnable()
    {
        if (IsStart)
        {
            paySystem.QueryInvent();
        }
    }
}
