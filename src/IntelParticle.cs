/*
 * Intel pickup effect that waits 0.1 seconds, then flies toward a point beyond the top-right
 * screen corner at increasing speed. It destroys itself after 2 seconds, or 0.2 seconds after the
 * player is gone.
 */
using UnityEngine;

public class IntelParticle : Interactable
{
    private Rigidbody2D body;
    private float timer;
    private Camera mainCamera;

    private Vector2 flytoPosition;
    private float activationTime = 0.1f;

    private void Awake()
    {
        body = GetComponent<Rigidbody2D>();
        mainCamera = CameraScript.Instance.GetComponent<Camera>();
        Destroy(gameObject, 2);
    }

    private void Update()
    {
        if (GameManager.Instance.Player)
        {
            if (timer > activationTime)
            {
                // The target is 20 pixels past the top-right corner and is recomputed every frame
                // because the camera keeps moving.
                flytoPosition = mainCamera.ScreenToWorldPoint(new Vector2(Screen.width + 20, Screen.height + 20));
                // The step grows with elapsed time, so at a timer of 0.5 and a frame time of 0.02
                // the particle moves 0.5 units.
                body.position = Vector2.MoveTowards(body.position, flytoPosition, Time.deltaTime * 50 * (timer));
            }
            timer += Time.deltaTime;
        }
        else
        {
            Destroy(gameObject,0.2f);
        }
    }
}
