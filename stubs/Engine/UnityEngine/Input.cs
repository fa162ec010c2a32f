// Stand-in for UnityEngine.Input and KeyCode (Unity engine): mouse, keys and axes as state that the start or a test sets.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		// state now, state seen at the start of this frame, state at the start of the previous frame
		static readonly HashSet<KeyCode> now = new HashSet<KeyCode>(), thisFrame = new HashSet<KeyCode>(), lastFrame = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }

		#region Stand-in setters
		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
		public static void SetKey(KeyCode key, bool down) { if (down) now.Add(key); else now.Remove(key); }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		internal static void NextFrame()
		{
			lastFrame.Clear(); lastFrame.UnionWith(thisFrame);
			thisFrame.Clear(); thisFrame.UnionWith(now);
		}

		internal static void Clear()
		{
			now.Clear(); thisFrame.Clear(); lastFrame.Clear(); axes.Clear();
			mousePosition = Vector3.zero;
		}
		#endregion

		public static bool GetKey(KeyCode key) { return thisFrame.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return thisFrame.Contains(key) && !lastFrame.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !thisFrame.Contains(key) && lastFrame.Contains(key); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
	}
}
