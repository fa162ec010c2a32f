/*
 * Shows a floating damage number taken from an object pool. Each spawn triggers OnEnable, which
 * resets the speed, adds a random yaw and restores full opacity. Update raises the text and, after
 * a 0.7 s hold, fades and slows it in fixed steps before recycling it into the pool.
 */
using UnityEngine;

public class Damage : ComponentObject 
{
	public TypogenicText currentText;
	
	private float timeNextFade;
	
	private float Speed;
	
	private Color mainColor;
	
	/// <summary>
	/// This value is both the interval between fade steps in seconds and the base size of each
	/// step.
	/// </summary>
	private float SpeedColor = 0.02f;
	
	void Update () 
	{
		mainTransform.Translate(0, Speed * Time.deltaTime, 0);
		// At most one step happens per frame and only every 0.02 s. Each step lowers alpha by 0.04
		// and speed by 0.08, so after 25 steps the alpha reaches 0 and the speed falls from 3 to
		// 1. A slow frame rate stretches the fade.
		if(mainColor.a > 0 && timeNextFade < Time.time)
		{
			timeNextFade = Time.time + SpeedColor;
			Speed -= SpeedColor * 4;
			mainColor.a -= SpeedColor * 2;
			mainRenderer.material.SetColor("_OutlineColor", mainColor);
			currentText.ColorTopLeft.a -= SpeedColor * 2;
		}
		else if(mainColor.a <= 0)
		{
			ObjectPool.Recycle(mainGameObject);
		}
	}
	
	/// <summary>
	/// Отображает текст урона
	/// </summary>
	void OnEnable () 
	{
		timeNextFade = Time.time + 0.7f;
		
		Speed = 3;
		
		// A coin flip turns the text 20–35 degrees to one side or the other.
		if(Random.Range(0, 2) == 1)
		{
			mainTransform.Rotate(Vector3.up * Random.Range(20f, 35f));
		}
		else
		{
			mainTransform.Rotate(Vector3.up * Random.Range(-35f, -20f));
		}
		
		mainColor = mainRenderer.material.GetColor("_OutlineColor");
		// The outline color alpha and the text color alpha are kept in step so that both fade
		// together.
		mainColor.a = currentText.ColorTopLeft.a = 1;
		mainRenderer.material.SetColor("_OutlineColor", mainColor);
	}
	
	/// <summary>
	/// Устанавливает текст урона
	/// </summary>
	void SetText(string Text)
	{
		currentText.Text = Text;
	}
}
