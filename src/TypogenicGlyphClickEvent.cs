/*
 * Carries one glyph click: the source text, the hit point and the glyph index.
 */
using UnityEngine;

public struct TypogenicGlyphClickEvent
{
	public TypogenicText source;
	public Vector3 point;
	public int index;
	
	public TypogenicGlyphClickEvent(TypogenicText clickSource, Vector3 clickPoint, int clickIndex)
	{
		source = clickSource;
		point = clickPoint;
		index = clickIndex;
	}
}
