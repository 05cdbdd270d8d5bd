// Plain stand-in for the Google Play Games SDK (written from this game's callers): a player's profile.
// Its picture is downloaded when it is first asked for, so it reads null until half a second later.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesUserProfile : IUserProfile
	{
		readonly Texture2D picture;
		float askedAt = -1f;

		public PlayGamesUserProfile(string userName, string id, Texture2D image)
		{
			this.userName = userName;
			this.id = id;
			picture = image;
		}

		public string userName { get; private set; }
		public string id { get; private set; }

		public Texture2D image
		{
			get
			{
				if (askedAt < 0f) askedAt = Time.realtimeSinceStartup;
				return Time.realtimeSinceStartup - askedAt >= 0.5f ? picture : null;
			}
		}
	}
}
