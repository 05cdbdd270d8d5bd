/// <summary>
/// Research state of a tank tier, shown on its selector in the tank progress screen.
/// </summary>
public enum TankTierStatus
{
    Locked,
    InProgress,
    Completed
}
