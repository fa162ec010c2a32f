/*
 * Fades the renderer's material alpha in and out in one coroutine: up in 0.12 steps every 0.01 s,
 * a 0.1 s hold, then back down to 0.
 */
using UnityEngine;
using System.Collections;

public class CirlceAlpha : ComponentObject 
{	
	#region Public Variables

	#endregion

	#region Protected variables

	#endregion

	#region Private variables

	private Color mainColor;
	private float TimeForColor = 0.01f;
	private float alphaStep = 0.12f;

	#endregion

	#region Logic

	#endregion

	#region Comunication

	public void StartAnimation()
	{
		StartCoroutine(StartAnimate());
	}

	private IEnumerator StartAnimate()
	{
		mainColor = mainRenderer.material.color;
		
		// Runs nine steps from 0 to 0.96, because 1.08 fails the check, so full opacity is first
		// set by the fade-out loop.
		for (float alpha = 0.0f; alpha < 1; alpha += alphaStep)
		{
			mainColor.a = alpha;
			mainRenderer.material.color = mainColor;
			yield return new WaitForSeconds(TimeForColor);
		}
		
		yield return new WaitForSeconds(0.1f);
		
		// Fades from 1 down to 0.04, then to 0 so the circle is fully hidden.
		for (float alpha = 1.0f; alpha > 0; alpha -= alphaStep)
		{
			mainColor.a = alpha;
			mainRenderer.material.color = mainColor;
			yield return new WaitForSeconds(TimeForColor);
		}
		mainColor.a = 0f;
		mainRenderer.material.color = mainColor;
	}

	#endregion

}
