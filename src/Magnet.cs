/*
 * Sweeps across the view at a fixed height and, while colliders stay inside it, adds upward
 * velocity to ceiling colliders and to free bullets on every physics step.
 */
using UnityEngine;

public class Magnet : MonoBehaviour {
    private Transform transform;
    public float position = 15;
    public float direction = -1f;

    private void Awake() {
        transform = gameObject.transform;
    }
    public void FixedUpdate(){
		// The offset moves by 0.15 per step and reverses once it passes -10 or 10, so from 15 it
		// first drifts left.
		transform.position = new Vector3(CameraScript.Instance.transform.position.x + position, 8);
		position += .15f * direction;

		if (position < -10 && direction == -1) {
			direction = 1f;
		} else if (position > 10 && direction == 1) {
			direction = -1;
		}
	}
	public void OnTriggerStay2D(Collider2D collider){
		if (collider.gameObject.layer.Equals(LayerMask.NameToLayer("CEILING_COLLIDER"))) {
			if (collider.name.Equals("smd_tank_ceiling_collider")) {
				// The player's tank is lifted only while neither smash move has been used.
				if (!Singleton<EnemyManager>.Instance.player.usedSmash && !Singleton<EnemyManager>.Instance.player.usedSmashUp) {
					Singleton<EnemyManager>.Instance.player.GetComponent<Rigidbody2D> ().velocity += new Vector2 (0, 0.55f);
				}
			} else {          
				if (collider.attachedRigidbody) {
					collider.attachedRigidbody.velocity += new Vector2 (0, 0.3f);
				}
			}
		} else if (collider.gameObject.layer.Equals (LayerMask.NameToLayer ("PLAYER_BULLET"))
		           || collider.gameObject.layer.Equals (LayerMask.NameToLayer ("ENEMY_BULLET"))) {
			// Only root bullets with a rigidbody whose name doesn't contain MSLaser are lifted.
			if (collider.attachedRigidbody && collider.transform.parent == null && !collider.name.Contains("MSLaser")) {
				collider.attachedRigidbody.velocity += new Vector2(0, .55f);
			}
		}
	}

    private void Update() {
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, CameraScript.Instance.transform.rotation.eulerAngles.z));
    }
}
