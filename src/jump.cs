/*
 * On Space, pushes the first Rigidbody2D on this object or its children with an impulse of
 * jumpDirection times jumpForce; Start sets that body's center of mass.
 */
using UnityEngine;

public class jump : MonoBehaviour
{
    public Vector3 centerOfMass;
    public float jumpForce = 100f;
    public Vector3 jumpDirection = Vector3.up; 

   
	void Start ()
    {
        GetComponentInChildren<Rigidbody2D>().centerOfMass = centerOfMass;  
	}
	
	void Update ()
    {
		if (Input.GetKeyDown(KeyCode.Space))
        {
            GetComponentInChildren<Rigidbody2D>().AddForce(jumpDirection * jumpForce, ForceMode2D.Impulse); 
        }
	}
}   
