/*
 * Runs a wheel's dust effect from its ground contacts. One particle system is created and parented
 * to the wheel's grandparent. It is played at the contact point when the wheel touches a new
 * ground object. Touched ground objects are kept in a list, and dust stops only once the list is
 * empty and a 0.1-second delay has run out. Each ground enter or exit resets the in-air timer in
 * Statistics, and the dust scale follows the player's mushroom scale.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerWheel : MonoBehaviour
{
    [HideInInspector]
    public int zOrder;
    ParticleSystem dustParticles;
    List<GameObject> groundContacts;

    [HideInInspector]
    public PolygonCollider2D edge;

    Vector3 contact;
    Collider2D wheelCollider;
    ContactFilter2D filter;

    bool isTouchingGround;
    float stopFXDelay;
    float lastPlayerScale = 1;

    void Awake()
    {
        InitializeFx();
        groundContacts = new List<GameObject>();
        wheelCollider = GetComponent<Collider2D>();
        filter = new ContactFilter2D();
        filter.SetLayerMask(1 << LayerMask.NameToLayer("GROUND"));
    }

    /// <summary>
    /// The null check means repeated calls make only one dust object. zOrder is read at that first
    /// call, so its value then sets the dust's sorting offset.
    /// </summary>
    public void InitializeFx()
    {
        if (dustParticles == null)
        {
            GameObject dust = Instantiate(PersistentSingleton<EffectsManager>.Instance.WheelDustFx, transform.position, PersistentSingleton<EffectsManager>.Instance.WheelDustFx.transform.rotation);
            dust.transform.position = transform.position;
            dust.transform.parent = transform.parent.parent;
            dustParticles = dust.GetComponentInChildren<ParticleSystem>();
            var dustRenderer = dustParticles.GetComponent<ParticleSystemRenderer>();
            dustRenderer.sortingOrder += zOrder;
            lastPlayerScale = 1;
        }
    }

    void Update()
    {
        // deltaTime is clamped to zero or more, so the delay only counts down. It keeps falling
        // below zero while the wheel stays off the ground.
        stopFXDelay -= Mathf.Clamp(Time.deltaTime, 0, float.MaxValue);

        if (!isTouchingGround && stopFXDelay <= 0)
        {
            if (dustParticles != null && dustParticles.isEmitting)
            {
                dustParticles.Stop();
            }
        }

        // The dust is rescaled only when the player's scale changes. lastPlayerScale starts at 1,
        // so a player already scaled above 1 rescales on the first frame.
        if (lastPlayerScale != PersistentSingleton<GameManager>.Instance.Player.MushroomScale)
        {
            lastPlayerScale = PersistentSingleton<GameManager>.Instance.Player.MushroomScale;
            dustParticles.transform.localScale = Vector3.one * lastPlayerScale;
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.gameObject.layer == LayerMask.NameToLayer("GROUND"))
        {
            // Touching a ground object already in the list doesn't move or restart the dust.
            if (!groundContacts.Contains(collision.collider.gameObject))
            {
                isTouchingGround = true;
                groundContacts.Add(collision.collider.gameObject);

                dustParticles.transform.position = collision.contacts[0].point;
                contact = collision.contacts[0].point;

                if (dustParticles != null && !dustParticles.isPlaying)
                {
                    dustParticles.Play();
                }
            }

            // The in-air timer is reset on every ground enter and exit. Statistics then counts
            // whole seconds from the last contact change.
            Statistics.Instance.inAirTime = Time.time;
            // GetComponentInChildren also checks the ground object itself, so edge can be its own
            // polygon collider.
            edge = collision.collider.GetComponentInChildren<PolygonCollider2D>();
        }
    }

    void OnCollisionExit2D(Collision2D other)
    {
        if (other.collider.gameObject.layer == LayerMask.NameToLayer("GROUND"))
        {
            groundContacts.Remove(other.collider.gameObject);

            // Touching clears only when no ground object is left. If another ground enter comes
            // within 0.1 seconds, it sets touching again and the dust never stops.
            if (groundContacts.Count == 0)
            {
                isTouchingGround = false;
                stopFXDelay = 0.1f;
            }

            Statistics.Instance.inAirTime = Time.time;
        }
    }
}
