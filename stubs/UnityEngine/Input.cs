// Stand-in for UnityEngine.Input (engine not available here): state set by the host through the setters below.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Touch[] current = new Touch[0];

		public static Vector3 mousePosition { get; set; }
		public static bool touchSupported { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool mousePresent { get; set; } = true;

		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetMouseButtonUp(int button) { return up[button]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		/// <summary>
		/// An axis that was never set reads 0 here; Unity throws for an axis not set up in the
		/// project.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static int touchCount { get { return current.Length; } }
		public static Touch GetTouch(int index) { return current[index]; }

		public static void SetMouseButton(int button, bool pressed)
		{
			if (held[button] == pressed) return;
			held[button] = pressed;
			if (pressed) down[button] = true; else up[button] = true;
		}
		// as on a phone, the first touch's position is also the mouse position; the touches stay until the host sets others
		public static void SetTouches(params Touch[] touches)
		{
			current = (Touch[])touches.Clone();
			if (touches.Length > 0) mousePosition = touches[0].position;
		}
		public static void PressKey(KeyCode key) { keysDown.Add(key); }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		internal static void EndFrame()
		{
			for (int i = 0; i < 3; i++) down[i] = up[i] = false;
			keysDown.Clear();
		}
		internal static void Reset()
		{
			EndFrame();
			for (int i = 0; i < 3; i++) held[i] = false;
			axes.Clear();
			current = new Touch[0];
			mousePosition = Vector3.zero;
			touchSupported = false;
			multiTouchEnabled = true;
			mousePresent = true;
		}
	}
}
