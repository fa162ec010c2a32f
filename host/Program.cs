// The start: plays the engine's part. Registers the builders of the two scenes, loads "Menu" and
// runs frames until Application.Quit, or for the seconds given.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static void RegisterScenes()
	{
		EngineLoop.RegisterScene("Menu", MenuScene.Build);
		EngineLoop.RegisterScene("WarScene", WarScene.Build);
	}

	public static int Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : float.PositiveInfinity;
		RegisterScenes();
		SceneManager.LoadScene("Menu");
		EngineLoop.RunFor(seconds, true);
		Application.Quit();
		return 0;
	}
}
