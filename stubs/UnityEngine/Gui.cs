// Stand-in for UnityEngine's immediate-mode GUI, GUIText and Gizmos: calls are recorded, not drawn (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public class Call
		{
			public string kind, text;
			public Rect rect, screenRect, visibleRect;
			public Color color;
			public Texture texture;
		}

		public static readonly List<Call> calls = new List<Call>();
		public static Color color = Color.white;
		static readonly Stack<Call> groups = new Stack<Call>();
		static int frame = -1;

		/// <summary>
		/// Calls are accepted from any method here; Unity allows GUI calls only inside OnGUI.
		/// </summary>
		static Call Record(string kind, Rect r, string text = null, Texture texture = null)
		{
			if (Time.frameCount != frame) { frame = Time.frameCount; calls.Clear(); groups.Clear(); }
			Call g = groups.Count > 0 ? groups.Peek() : null;
			Rect clip = g != null ? g.visibleRect : new Rect(0, 0, Screen.width, Screen.height);
			Rect s = new Rect(r.x + (g != null ? g.screenRect.x : 0), r.y + (g != null ? g.screenRect.y : 0), r.width, r.height);
			float x = Mathf.Max(s.x, clip.x), y = Mathf.Max(s.y, clip.y);
			Rect v = new Rect(x, y, Mathf.Max(0, Mathf.Min(s.x + s.width, clip.x + clip.width) - x),
				Mathf.Max(0, Mathf.Min(s.y + s.height, clip.y + clip.height) - y));
			Call c = new Call { kind = kind, text = text, rect = r, screenRect = s, visibleRect = v, color = color, texture = texture };
			calls.Add(c);
			return c;
		}

		public static void BeginGroup(Rect position) { groups.Push(Record("BeginGroup", position)); }
		public static void EndGroup() { Record("EndGroup", default); if (groups.Count > 0) groups.Pop(); }
		public static void Box(Rect position, string text) { Record("Box", position, text); }
		public static void DrawTexture(Rect position, Texture image) { Record("DrawTexture", position, null, image); }
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static readonly List<(Vector3 from, Vector3 to, Color color)> lines = new List<(Vector3, Vector3, Color)>();
		public static void DrawLine(Vector3 from, Vector3 to) { lines.Add((from, to, color)); }
	}
}
