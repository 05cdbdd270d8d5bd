/*
 * Predicts a projectile path by stepping velocity and gravity forward. When useRay is set, it
 * raycasts along stretches of the path against enemy, ground, checkpoint, enemy-bullet and ceiling
 * layers. It cuts the path at the first hit. Static fields hold working state that each call
 * resets and overwrites, and the result is returned as a new array.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrajectoryPredictor
{
    static List<Vector3> results = new List<Vector3>();
    static Vector2 gravityAccel;
    static Vector2 moveStep;
    static int? layerMask;
    static Vector2 dir;
    static float timestep, distance;
    static int lastRayStep, rayCount, rayStep;
    static RaycastHit2D hit;

    public static Vector3[] Plot(float gravityScale, Vector2 pos, Vector2 velocity, int steps, bool useRay = true)
    {
        results.Clear();
        // The step shrinks as steps grows: with fixedDeltaTime 0.02, 8 velocity iterations and 50
        // steps, it is 0.02 / 8 * 250 / 50 = 0.0125.
        timestep = Time.fixedDeltaTime / Physics2D.velocityIterations * 250 / steps;
        // Gravity is scaled by timestep squared because it is added to moveStep, the displacement
        // per step, rather than to a velocity.
        gravityAccel = Physics2D.gravity * gravityScale * timestep * timestep;
        moveStep = velocity * timestep;

        // The mask is built on the first call and kept for later calls, which is why it is
        // nullable.
        if (layerMask == null)
        {
            layerMask = (1 << LayerMask.NameToLayer("ENEMY") |
                        1 << LayerMask.NameToLayer("GROUND") |
                        1 << LayerMask.NameToLayer("CHECKPOINT") |
                        1 << LayerMask.NameToLayer("ENEMY_BULLET") |
                        1 << LayerMask.NameToLayer("CEILING"));
        }

        results.Add(pos);

        lastRayStep = 0;
        rayCount = 0;
        rayStep = 1;

        for (int i = 1; i < steps; ++i)
        {
            moveStep += gravityAccel;
            pos += moveStep;

            // Rays get sparser along the path: with rayStep growing 1, 2, 3…, rays cover steps
            // 0→1, 1→3, 3→6, 6→10, and the final step always gets one.
            if ((i - lastRayStep >= rayStep || i == steps - 1) && useRay)
            {
                ++rayStep;

                // Each ray runs from the last ray's end point to the current point, so the rays
                // form an unbroken chain along the path.
                dir = (pos - (Vector2)results[lastRayStep]).normalized;
                distance = Vector2.Distance(results[lastRayStep], pos);

                hit = Physics2D.Raycast(results[lastRayStep], dir, distance, layerMask.Value);

                if (hit)
                {
                    // On a hit, the points after the ray's start are dropped and the hit point is
                    // added, so the path ends exactly where it first meets a collider.
                    results.RemoveRange(lastRayStep + 1, results.Count - (lastRayStep + 1));
                    results.Add(hit.point);
                    ++rayCount;
                    break;
                }
                else
                {
                    results.Add(pos);
                    ++rayCount;
                    lastRayStep = i;
                }
            }
            else
            {
                results.Add(pos);
            }
        }

        return results.ToArray();
    }
}
