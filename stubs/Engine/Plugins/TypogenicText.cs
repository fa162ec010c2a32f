// Stand-in for Typogenic's TypogenicText (3D signed-distance-field text mesh): holds the text and the corner colours, nothing is drawn.
using UnityEngine;

public class TypogenicText : MonoBehaviour
{
	public string Text = "";

	// Gradient colours of the glyph corners (fields: callers change their alpha in place).
	public Color ColorTopLeft = Color.white;
	public Color ColorTopRight = Color.white;
}
