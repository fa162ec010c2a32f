/*
 * Plays a one-time revive skill. The first spell call restarts the animation on Skill. While that
 * animation plays, every other state handler returns early.
 */
using UnityEngine; 
using System.Collections;

public class AI15 : RootPerson{

	private bool IsRevive;
	private bool IsAnim;
 

	override protected void SpellFunc()
	{
		if (!IsRevive) {
			mainAnimation.Stop ();
			mainAnimation.Play (Skill);
			// IsRevive is never reset, so the skill plays once per instance. IsAnim keeps the
			// guards closed for at least 0.1 seconds even while IsPlaying(Skill) reads false.
			IsRevive = true;
			IsAnim = true;
			StartCoroutine (StopSpell ());
		} 
	}

	override protected void AttackFunc()
	{
		if (mainAnimation.IsPlaying (Skill) || IsAnim) {
			return;
		}
		base.AttackFunc ();
	}

	override protected void DeathFunc()
	{
		if (mainAnimation.IsPlaying (Skill) || IsAnim) {
			return;
		}
		base.DeathFunc ();
	}

	override protected void MoveFunc()
	{
		if (mainAnimation.IsPlaying (Skill) || IsAnim) {
			return;
		}
		base.MoveFunc ();
	}

	protected override void StandFunc()
	{
		if (mainAnimation.IsPlaying (Skill) || IsAnim) {
			return;
		}
		base.StandFunc ();
	}

	protected override void BackedFunc()
	{
		if (mainAnimation.IsPlaying (Skill) || IsAnim) {
			return;
		}
		base.BackedFunc ();
	}

	private IEnumerator StopSpell()
	{
		yield return new WaitForSeconds (0.1f);
		IsAnim = false;
	}
}
