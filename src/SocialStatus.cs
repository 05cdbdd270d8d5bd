/// <summary>
/// Sign-in state of the social platform. Declined is set when the player turns sign-in down on
/// the intro screen.
/// </summary>
public enum SocialStatus
{
    LoggedOut,
    LoggedIn,
    Declined
}
