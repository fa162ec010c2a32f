/*
 * A library card that keeps its name atlas in step with the current language and hands its world
 * position and index to the shared upgrade panel. Awake subscribes to the rename event and
 * OnDestroy unsubscribes.
 */
using UnityEngine;

public class CartLibrary : CardRoot
{
    public static UpgradeCart upgradeCart;

    public UIButton mainButton;

    void Awake()
    {
        SettingsModule.ComponentWindow.updateName += UpdateCartName;
    }

    void OnDestroy()
    {
        SettingsModule.ComponentWindow.updateName -= UpdateCartName;
    }

    void UpdateCartName()
    {
        nameCart.atlas = Menu.atlasLaunguage[Localization.language];
    }

	void ChangeParent()
	{
		NGUITools.MarkParentAsChanged(gameObject);
	}

    public void ActiveUpgrade()
    {
        upgradeCart.UpdateCart(mainTransform.position, posInMassive);
    }

    void OnEnable()
    {
        // A card re-enabled in the middle of a spring snaps to the spring's target and stops the
        // spring, so it does not resume from a stale position.
        SpringPosition spring = GetComponent<SpringPosition>();
        if (spring != null && spring.enabled)
        {
            mainTransform.localPosition = spring.target;
            spring.enabled = false;
        }
    }
}
