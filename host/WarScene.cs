// The "WarScene" scene's objects, as the start builds them.
using UnityEngine;

public static class WarScene
{
	public static void Build()
	{
	}
}
