// Plain stand-in for the Google Play Games SDK (written from this game's callers): leaderboard query
// options and the loaded data.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardStart
	{
		TopScores,
		PlayerCentered
	}

	public enum LeaderboardCollection
	{
		Public,
		Social
	}

	public enum LeaderboardTimeSpan
	{
		Daily,
		Weekly,
		AllTime
	}

	public class LeaderboardScoreData
	{
		public bool Valid { get; set; }
		public ulong ApproximateCount { get; set; }
		public IScore PlayerScore { get; set; }
		public IScore[] Scores { get; set; }
	}
}
