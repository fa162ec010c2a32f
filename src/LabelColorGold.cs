/*
 * Colors a price label white when the player can afford the price and red when they cannot,
 * comparing against gold or silver according to IsGold. The check runs on Start, on OnEnable and
 * on each updatePlayerInfo event from Menu, and OnDestroy unsubscribes the handler.
 */
using UnityEngine;

public class LabelColorGold : MonoBehaviour
{
    private UILabel MainLabel;
    public bool IsGold =true;

    public UILabel mainLabel
    {
        get
        {
            // The UILabel is looked up lazily on first access and cached after that.
            if (MainLabel == null)
            {
                MainLabel = GetComponent<UILabel>();
            }
            return MainLabel;
        }
        set
        {
            MainLabel = value;
        }
    }

    void Start()
    {
        Menu.component.updatePlayerInfo += UpdateUserData;
        UpdateUserData();
    }

    void UpdateUserData()
    {
        if (mainLabel == null) return;
        // The label text must be a plain integer or int.Parse throws; a price equal to the balance
        // counts as affordable.
        int price = int.Parse(mainLabel.text);
        if (IsGold)
        {
            if (price <= GameVariables.variables.Gold)
            {
                mainLabel.color = Color.white;
            }
            else
            {
                mainLabel.color = Color.red;
            }
        }
        else
        {
            if (price <= GameVariables.variables.Silver)
            {
                mainLabel.color = Color.white;
            }
            else
            {
                mainLabel.color = Color.red;
            }
        }
    }

    void OnEnable()
    {
        UpdateUserData();
    }

    void OnDestroy()
    {
        // A destroyed label stops listening to the menu's updates.
        if (Menu.component != null) Menu.component.updatePlayerInfo -= UpdateUserData;
    }
}
