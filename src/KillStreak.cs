/*
 * Records one kill: the enemy type, what killed it, when, whether the player was in the air, and a
 * bullet time.
 */
using System;
using UnityEngine;

public class KillStreak
{
    public enum KilledBy
    {
        NULL, DUNK, LASER, MULTI_LASER, BIG_JUMP, BIG_BULLET, JUMP, REFLECTED, FIREBALL, GUNBLADE, HOOP, GUARDIAN, MOLE, DASH
    }
    public float time;
    public EnemyManager.EnemyType enemyType;
    public KilledBy killedBy;
    public bool playerInTheAir;
    public float firedBulletTime;

    public KillStreak(EnemyManager.EnemyType type, Enum killedBy, float time, bool playerInTheAir, float firedBulletTime)
    {
        this.time = time;
        this.enemyType = type;
        this.playerInTheAir = playerInTheAir;
        this.firedBulletTime = firedBulletTime;

        // When killedBy is null, the field keeps its default value, the NULL member.
        if (killedBy != null)
            this.killedBy = (KilledBy)killedBy;
    }
}
