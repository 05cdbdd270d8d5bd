/*
 * Spins its object about z at rotatioSpeed degrees per second. When V is pressed, it spawns
 * bulletPrefab, which needs a Rigidbody2D, at its position and rotation with an impulse of
 * shootPower along the bullet's right axis, so each shot follows the current spin angle.
 */
using UnityEngine;

public class temp_ms_bullet_fx : MonoBehaviour {
	[Tooltip("Adds a Impulse Force to given object in a random direction after pressing V")]

    public GameObject bulletPrefab;

    public float shootPower = 10;
    public float rotatioSpeed = 5f;

    // Use this for initialization
    void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
    {
	    if (Input.GetKeyDown(KeyCode.V))
        {
           GameObject bullet = Instantiate(bulletPrefab,transform.position,transform.rotation);
           bullet.GetComponent<Rigidbody2D>().AddForce(bullet.transform.right * shootPower, ForceMode2D.Impulse);		
        }

        transform.Rotate(Vector3.forward * rotatioSpeed * Time.deltaTime);
	}
}
