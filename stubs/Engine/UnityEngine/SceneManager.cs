// Stand-in for UnityEngine.SceneManagement (Unity engine): scene loading through the builders registered with EngineLoop.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal string sceneName;
		public string name { get { return sceneName; } }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { sceneName = EngineLoop.activeScene }; }
		// Loads at once: the builder runs now and its objects wake.
		public static void LoadScene(string sceneName) { EngineLoop.LoadNow(sceneName); }
		// Loads at the start of the next frame.
		public static AsyncOperation LoadSceneAsync(string sceneName) { return EngineLoop.LoadNextFrame(sceneName); }
	}
}
