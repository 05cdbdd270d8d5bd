/// <summary>
/// One research tier of the tank, from the TankTiersData sheet. It covers PowerupCount power-up
/// levels of PowerUpsManager.SortedPowerupLevelData, starting at FirstPowerupIndex.
/// </summary>
public class TankTier
{
    public int PowerupCount;
    public int FirstPowerupIndex;

    /// <summary>
    /// Completed once the next power-up level to research lies past this tier (or none is left),
    /// in progress while it lies inside, locked before that.
    /// </summary>
    public TankTierStatus Status
    {
        get
        {
            int next = Singleton<PowerUpsManager>.Instance.GetNextPowerupIndex();
            if (next < 0 || next >= FirstPowerupIndex + PowerupCount)
            {
                return TankTierStatus.Completed;
            }
            if (next >= FirstPowerupIndex)
            {
                return TankTierStatus.InProgress;
            }
            return TankTierStatus.Locked;
        }
    }
}
