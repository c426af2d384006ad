// Stand-in for UnityEngine.Advertisements (Unity Ads, not available here); a ready video plays at once and finishes.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		private static bool initialized;

		public static void Initialize(string appId, bool testMode)
		{
			initialized = true;
			Debug.Log("Unity Ads initialized for game " + appId);
		}

		/// <summary>
		/// Any zone is ready once Initialize has run, whereas real Unity Ads is ready only after an
		/// ad has loaded.
		/// </summary>
		public static bool isReady(string zoneId = null)
		{
			return initialized;
		}

		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			ShowResult result = isReady(zoneId) ? ShowResult.Finished : ShowResult.Failed;
			Debug.Log("Unity Ads: video " + (zoneId ?? "default") + " " + result);
			if (options != null && options.resultCallback != null) options.resultCallback(result);
		}
	}
}
