// Stand-in for UnityEngine.UI's components and UnityEngine.Events (engine not available here).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
}

namespace UnityEngine
{
	public class CanvasRenderer
	{
		float from = 1, to = 1, start, duration;
		bool realTime;
		float Now => realTime ? Time.realtimeSinceStartup : Time.time;
		public float GetAlpha() => duration <= 0 ? to : Mathf.Lerp(from, to, (Now - start) / duration);
		public void SetAlpha(float alpha) { from = to = alpha; duration = 0; }
		internal void Fade(float alpha, float seconds, bool ignoreTimeScale)
		{
			from = GetAlpha(); to = alpha; realTime = ignoreTimeScale; start = Now; duration = seconds;
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		CanvasRenderer cr;
		public CanvasRenderer canvasRenderer => cr ??= new CanvasRenderer();
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.Fade(alpha, duration, ignoreTimeScale); }
	}

	public class Text : Graphic
	{
		public string text = "";
		public FontStyle fontStyle;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		Sprite over;
		public Sprite overrideSprite { get => over != null ? over : sprite; set => over = value; }
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	/// <summary>
	/// The button itself never invokes onClick; listeners run only when code calls onClick.Invoke,
	/// whereas Unity's button invokes it when clicked.
	/// </summary>
	public class Button : MonoBehaviour
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class InputField : MonoBehaviour
	{
		public string text = "";
	}

	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
	}
}
