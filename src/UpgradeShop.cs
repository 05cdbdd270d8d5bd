/*
 * Turns every child hinge motor at one shared speed that ramps toward targetSpeed on each physics
 * step. The object is removed once it falls below y -20. Stop sets the target to zero and turns
 * off the distance joint, so the speed dies away.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradeShop : MonoBehaviour
{
    List<HingeJoint2D> wheels;

    float currentSpeed;

    public float targetSpeed = 800f;
    public float acceleration = 20f;

    void Awake()
    {
        wheels = new List<HingeJoint2D>(GetComponentsInChildren<HingeJoint2D>());
        GetComponent<Rigidbody2D>().centerOfMass = new Vector2(.1f, -1f);
    }

    void FixedUpdate()
    {
        if (currentSpeed < targetSpeed)
        {
            // Speed climbs by acceleration each step and is capped at the target: with 20 per
            // step, 800 is reached after 40 steps.
            if (currentSpeed + acceleration > targetSpeed)
            {
                currentSpeed = targetSpeed;
            }
            else
            {
                currentSpeed += acceleration;
            }
        }
        else if (currentSpeed > targetSpeed)
        {
            // Above the target, speed shrinks by a tenth each step: 800 becomes 720, then 648.
            // After Stop it gets closer to zero without ever reaching it.
            currentSpeed *= .9f;
        }
        
        JointMotor2D motor;
        // JointMotor2D is a struct, so it is copied from the first hinge, which keeps that hinge's
        // other motor settings. The copy is then written back to every wheel, and at least one
        // hinge must exist.
        motor = wheels[0].motor;
        motor.motorSpeed = currentSpeed;

        foreach (var item in wheels)
        {
            item.motor = motor;
        }

        if (transform.position.y < -20)
        {
            Destroy(gameObject);
        }
    }

    public void Stop()
    {
        targetSpeed = 0;
        GetComponent<DistanceJoint2D>().enabled = false;
    }
}
