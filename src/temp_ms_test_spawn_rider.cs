/*
 * At Start, finds the active scene object named dummy_rider, spawns RiderPrefab as its child at
 * its position and rotation, and pins the rider with a FixedJoint2D to the first Rigidbody2D on
 * dummy_rider or its parents.
 */
using UnityEngine;

public class temp_ms_test_spawn_rider : MonoBehaviour {


    public GameObject RiderPrefab;
    private Transform dummy_rider;
    private GameObject RiderGameObject;

    void Start()
    {
        placePrefab();
    }


    void placePrefab ()
    {
        dummy_rider = GameObject.Find("dummy_rider").transform; 

        RiderGameObject = Instantiate(                           
                    RiderPrefab.gameObject,
                    dummy_rider.position,
                    dummy_rider.rotation,
                    dummy_rider);

        FixedJoint2D fixedJoint = RiderGameObject.AddComponent<FixedJoint2D>();
        fixedJoint.connectedBody = dummy_rider.GetComponentInParent<Rigidbody2D>();
    }
}
