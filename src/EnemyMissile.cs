/*
 * Homing missile that, on each enable, picks one of three random waypoint paths offset from its
 * spawn point. In FixedUpdate it eases its velocity toward the current waypoint with SmoothDamp
 * and advances to the next one once within 0.7 units. Update keeps it rotated along its velocity
 * and kills it after five seconds. Steering stops when aim is false or the missile has been
 * reflected.
 */
using UnityEngine;

public class EnemyMissile : Bullet {
	private Rigidbody2D rigidbody2D;

	private System.Collections.Generic.List<Vector3> checkpoints;
	private int currentCheckPoint = 0;
	private Vector3 currentVelocity = Vector3.zero;
	private Vector3 dir;
	private float lifetime;

	protected float speed = 12;
	private float startLifetime = 5;
	public bool aim = true;

	protected override void Awake() {
		base.Awake ();
		rigidbody2D = gameObject.GetComponent<Rigidbody2D> ();

		checkpoints = new System.Collections.Generic.List<Vector3> ();
	}
	protected override void OnEnable () {
		base.OnEnable ();
        currentCheckPoint = 0;
        currentVelocity = Vector3.zero;
		aim = true;

        checkpoints.Clear();
		// Integer Random.Range excludes the maximum, so cases 0, 1 and 2 are equally likely and
		// the list always holds at least three points.
		switch(Random.Range (0, 3)){
			case 0:
				checkpoints.Add (transform.position + new Vector3 (-3, 4));
				checkpoints.Add (transform.position + new Vector3 (9, 7));
				checkpoints.Add (transform.position + new Vector3 (5, -5));
				break;
			case 1:
				checkpoints.Add (transform.position + new Vector3 (-7, -1));
				checkpoints.Add (transform.position + new Vector3 (-8, 4));
				checkpoints.Add (transform.position + new Vector3 (10, 4));
				checkpoints.Add (transform.position + new Vector3 (20, -5));
				break;
			case 2:
				checkpoints.Add (transform.position + new Vector3 (-3, 4));
				checkpoints.Add (transform.position + new Vector3 (9, 7));
				checkpoints.Add (transform.position + new Vector3 (15, 1));
				checkpoints.Add (transform.position + new Vector3 (11, 0));
				checkpoints.Add (transform.position + new Vector3 (10, -5));
				break;
		}

		dir = checkpoints[currentCheckPoint] - transform.position;
		rigidbody2D.velocity = dir.normalized * speed;
        // Atan2 returns radians, and multiplying by 180/π gives degrees; for example, velocity (0,
        // 12) gives 90.
        rigidbody2D.rotation = Mathf.Atan2(rigidbody2D.velocity.y, rigidbody2D.velocity.x) * 180 / Mathf.PI;

		lifetime = startLifetime;
	}
	protected override void Update () {
        base.Update();
		rigidbody2D.rotation = Mathf.Atan2(rigidbody2D.velocity.y, rigidbody2D.velocity.x) * 180 / Mathf.PI;
        if (lifetime <= 0f) {
            Die();
        }else {
            lifetime -= Time.deltaTime;
        }
    }
	protected virtual void FixedUpdate(){
		if(aim && !reflected){
			dir = checkpoints[currentCheckPoint] - transform.position;
			rigidbody2D.velocity = Vector3.SmoothDamp(rigidbody2D.velocity, dir.normalized * speed, ref currentVelocity, 0.2f);

			// The last waypoint is never advanced past, so the missile keeps steering toward it
			// until it dies.
			if (currentCheckPoint < checkpoints.Count - 1 && Vector3.Distance (transform.position, checkpoints [currentCheckPoint]) <= .7f) {
                currentCheckPoint++;
            }
        }
    }
}
