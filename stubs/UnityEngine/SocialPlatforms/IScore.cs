// Plain stand-in for the UnityEngine.SocialPlatforms part of the Unity engine (written from this game's callers).
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IScore
	{
		string userID { get; }
		long value { get; }
		string formattedValue { get; }
		DateTime date { get; }
	}
}
