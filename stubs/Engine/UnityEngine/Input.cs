// Stand-in for UnityEngine.Input and KeyCode (Unity engine): mouse and keys as state that the start or a test sets.
using System.Collections.Generic;

namespace UnityEngine
{
	// Unity's values: Alpha1 + n is the digit key 1 + n, Mouse0 + n mouse button n.
	public enum KeyCode { Alpha1 = 49, Mouse0 = 323 }

	public static class Input
	{
		// state now, state seen at the start of this frame, state at the start of the previous frame
		static readonly HashSet<KeyCode> now = new HashSet<KeyCode>(), thisFrame = new HashSet<KeyCode>(), lastFrame = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }

		#region Stand-in setters
		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
		public static void SetKey(KeyCode key, bool down) { if (down) now.Add(key); else now.Remove(key); }

		internal static void NextFrame()
		{
			lastFrame.Clear(); lastFrame.UnionWith(thisFrame);
			thisFrame.Clear(); thisFrame.UnionWith(now);
		}

		internal static void Clear()
		{
			now.Clear(); thisFrame.Clear(); lastFrame.Clear();
			mousePosition = Vector3.zero;
		}
		#endregion

		public static bool GetKey(KeyCode key) { return thisFrame.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return thisFrame.Contains(key) && !lastFrame.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !thisFrame.Contains(key) && lastFrame.Contains(key); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
	}
}
