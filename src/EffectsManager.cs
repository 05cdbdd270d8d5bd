/*
 * Holds inspector-assigned effect prefabs and spawns a few of them through object pools keyed by
 * EffectType. Awake builds one pool per pooled type, each with this object as parent. The static
 * Spawn methods look up the pool and delegate to it, so they work only after Awake has run. The
 * remaining prefab fields are not pooled here.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectsManager : PersistentSingleton<EffectsManager>
{
    [Header("UI")]
    public GameObject CheckpointPassSummaryFx;

    [Header("General")]
    public GameObject CrossfadeFx;
    public GameObject CheckpointActivateFx;
    public GameObject PlayerInvincibilityFx;
    public GameObject PlayerInvincibilityBreakFx;
    public GameObject BonusShieldFx;
    public GameObject BonusShieldBreakFx;

    [Header("PlayerMovement")]
    public GameObject WheelDustFx;
    public GameObject LandingFx;

    [Header("Jump")]
    public GameObject JumpFx;
    public GameObject JumpOnEnemyFx;

    [Header("Weapon")]
    public GameObject GunSmokeFx;

    [Header("Explosions")]
    public GameObject PlayerExplosion;
    public GameObject BasicExplosion;
    public GameObject BulletExplosion;

    [Header("Power Ups")]
    public GameObject PowerupCollectedFx;

    [Header("Double Jump")]
    public GameObject DoubleJumpGlowFx;

    [Header("Smash")]
    public GameObject SmashFx;
    public GameObject SmashRocks;
    public GameObject SmashExplosion;

    [Header("Dash")]
    public GameObject DashTargetFx;
    public GameObject DashTravelFx;
    public GameObject DashActiveFx;
    public GameObject DashKillExplosion;

    [Header("Force Field")]
    public GameObject ForceFieldObject;
    public GameObject ForceFieldBreakFx;
    public GameObject ForceFieldHit;

    [Header("Laser")]
    public GameObject LaserLineRenderer;
    public GameObject LaserSparksFx;

    [Header("Mass Effect")]
    public GameObject MassEffectExplosion;

    [Header("GunBlade")]
    public GameObject GunBladeSwingFx;
    public GameObject GunBladeSlashFx;
    public GameObject GunBladeSlashFx2;

    [Header("Mushroom")]
    public GameObject MushroomFx;

    [Header("Balloons")]
    public GameObject BalloonPopFx;
    public GameObject BalloonsUseFx;

    /// <summary>
    /// Only the five types added in Awake have entries; spawning any other EffectType throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<EffectType, ObjectPool> pooledEffects;

    public static GameObject Spawn(EffectType effectType, Vector3 position)
    {
        return Instance.pooledEffects[effectType].Spawn(position);
    }

    public static GameObject Spawn(EffectType effectType, Vector3 position, Quaternion rotation)
    {
        return Instance.pooledEffects[effectType].Spawn(position, rotation, false);
    }

    /// <summary>
    /// Sets an absolute local scale on every ParticleSystem transform in the object, including the
    /// root if it has one, so repeated calls do not compound: scaling by 2 twice leaves a local
    /// scale of 2, not 4. Null input is ignored.
    /// </summary>
    public static void RescaleParticles(GameObject particleSystem, float scale)
    {
        if (particleSystem == null)
        {
            return;
        }

        foreach (var particle in particleSystem.GetComponentsInChildren<ParticleSystem>())
        {
            particle.transform.localScale = Vector3.one * scale;
        }
    }

    public override void Awake()
    {
        base.Awake();

        // Pools are built after base.Awake, with the arguments shown; effect types not listed here
        // get no pool.
        pooledEffects = new Dictionary<EffectType, ObjectPool>
        {
            { EffectType.Landing, new ObjectPool(LandingFx, transform, 2, true) },
            { EffectType.BulletExplosion, new ObjectPool(BulletExplosion, transform, 2, true) },
            { EffectType.BasicExplosion, new ObjectPool(BasicExplosion, transform, 2, true) },
            { EffectType.Jump, new ObjectPool(JumpFx, transform, 2, true) },
            { EffectType.JumpOnEnemy, new ObjectPool(JumpOnEnemyFx, transform, 2, true) },
        };
    }
}
