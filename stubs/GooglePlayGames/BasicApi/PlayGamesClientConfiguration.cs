// Plain stand-in for the Google Play Games SDK (written from this game's callers): the client
// configuration, which holds nothing here.
namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public static readonly PlayGamesClientConfiguration DefaultConfiguration = new PlayGamesClientConfiguration();
	}
}
