/// <summary>
/// Two music settings, one for gameplay and one for menus.
/// </summary>
public enum MusicMode
{
    Game,
    Menu
}
