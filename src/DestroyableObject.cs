/*
 * Holds hit points: damage subtracts from HP and destroys the whole GameObject once HP reaches
 * zero or below, through virtual methods that subclasses can override.
 */
using UnityEngine;

public class DestroyableObject : MonoBehaviour {

    [HideInInspector]
    public KillStreak.KilledBy hitBy;

    public float HP = 1f;

    [HideInInspector]
    public float killedBulletFireTime = -1;

    public virtual void TakeDamage() {
        // A hit without a value costs one point, so HP 3 takes three hits.
        TakeDamage(1f);
    }

    public virtual void TakeDamage(float damage) {
        HP -= damage;
        if (HP <= 0) {
            Die();
        }
    }

    public virtual bool Die() {
        DestroyObject(gameObject);
        return true;
    }

    public virtual bool Die(float delay) {
        DestroyObject(gameObject, delay);
        return true;
    }
}
