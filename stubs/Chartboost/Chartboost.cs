// Stand-in for the Chartboost SDK (plug-in not available here); a cached rewarded video plays at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");
		private readonly string name;
		private CBLocation(string name) { this.name = name; }
		public override string ToString() { return name; }
	}

	public enum CBImpressionError { NoAdFound }

	public static class Chartboost
	{
		private static readonly HashSet<CBLocation> cachedRewardedVideos = new HashSet<CBLocation>();
		// the player closes the next rewarded video before its end (tests set it): no completion comes
		public static bool closeNextVideoEarly;

		/// <summary>
		/// This stub never raises the interstitial, more-apps, in-play, click or pause events,
		/// though the real SDK fires them.
		/// </summary>
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadMoreApps;
		public static event Action<CBLocation> didDismissMoreApps;
		public static event Action<CBLocation> didCloseMoreApps;
		public static event Action<CBLocation> didClickMoreApps;
		public static event Action<CBLocation> didCacheMoreApps;
		public static event Func<CBLocation, bool> shouldDisplayMoreApps;
		public static event Action<CBLocation> didDisplayMoreApps;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation> didCloseRewardedVideo;
		public static event Action<CBLocation> didClickRewardedVideo;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didDisplayRewardedVideo;
		public static event Action<CBLocation> didCacheInPlay;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInPlay;
		public static event Action didPauseClickForConfirmation;
		public static event Action<CBLocation> willDisplayVideo;

		public static void cacheRewardedVideo(CBLocation location)
		{
			cachedRewardedVideos.Add(location);
			// Fires at once, unlike the real SDK, which reports caching only after the ad loads
			// over the network.
			didCacheRewardedVideo?.Invoke(location);
		}

		public static bool hasRewardedVideo(CBLocation location)
		{
			return cachedRewardedVideos.Contains(location);
		}

		public static void showRewardedVideo(CBLocation location)
		{
			if (!cachedRewardedVideos.Remove(location))
			{
				didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound);
				return;
			}
			if (shouldDisplayRewardedVideo != null && !shouldDisplayRewardedVideo(location)) return;
			willDisplayVideo?.Invoke(location);
			didDisplayRewardedVideo?.Invoke(location);
			Debug.Log("Chartboost: rewarded video played at " + location);
			// The reward is fixed at 1 here, while the real SDK passes the amount configured for
			// the app.
			if (!closeNextVideoEarly) didCompleteRewardedVideo?.Invoke(location, 1);
			closeNextVideoEarly = false;
			didDismissRewardedVideo?.Invoke(location);
			didCloseRewardedVideo?.Invoke(location);
		}
	}
}
