// Plain stand-in for the Google Play Games SDK (written from this game's callers): a player's profile.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesUserProfile : IUserProfile
	{
		public PlayGamesUserProfile(string userName, string id, Texture2D image)
		{
			this.userName = userName;
			this.id = id;
			this.image = image;
		}

		public string userName { get; private set; }
		public string id { get; private set; }
		public Texture2D image { get; private set; }
	}
}
