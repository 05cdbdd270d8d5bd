using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns projectiles from one pool per BulletType, built from ResourcesManager's projectile
/// prefabs the first time a type is fired. The pools belong to the scene and go with it.
/// </summary>
public class ProjectileManager : Singleton<ProjectileManager>
{
    private Dictionary<BulletType, ObjectPool> pooledProjectiles = new Dictionary<BulletType, ObjectPool>();

    /// <summary>
    /// T is the GameObject itself or one of its components.
    /// </summary>
    public static T Spawn<T>(BulletType type, Vector3 position, Quaternion rotation) where T : Object
    {
        ObjectPool pool = Instance.GetPool(type);
        // Projectiles sit at the root of the scene; Magnet only lifts unparented bullets.
        GameObject projectile = pool.Spawn(position, rotation, (Transform)null, false);
        // A reused projectile may have been rescaled by its last shooter (mini tanks shrink theirs).
        projectile.transform.localScale = pool.OriginalObject.transform.localScale;

        Bullet bullet = projectile.GetComponent<Bullet>();
        if (bullet != null)
        {
            bullet.BulletType = type;
        }

        if (typeof(T) == typeof(GameObject))
        {
            return projectile as T;
        }
        return projectile.GetComponent<T>();
    }

    private ObjectPool GetPool(BulletType type)
    {
        ObjectPool pool;
        if (!pooledProjectiles.TryGetValue(type, out pool))
        {
            pool = new ObjectPool(GetPrefab(type), transform, 5, true);
            pooledProjectiles.Add(type, pool);
        }
        return pool;
    }

    private GameObject GetPrefab(BulletType type)
    {
        ResourcesManager resources = PersistentSingleton<ResourcesManager>.Instance;
        switch (type)
        {
            case BulletType.RapidFire: return resources.rapidFireBullet;
            case BulletType.BigRapidFire: return resources.bigRapidFireBullet;
            case BulletType.BigBullet: return resources.bigBullet1;
            case BulletType.BigBullet2: return resources.bigBullet2;
            case BulletType.MassEffect: return resources.massEffectProjectile;
            case BulletType.EnemyDefault: return resources.enemyBullet;
            case BulletType.EnemyMissile: return resources.enemyMissile;
            default: return resources.playerBullet;
        }
    }
}
