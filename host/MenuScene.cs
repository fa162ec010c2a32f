// The "Menu" scene's objects, as the start builds them.
using UnityEngine;

public static class MenuScene
{
	public static void Build()
	{
	}
}
