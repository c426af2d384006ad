// Stand-in for Google Play Games' platform object (plug-in not available here); leaderboard UI calls are recorded.
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled;
		public static readonly List<string> shownLeaderboards = new List<string>();

		private static PlayGamesPlatform instance;
		private readonly PlayGamesClientConfiguration config;
		private readonly ISavedGameClient savedGame = new FileSavedGameClient();

		private PlayGamesPlatform(PlayGamesClientConfiguration config) { this.config = config; }

		public static PlayGamesPlatform Instance
		{
			get { return instance ?? (instance = new PlayGamesPlatform(new PlayGamesClientConfiguration.Builder().Build())); }
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			instance = new PlayGamesPlatform(configuration);
		}

		public static PlayGamesPlatform Activate()
		{
			// The plug-in's Activate also installs the platform as Social.Active, which this stub
			// leaves untouched.
			if (DebugLogEnabled) Debug.Log("PlayGamesPlatform activated, saved games " + Instance.config.EnableSavedGames);
			return Instance;
		}

		public ISavedGameClient SavedGame { get { return savedGame; } }

		public void ShowLeaderboardUI(string leaderboardId)
		{
			shownLeaderboards.Add(leaderboardId);
			Debug.Log("Leaderboard UI shown: " + leaderboardId);
		}
	}
}
