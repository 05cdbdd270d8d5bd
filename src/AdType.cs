/// <summary>
/// What an ad is shown for. Boost and Revive are rewarded ads; Restart is the interstitial shown
/// when a run is restarted.
/// </summary>
public enum AdType
{
    Boost,
    Revive,
    Restart
}
