// Plain stand-in for the Google Play Games SDK (written from this game's callers): one leaderboard entry.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesScore : IScore
	{
		public PlayGamesScore(string userID, long value, DateTime date)
		{
			this.userID = userID;
			this.value = value;
			this.date = date;
		}

		public string userID { get; private set; }
		public long value { get; private set; }
		public string formattedValue { get { return value.ToString(); } }
		public DateTime date { get; private set; }
	}
}
