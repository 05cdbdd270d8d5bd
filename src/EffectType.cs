/// <summary>
/// Effects that EffectsManager keeps in pools; each one has a pool built in EffectsManager.Awake.
/// </summary>
public enum EffectType
{
    Landing,
    BulletExplosion,
    BasicExplosion,
    Jump,
    JumpOnEnemy
}
