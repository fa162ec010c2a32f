/*
 * Holds one glyph's atlas rectangle, placement offsets and advance, plus optional kerning keyed by
 * the previous character.
 */
using System;
using UnityEngine;

[Serializable]
public class TGlyph
{
	public Rect rect;
	public float xOffset;
	public float yOffset;
	public float xAdvance;
	public KerningDictionary kerning;

	public TGlyph(Rect rect, float xOffset, float yOffset, float xAdvance){
		this.rect = rect;
		this.xOffset = xOffset;
		this.yOffset = yOffset;
		this.xAdvance = xAdvance;
	}
	
	/// <summary>
	/// Returns 0 when there is no kerning table or no entry for the pair.
	/// </summary>
	public float GetKerning (int previousChar){
		float amount = 0.0f;
		if(kerning == null) return amount;
		kerning.TryGetValue(previousChar, out amount);
		return amount;
	}
}
