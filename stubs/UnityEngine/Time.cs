// Stand-in for UnityEngine.Time (engine not available here): a fixed 1/60 s frame times timeScale.
namespace UnityEngine
{
	public static class Time
	{
		const float Frame = 1f / 60f;
		internal static double timeD, realD;

		public static float time { get { return (float)timeD; } }
		/// <summary>
		/// Advances a fixed 1/60 s per frame, not by wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)realD; } }
		public static float deltaTime { get; private set; } = Frame;
		public static float unscaledDeltaTime { get { return Frame; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void BeginFrame() { deltaTime = Frame * timeScale; }
		internal static void EndFrame() { timeD += deltaTime; realD += Frame; frameCount++; }
		internal static void Reset()
		{
			timeD = realD = 0;
			deltaTime = Frame;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
