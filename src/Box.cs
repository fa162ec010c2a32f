/*
 * Plays a creation animation when enabled, then a standing loop, and once the deadline set by
 * TimeBox passes it plays a destroy animation, unparents itself and returns to ObjectPool after
 * that ends; if disabled while not under the pool's transform, it is destroyed instead.
 */
using UnityEngine;

public class Box : ComponentObject
{

	#region Public Variables
	#endregion

	#region Protected varibles
	#endregion

	#region Private Variables

	private float timeDestroy;
	private bool IsDead;
	private string destroy = "Destroy";
	private string createBox = "CreateBox";
	private string stand = "Stand";



	#endregion

	#region Logic

	private void LateUpdate()
	{
		if (!IsDead && !mainAnimation.IsPlaying(destroy) && !mainAnimation.IsPlaying(createBox))
		{
			mainAnimation.CrossFade(stand);
		}

		// If TimeBox has not run since enabling, timeDestroy still holds 0 or an old deadline that
		// is already past, so the box starts dying on its first frame.
		if (timeDestroy < Time.realtimeSinceStartup && !IsDead)
		{
			IsDead = true;
			mainAnimation.Play(destroy);
			mainTransform.parent = null;
		}

		if (IsDead && !mainAnimation.IsPlaying(destroy))
		{
			ObjectPool.Recycle(mainGameObject);
		}
	}

	private void OnEnable()
	{
		mainAnimation.Play(createBox);
		IsDead = false;
	}

	private void OnDisable()
	{
		if (ObjectPool.instance.transform != mainTransform.parent)
		{
			Destroy(mainGameObject);
		}
	}

	#endregion

	#region Comunications

	private void TimeBox(float TimeStand)
	{
		timeDestroy = Time.realtimeSinceStartup + TimeStand;
	}

	#endregion

}
