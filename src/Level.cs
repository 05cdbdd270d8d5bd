/// <summary>
/// The playable areas. The values 0 to 2 also index the EnemiesData spawn columns, the map panels
/// and the score tabs, and the menu wraps over them.
/// </summary>
public enum Level
{
    Industrial,
    Tundra,
    Swamp
}
