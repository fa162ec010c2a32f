/*
 * Shows a floating resource label that rises from its start height and then destroys itself. It
 * has no pool. Outline alpha, text alpha and rising speed all come from one Mathl.InverseLerp
 * factor measured over the RISE_HEIGHT band above the start height y. The label is destroyed once
 * that alpha reaches zero.
 */
using UnityEngine;

public class ResourcesText : ComponentObject 
{
	private const float RISE_HEIGHT = 1.5f;
	
	public TypogenicText currentText;
	
	public WLocalize localizeComponent;
	
	private float Speed = 1.5f;
	
	private float baseSpeed = 1.5f;
	
	private Color mainColor;
	
	private float y;
	
	void Start()
	{
		mainColor = mainRenderer.material.GetColor("_OutlineColor");
		// The start height is taken in Start, so the fade band is measured from where the object
		// stands on its first frame.
		y = mainTransform.position.y;
	}
	
	void Update () 
	{
		mainTransform.Translate(0, Speed * Time.deltaTime, 0);
		
		mainColor.a = Mathl.InverseLerp(y + RISE_HEIGHT, y, mainTransform.position.y);
		
		// Adding 0.3 keeps the label moving even when the factor is zero, so it always climbs out
		// of the band.
		Speed = (baseSpeed * Mathl.InverseLerp(y + RISE_HEIGHT, y, mainTransform.position.y)) + 0.3f;
		
		mainRenderer.material.SetColor("_OutlineColor", mainColor);
		currentText.ColorTopLeft.a = Mathl.InverseLerp(y + RISE_HEIGHT, y, mainTransform.position.y);
		
		if(mainColor.a <= 0)
			Destroy(gameObject);
	}
	
	public void SetDataText(string Text, Material material, float Speed)
	{
		localizeComponent.Key = Text;
		// This multiplies rather than assigns, so repeated calls compound. For example, a Speed
		// argument of 2 turns 1.5 into 3, and a second call with 2 makes it 6.
		baseSpeed = baseSpeed * Speed;
		mainRenderer.material = material;
	}
}
