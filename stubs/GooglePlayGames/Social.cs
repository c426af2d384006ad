// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms as the Play Games platform backs them (sign-in succeeds; scores and UI calls recorded).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		private class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }
			/// <summary>
			/// Sign-in always succeeds here, answering true on a later frame through
			/// EngineHost.Later, whereas the real platform's sign-in can fail or be declined.
			/// </summary>
			public void Authenticate(Action<bool> callback)
			{
				EngineHost.Later(() =>
				{
					authenticated = true;
					Debug.Log("Social: local user signed in");
					if (callback != null) callback(true);
				});
			}
		}

		private static readonly LocalUser user = new LocalUser();
		public static readonly Dictionary<string, List<long>> reportedScores = new Dictionary<string, List<long>>();
		public static int leaderboardUIShown;

		public static ILocalUser localUser { get { return user; } }

		// a new session of the app (EngineHost.Reset): signed out, nothing reported
		internal static void Reset()
		{
			user.authenticated = false;
			reportedScores.Clear();
			leaderboardUIShown = 0;
			GooglePlayGames.PlayGamesPlatform.shownLeaderboards.Clear();
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!user.authenticated)
			{
				if (callback != null) callback(false);
				return;
			}
			List<long> scores;
			if (!reportedScores.TryGetValue(board, out scores)) reportedScores[board] = scores = new List<long>();
			scores.Add(score);
			Debug.Log("Social: score " + score + " reported to " + board);
			if (callback != null) callback(true);
		}

		/// <summary>
		/// This only counts the call, and no leaderboard UI appears.
		/// </summary>
		public static void ShowLeaderboardUI()
		{
			leaderboardUIShown++;
			Debug.Log("Social: leaderboard UI shown");
		}
	}
}
