/// <summary>
/// Projectiles that ProjectileManager pools. Default stays first, as it is Bullet.BulletType's
/// default.
/// </summary>
public enum BulletType
{
    Default,
    RapidFire,
    BigRapidFire,
    BigBullet,
    BigBullet2,
    MassEffect,
    EnemyDefault,
    EnemyMissile
}
