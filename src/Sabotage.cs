/*
 * Plays its audio on enable and returns itself to ObjectPool 15 seconds of Time.time later, so the
 * wait scales with Time.timeScale.
 */
using UnityEngine;

public class Sabotage : ComponentObject
{
	#region Public Variables
	#endregion
	
	#region Protected variables
	#endregion
	
	#region Private variables

	private float timeRecycle;

	private float DestroyTime = 15;

	#endregion
	
	#region Logic

	private void Update()
	{
		if (timeRecycle < Time.time)
		{
			ObjectPool.Recycle(mainGameObject);
		}
	}

	private void OnEnable()
	{
		timeRecycle = Time.time + DestroyTime;
		mainSource.Play();
	}

	#endregion
}
