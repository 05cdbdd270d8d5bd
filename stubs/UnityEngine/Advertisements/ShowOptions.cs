// Plain stand-in for the Unity Ads SDK (UnityEngine.Advertisements), written from this game's callers.
using System;

namespace UnityEngine.Advertisements
{
	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}
}
