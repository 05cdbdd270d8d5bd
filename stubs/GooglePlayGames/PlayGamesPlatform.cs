// Plain stand-in for the Google Play Games SDK (written from this game's callers): the local player
// signs in at once, and reported scores are kept in memory per leaderboard id, the best one of each
// player, and loaded back from there.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
		readonly Dictionary<string, Dictionary<string, PlayGamesScore>> leaderboards = new Dictionary<string, Dictionary<string, PlayGamesScore>>();

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PlayGamesPlatform();
				}
				return instance;
			}
		}

		internal static void Reset()
		{
			instance = null;
			DebugLogEnabled = false;
		}

		/// <summary>
		/// The configuration is ignored in this stub, whereas the real plugin keeps it to set up
		/// the client that the instance is created with.
		/// </summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
		}

		public static PlayGamesPlatform Activate()
		{
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return user; }
		}

		public bool IsAuthenticated()
		{
			return user.authenticated;
		}

		public void SignOut()
		{
			user.SignOut();
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Dictionary<string, PlayGamesScore> scores;
			if (!leaderboards.TryGetValue(board, out scores))
			{
				scores = new Dictionary<string, PlayGamesScore>();
				leaderboards[board] = scores;
			}

			PlayGamesScore best;
			if (!scores.TryGetValue(user.id, out best) || score > best.value)
			{
				scores[user.id] = new PlayGamesScore(user.id, score, DateTime.Now);
			}
			callback(true);
		}

		/// <summary>
		/// Start, collection and time span are ignored here, and rows always come from the top of
		/// the one in-memory list, while the real plugin honours all three.
		/// </summary>
		public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
			LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
		{
			Dictionary<string, PlayGamesScore> scores;
			if (!leaderboards.TryGetValue(leaderboardId, out scores))
			{
				scores = new Dictionary<string, PlayGamesScore>();
			}

			PlayGamesScore playerScore;
			if (!scores.TryGetValue(user.id, out playerScore))
			{
				playerScore = new PlayGamesScore(user.id, 0, DateTime.Now);
			}

			callback(new LeaderboardScoreData
			{
				Valid = true,
				ApproximateCount = (ulong)scores.Count,
				PlayerScore = playerScore,
				Scores = scores.Values.OrderByDescending(s => s.value).Take(rowCount).ToArray<IScore>()
			});
		}

		public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
		{
			callback(userIDs.Where(id => id == user.id).Select(id => (IUserProfile)user).ToArray());
		}
	}
}
