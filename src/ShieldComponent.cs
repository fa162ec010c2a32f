using UnityEngine;

/// <summary>
/// On the shield prefab "CartModels/ForSpell/Shield" that AI14 puts on a friendly hero; AI14 sends
/// DestroyShield when the server removes the shield.
/// </summary>
public class ShieldComponent : MonoBehaviour
{
	#region Comunications

	private void DestroyShield()
	{
		Destroy(gameObject);
	}

	#endregion
}
