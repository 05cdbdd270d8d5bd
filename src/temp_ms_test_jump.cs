/*
 * Keyboard test controls: Z and C apply jump and dash impulses and trigger the matching effects, 3
 * triggers the force field, Tab cycles which child of WeaponController is the one active weapon,
 * and Space fires a projectile from that weapon's spawner. The physics body is the first
 * Rigidbody2D on this object or its children, while the effect controller must be on this object
 * itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class temp_ms_test_jump : MonoBehaviour {

    [Header ("Base Parameters")]
    public bool useCenterOfMass;
    public Vector2 centerOfMass;
    [Space (10)]

    [Header ("Weapons")]
    public GameObject WeaponController;
    private int currentWeapon;
    private fxControllerTank fxController; 
    private string weaponBulletSpawnerName = "bullet_spawner";
    [Space(10)]

    [Header ("Jump Parameters")]
    public Vector2 jumpDirection = Vector2.up;
    public float jumpStrength = 10f;
    [Space(10)]

    [Header ("Dash Parameters")]
    public Vector2 dashDirection = Vector2.right;
    public float dashStrength = 10f;

    Rigidbody2D rb; 

    void Start ()
    {
        rb = GetComponentInChildren<Rigidbody2D>();
        fxController = GetComponent<fxControllerTank>(); 

        if (useCenterOfMass)
        {
           rb.centerOfMass = centerOfMass;
        }

        // Each pass turns child i off and the current weapon back on, so only that weapon ends up
        // active.
        for(int i =0; i< WeaponController.transform.childCount; i++)
        {
            WeaponController.transform.GetChild(i).gameObject.SetActive(false);
            WeaponController.transform.GetChild(currentWeapon).gameObject.SetActive(true);
        }
    }

    void Update ()
    {
        // jump test key
		if (Input.GetKeyDown(KeyCode.Z))
        {
            rb.AddForce(jumpDirection * jumpStrength, ForceMode2D.Impulse);
            fxController.jump(); 
        }

        if (Input.GetKeyDown(KeyCode.C))
        {
            rb.AddForce(dashDirection * dashStrength, ForceMode2D.Impulse);
            fxController.dash();
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {           
            fxController.forcefield();
        }
        
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            currentWeapon++; 
            // Wraps around: with three weapons, 2 goes to 0.
            currentWeapon = (int)Mathf.Repeat(currentWeapon, WeaponController.transform.childCount);

            for (int i = 0; i < WeaponController.transform.childCount; i++)
            {
                WeaponController.transform.GetChild(i).gameObject.SetActive(false);
                WeaponController.transform.GetChild(currentWeapon).gameObject.SetActive(true);
            }
        }

        // test of creating non-physical projectile
        if (Input.GetKeyDown(KeyCode.Space))
        {
            
            float shootStrength = 50;
            // Transform.Find with a plain name searches direct children only, so each weapon needs
            // a child named by weaponBulletSpawnerName.
            GameObject spawner = WeaponController.transform.GetChild(currentWeapon).Find(weaponBulletSpawnerName).gameObject;
            GameObject projectile = Instantiate(
                fxController.massFXPrefabProjectile,
                spawner.transform.position,
                spawner.transform.rotation
            );

            // The body is added at runtime and takes the spawner's rotation, so AddRelativeForce
            // pushes along the spawner's right axis.
            Rigidbody2D rbParticle = projectile.AddComponent<Rigidbody2D>();
            rbParticle.AddRelativeForce(Vector2.right * shootStrength,ForceMode2D.Impulse);
        }

    }
}
