// Stand-in for Unity's player loop (Unity engine): runs frames, scene loads, Start/Update/coroutines/LateUpdate, end-of-frame destruction. Stand-in-only API.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>
		/// Every frame advances time by this fixed step, whatever the wall clock does, whereas
		/// Unity measures deltaTime. At the default 1/30, ten frames add about 0.333 seconds.
		/// </summary>
		public static float FrameDelta = 1f / 30f;

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static string pendingScene;
		static readonly List<AsyncOperation> pendingOperations = new List<AsyncOperation>();
		internal static int frameCount;
		internal static float time, realTime;
		internal static string activeScene = "";

		public static bool QuitRequested { get; internal set; }

		#region Objects
		internal static void Register(GameObject go) { go.inScene = true; objects.Add(go); }
		internal static void Unregister(GameObject go) { objects.Remove(go); }
		internal static GameObject[] SceneObjects() { return objects.ToArray(); }

		internal static void QueueDestroy(Object obj) { destroyQueue.Add(obj); }
		#endregion

		#region Scenes
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		internal static void LoadNow(string name)
		{
			if (!scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in SceneObjects())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) Lifecycle.DestroyNow(go);
			activeScene = name;
			try { build(); }
			catch (Exception ex) { Debug.LogException(ex); }
		}

		internal static AsyncOperation LoadNextFrame(string name)
		{
			pendingScene = name;
			AsyncOperation op = new AsyncOperation();
			pendingOperations.Add(op);
			return op;
		}
		#endregion

		#region Frames
		/// <summary>
		/// A frame runs only scene loading, Start, Update, coroutines, LateUpdate and queued
		/// destruction. Unlike Unity's player loop, there is no FixedUpdate, physics, rendering or
		/// OnGUI step.
		/// </summary>
		public static void Frame()
		{
			frameCount++;
			time += FrameDelta;
			realTime += FrameDelta;
			Input.NextFrame();

			if (pendingScene != null)
			{
				string name = pendingScene;
				AsyncOperation[] ops = pendingOperations.ToArray();
				pendingScene = null;
				pendingOperations.Clear();
				LoadNow(name);
				foreach (AsyncOperation op in ops) op.done = true;
			}

			RunStarts();
			foreach (MonoBehaviour b in Running())
				if (b.started && b.enabled && !b.destroyed && b.gameObject.Live) Lifecycle.CallMessage(b, "Update");
			Coroutines.Resume();
			foreach (MonoBehaviour b in Running())
				if (b.started && b.enabled && !b.destroyed && b.gameObject.Live) Lifecycle.CallMessage(b, "LateUpdate");
			RunDestroys();
		}

		// Enabled scripts on live objects, in creation order.
		static List<MonoBehaviour> Running()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects())
			{
				if (!go.Live) continue;
				foreach (Component c in go.components)
					if (c is MonoBehaviour b && b.enabled && b.awakened && !b.destroyed) list.Add(b);
			}
			return list;
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour b in Running())
				{
					if (b.started || b.destroyed || !b.enabled || !b.gameObject.Live) continue;
					b.started = true;
					any = true;
					if (Lifecycle.CallMessage(b, "Start") is System.Collections.IEnumerator routine)
						Coroutines.Start(b, routine);
				}
				if (!any) return;
			}
		}

		static void RunDestroys()
		{
			foreach (Object obj in destroyQueue.ToArray())
			{
				destroyQueue.Remove(obj);
				Lifecycle.DestroyNow(obj);
			}
		}

		// Application.Quit: every running script gets OnApplicationQuit once, then the loop stops.
		internal static void Quit()
		{
			if (QuitRequested) return;
			foreach (MonoBehaviour b in Running()) Lifecycle.CallMessage(b, "OnApplicationQuit");
			QuitRequested = true;
		}

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count && !QuitRequested; i++) Frame();
		}

		public static bool RunUntil(Func<bool> condition, float maxSimulatedSeconds)
		{
			float end = realTime + maxSimulatedSeconds;
			while (!condition())
			{
				if (realTime >= end || QuitRequested) return condition();
				Frame();
				Thread.Sleep(1);
			}
			return true;
		}

		// realTime: sleeps so that simulated time keeps pace with the wall clock.
		public static void RunFor(float simulatedSeconds, bool realTime)
		{
			float start = EngineLoop.realTime, end = start + simulatedSeconds;
			var clock = System.Diagnostics.Stopwatch.StartNew();
			while (EngineLoop.realTime < end && !QuitRequested)
			{
				Frame();
				if (realTime)
				{
					int wait = (int)((EngineLoop.realTime - start) * 1000f - clock.ElapsedMilliseconds);
					if (wait > 0) Thread.Sleep(wait);
				}
			}
		}
		#endregion

		// For tests: destroys every object, clears pending loads, the destroy queue, input and the quit flag.
		public static void Reset()
		{
			foreach (GameObject go in SceneObjects())
				if (!go.destroyed && go.transform.parent == null) Lifecycle.DestroyNow(go);
			objects.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			pendingScene = null;
			pendingOperations.Clear();
			activeScene = "";
			QuitRequested = false;
			Input.Clear();
		}
	}
}
