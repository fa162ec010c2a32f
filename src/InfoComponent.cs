using UnityEngine;

/// <summary>
/// Card info panel. While it is open, cards stop scaling on hover and press (CartScaleComponent).
/// </summary>
public class InfoComponent : ComponentObject
{
	#region Public Variables

	public static InfoComponent ComponentInfo;

	public bool isActive;
	public GameObject panelInfo;

	#endregion

	#region Logic

	void Awake()
	{
		ComponentInfo = this;
		panelInfo.SetActive(false);
	}

	#endregion

	#region Comunications

	/// <summary>
	/// Info button: opens the panel.
	/// </summary>
	public void ActivateInfoComponent()
	{
		isActive = true;
		panelInfo.SetActive(true);
	}

	/// <summary>
	/// Close button, and the end of a battle.
	/// </summary>
	public void DeactivateInfoComponent()
	{
		isActive = false;
		panelInfo.SetActive(false);
	}

	#endregion
}
