/*
 * Pins the object at its starting local position by rewriting that position every frame, undoing
 * any physics movement.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class ForceFreezeRigidbody : MonoBehaviour
{

    Rigidbody2D rb;
    Vector3 startingPosition;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        startingPosition = rb.transform.localPosition;
    }

    void Update()
    {
        rb.transform.localPosition = startingPosition;
    }
}
