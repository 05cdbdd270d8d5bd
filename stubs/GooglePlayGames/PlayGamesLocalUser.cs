// Plain stand-in for the Google Play Games SDK (written from this game's callers): the player on
// this device. Signing in always succeeds; signing out works.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : PlayGamesUserProfile, ILocalUser
	{
		public PlayGamesLocalUser() : base("Player", "local_player", new Texture2D(1, 1))
		{
		}

		public bool authenticated { get; private set; }

		public IUserProfile[] friends { get; private set; } = new IUserProfile[0];

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback(true);
		}

		public void LoadFriends(Action<bool> callback)
		{
			callback(true);
		}

		internal void SignOut()
		{
			authenticated = false;
		}
	}
}
