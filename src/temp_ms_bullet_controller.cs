/*
 * Aims a bullet along its velocity and, when it collides, spawns explosionFX there, removes that
 * after the longest particle duration it contains, and destroys the bullet.
 */
using UnityEngine;

public class temp_ms_bullet_controller : MonoBehaviour
{
    private Rigidbody2D rb;
    public GameObject explosionFX;
    private float maxFxTime;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();

        ParticleSystem[] childFX = explosionFX.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem fx in childFX)
        {
            if (fx.main.duration > maxFxTime)
            {
                maxFxTime = fx.main.duration;
            }
        }
    }

    void FixedUpdate()
    {
        if (rb.velocity != Vector2.zero)
        {
            // The -90° turn about y maps local x onto the axis that LookRotation aims along the
            // velocity, so the bullet's x axis faces its direction of travel.
            transform.rotation = Quaternion.LookRotation(rb.velocity) * Quaternion.AngleAxis(-90, Vector3.up);
        }
    }

    void OnCollisionEnter2D()
    {
        GameObject hitFX = Instantiate(explosionFX, transform.position, Quaternion.identity);

        Destroy(hitFX, maxFxTime);
        Destroy(this.gameObject, 0);
    }
}
