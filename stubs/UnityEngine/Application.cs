// Stand-in for UnityEngine.Application (engine not available here): levels through EngineHost, URLs recorded.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static readonly string DefaultDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
		static string dataPath;
		internal static LogCallback logCallback;

		public static string persistentDataPath
		{
			// The getter creates the folder and the setter exists only here, whereas Unity's
			// persistentDataPath is read-only.
			get { string p = dataPath ?? DefaultDataPath; Directory.CreateDirectory(p); return p; }
			set { dataPath = value; }
		}
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;
		public static readonly List<string> openedUrls = new List<string>();
		public static bool quitCalled { get; private set; }

		public static void LoadLevel(int index) { EngineHost.LoadScene(index); }
		public static void LoadLevel(string name) { EngineHost.LoadScene(name); }
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); openedUrls.Add(url); }
		/// <summary>
		/// Quit only sets quitCalled here, whereas a Unity player build ends the app.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); quitCalled = true; }
		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

		internal static void Reset()
		{
			dataPath = null;
			loadedLevelName = "";
			loadedLevel = -1;
			systemLanguage = SystemLanguage.English;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			targetFrameRate = -1;
			openedUrls.Clear();
			quitCalled = false;
			logCallback = null;
		}
	}
}
