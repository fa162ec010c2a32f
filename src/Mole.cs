/*
 * Lives for a set time: SetTimeAndStart stores the deadline and plays the birth animation, Update
 * crossfades to the attack loop once birth ends, and at the deadline it stops the audio and plays
 * the death animation, destroying the object after that finishes.
 */
using UnityEngine;

public class Mole : ComponentObject
{	
	#region Public Variables
	#endregion

	#region Protected variables
	#endregion

	#region Private variables

	private float fixedTime;

	private bool IsDead;

	private string bornName = "moleBorn";

	private string eatName = "moleAttack";

	private string deathName = "moleDeath";

	#endregion

	#region Logic

	private void Update()
	{
		if (!IsDead && !mainAnimation.IsPlaying (bornName))
		{
			mainAnimation.CrossFade(eatName);
		}
		
		if (IsDead && !mainAnimation.IsPlaying(deathName))
		{
			Destroy(gameObject);
		}
		
		if (fixedTime < Time.realtimeSinceStartup)
		{
			IsDead = true;
			mainSource.Stop();
			mainAnimation.Play(deathName);
		}
	}

	#endregion

	#region Comunication

	private void SetTimeAndStart(float timeToDeath)
	{
		fixedTime = Time.realtimeSinceStartup + timeToDeath;
		mainAnimation.Play(bornName);
	}

	#endregion

}
