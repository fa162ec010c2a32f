// Stand-in for UnityEngine.Time, Application, Screen, QualitySettings, SystemInfo, Cursor and Debug (Unity engine): values from the stand-in loop, console output.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return EngineLoop.time; } }
		public static float deltaTime { get { return EngineLoop.FrameDelta; } }
		public static float realtimeSinceStartup { get { return EngineLoop.realTime; } }
	}

	public enum SystemLanguage { English, Russian }

	public static class Application
	{
		/// <summary>
		/// Always English here, whereas Unity reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get; } = SystemLanguage.English;

		public static string persistentDataPath
		{
			get
			{
				// Read from GAME_DATA_PATH, or else a .cardgame folder in the home directory, and
				// created on every read. Unity picks its own per-application folder.
				string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				string path = string.IsNullOrEmpty(env) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cardgame") : env;
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// Only prints the link, whereas Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }
		public static void Quit() { EngineLoop.Quit(); }

		[Obsolete("Use SceneManager.GetActiveScene")] public static string loadedLevelName { get { return EngineLoop.activeScene; } }
		[Obsolete("Use SceneManager.LoadScene")] public static void LoadLevel(string name) { EngineLoop.LoadNextFrame(name); }
	}

	public struct Resolution { }

	public static class Screen
	{
		public static int width { get; } = 1280;
		public static int height { get; } = 720;
		// -2: the system setting
		public static int sleepTimeout { get; set; } = -2;
	}

	public static class QualitySettings
	{
		static int level = 3;
		public static string[] names { get; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic", "High", "Ultra" };
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
	}

	public static class SystemInfo
	{
		public static int systemMemorySize { get; } = 4096;
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(Text(message)); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + Text(message)); }
		public static void LogException(Exception exception)
		{
			// the script's own frames, without the engine's reflection frames
			System.Text.StringBuilder text = new System.Text.StringBuilder(exception.GetType().Name + ": " + exception.Message);
			foreach (string line in (exception.StackTrace ?? "").Split('\n'))
				if (line.Length > 0 && !line.Contains(" System.Reflection.") && !line.Contains(" UnityEngine.Lifecycle.") && !line.Contains(" UnityEngine.Coroutine"))
					text.Append(Environment.NewLine).Append(line.TrimEnd('\r'));
			Console.Out.WriteLine(text.ToString());
		}
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}
}
