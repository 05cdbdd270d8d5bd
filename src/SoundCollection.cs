/// <summary>
/// A list of clips on the AudioManager from which one is picked at random. The order follows the
/// AudioManager's clip lists; the value is serialized (PlayAudioOnEnable), so members are only
/// added at the end.
/// </summary>
public enum SoundCollection
{
    Ambient,
    EnemyExplosion,
    GunbladeHit
}
