using UnityEngine;

/// <summary>
/// Casts a ray from the main camera through the mouse every frame; scene buttons and targeting
/// spells read the results here instead of casting their own.
/// </summary>
public class RaycastObject : MonoBehaviour
{
	#region Public Variables

	/// <summary>
	/// Nearest object under the mouse, or null.
	/// </summary>
	public static Transform HitTransform
	{
		get { return hitTransform; }
	}

	/// <summary>
	/// Every object under the mouse, in no particular order.
	/// </summary>
	public static RaycastHit[] Hits
	{
		get { return hits; }
	}

	#endregion

	#region Private variables

	private const float DISTANCE = 500f;

	private static Transform hitTransform;
	private static RaycastHit[] hits = new RaycastHit[0];

	#endregion

	#region Logic

	private void Update()
	{
		hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition), DISTANCE);
		hitTransform = null;
		float nearest = DISTANCE;
		for (int i = 0; i < hits.Length; i++)
		{
			if (hits[i].distance <= nearest)
			{
				nearest = hits[i].distance;
				hitTransform = hits[i].transform;
			}
		}
	}

	#endregion
}
