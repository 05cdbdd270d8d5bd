// Plain stand-in for UnityEngine.Social (written from this game's callers): it routes to the
// Play Games stand-in, which keeps the local player and the reported scores in memory.
using System;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

namespace UnityEngine
{
	public static class Social
	{
		public static ILocalUser localUser
		{
			get { return PlayGamesPlatform.Instance.localUser; }
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			PlayGamesPlatform.Instance.ReportScore(score, board, callback);
		}

		public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			PlayGamesPlatform.Instance.LoadUsers(userIDs, callback);
		}

		public static void ShowLeaderboardUI()
		{
			Debug.Log("Social.ShowLeaderboardUI: no leaderboard UI here");
		}
	}
}
