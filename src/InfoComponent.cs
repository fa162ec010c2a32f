using UnityEngine;

/// <summary>
/// Card info panel. While it is open, cards stop scaling on hover and press (CartScaleComponent);
/// the end of a battle closes it.
/// </summary>
public class InfoComponent : ComponentObject
{
	#region Public Variables

	public static InfoComponent ComponentInfo;

	public bool isActive;

	#endregion

	#region Logic

	void Awake()
	{
		ComponentInfo = this;
	}

	#endregion

	#region Comunications

	public void DeactivateInfoComponent()
	{
		isActive = false;
	}

	#endregion
}
