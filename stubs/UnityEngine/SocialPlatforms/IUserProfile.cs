// Plain stand-in for the UnityEngine.SocialPlatforms part of the Unity engine (written from this game's callers).
namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}
}
