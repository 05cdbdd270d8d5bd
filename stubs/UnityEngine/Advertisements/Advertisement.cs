// Plain stand-in for the Unity Ads SDK (UnityEngine.Advertisements), written from this game's callers:
// initialising sets isInitialized; every placement is ready once initialised; showing an ad shows
// nothing and reports Finished. Only a test's own call to SimulateNext changes the next ad.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		static ShowResult? nextResult;
		static PlacementState? nextState;

		public static bool isInitialized { get; private set; }

		internal static void Reset()
		{
			isInitialized = false;
			nextResult = null;
			nextState = null;
		}

		public static void Initialize(string gameId, bool testMode)
		{
			isInitialized = true;
		}

		public static PlacementState GetPlacementState(string placementId)
		{
			if (nextState.HasValue)
				return nextState.Value;
			return isInitialized ? PlacementState.Ready : PlacementState.NotAvailable;
		}

		public static bool IsReady(string placementId)
		{
			return GetPlacementState(placementId) == PlacementState.Ready;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			ShowResult result = nextResult ?? (IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed);
			nextResult = null;
			nextState = null;
			Debug.Log("Advertisement.Show " + placementId + ": " + result);
			if (options != null && options.resultCallback != null)
				options.resultCallback(result);
		}

		/// <summary>
		/// For tests only: the next ad reports <paramref name="result"/> (null: Finished when ready,
		/// Failed otherwise), and placements report <paramref name="state"/> until an ad is shown; a
		/// caller that gives up without showing leaves it set, and SimulateNext(null, PlacementState.Ready)
		/// restores the normal.
		/// </summary>
		public static void SimulateNext(ShowResult? result, PlacementState state)
		{
			nextResult = result;
			nextState = state;
		}
	}
}
