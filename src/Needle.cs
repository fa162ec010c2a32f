/*
 * Moves along its local right axis at 20 units per second, turned 180 degrees first when Direction
 * gets a negative value, and returns to ObjectPool once x leaves the range -100 to 100.
 */
using UnityEngine;

public class Needle : ComponentObject 
{	
	#region Public Variables

	#endregion

	#region Protected variables

	#endregion

	#region Private variables

	private float speed = 20f;

	#endregion

	#region Logic

	private void Update()
	{
		mainTransform.Translate(Vector3.right * speed * Time.deltaTime);

		if (mainTransform.position.x > 100 || mainTransform.position.x < -100)
		{
			ObjectPool.Recycle(mainGameObject);
		}
	}

	#endregion

	#region Comunication

	private void Direction(float direction)
	{
		if (direction < 0)
		{
			mainTransform.Rotate(0, 180, 0);
		}
	}

	#endregion
}
