// Stand-in for UnityEngine.Screen and SleepTimeout (engine not available here); size set by the host.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 800;
		public static int height { get; set; } = 480;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		internal static void Reset() { width = 800; height = 480; sleepTimeout = SleepTimeout.SystemSetting; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
