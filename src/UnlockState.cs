/// <summary>
/// Unlock state of a level. RecentlyUnlocked makes the menu play the unlock sequence once, which
/// then sets the level to Unlocked.
/// </summary>
public enum UnlockState
{
    Locked,
    Unlocked,
    RecentlyUnlocked
}
