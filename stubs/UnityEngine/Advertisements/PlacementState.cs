// Plain stand-in for the Unity Ads SDK (UnityEngine.Advertisements), written from this game's callers.
namespace UnityEngine.Advertisements
{
	public enum PlacementState
	{
		Ready,
		NotAvailable
	}
}
