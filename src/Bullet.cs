/*
 * Base behaviour for projectiles that are deactivated and re-enabled rather than destroyed.
 * OnEnable resets all per-shot state. Collisions and triggers are sorted by the other collider's
 * layer into exploding, reflecting or calling Effect. Effect finds the DestroyableObject at the
 * other object's root, records the hit source and fire time, deals damage and then damages or
 * deactivates the bullet itself. Subclasses override these virtual hooks and call the base
 * versions.
 */
using UnityEngine;

/// <summary>
/// Class responsible for starting effect on collision and triggered with DestroyableObjects (Player, Enemy)
/// </summary>
public class Bullet : DestroyableObject {
    public bool isBig = false;
	public bool reflected = false;
	public float shootTime = 0;
	public bool isStraight = false;
	public BulletType BulletType = BulletType.Default;
    public float damageAmount = 1;
	protected bool destroyIfOffScreen = true;
	protected float shakeAmount = .05f;
	private float shakeDecay = .005f;
	/// <summary>
	/// Seconds left before an MELaser may spawn another mass-effect explosion; Update counts it
	/// down and Explode resets it to 0.2.
	/// </summary>
	private float explosionCooldown = .2f;

	protected Transform transform;
	protected int killCount = 0;
	/// <summary>
	/// Layer the bullet had at Awake; OnEnable restores it because a reflected bullet is moved to
	/// PLAYER_BULLET.
	/// </summary>
	private int startingLayer;
	private TrailRenderer trailRenderer;
	private Explosion explosion;

	protected virtual void Awake() {
		transform = gameObject.transform;
		startingLayer = gameObject.layer;
		trailRenderer = GetComponentInChildren<TrailRenderer>();
	}
	protected virtual void OnEnable() {
		// Copied into the target's killedBulletFireTime in Effect.
		shootTime = Time.time;
		HP = 1;
		explosionCooldown = 0.2f;
		isBig = false;
		reflected = false;
		isStraight = false;
		killCount = 0;
		gameObject.layer = startingLayer;

		// Clearing stops a re-enabled bullet from drawing a trail from where it was last active.
		if (trailRenderer) {
			trailRenderer.Clear ();
		}
	}
    /// <summary>
    /// Instantiates explosion if not already made one
    /// </summary>
    /// <param name="areaOfEffect">If set to <c>true</c> area of effect bullet.</param>
	public void Explode(bool areaOfEffect = false) {
        // Lazy initialization
		if (explosion == null)
		{
			// The explosion is created once per bullet and left inactive; Initialize reactivates
			// it on later hits.
			explosion = Instantiate(PersistentSingleton<ResourcesManager>.Instance.explosion).GetComponent<Explosion>();
			explosion.gameObject.SetActive (false);
		}
		if (this is MELaser) {
			if (explosionCooldown <= 0f) {
				explosionCooldown = .2f;
				Instantiate (PersistentSingleton<EffectsManager>.Instance.MassEffectExplosion, this.transform.position, PersistentSingleton<EffectsManager>.Instance.MassEffectExplosion.transform.rotation);
			}
		} else if (isBig && PlayerData.powerUpsData[PowerUpData.PowerUpType.BIG_BULLET].UnlockedLevel >= 1) {
			// Only reached by big bullets when the BIG_BULLET power-up is at level 1 or higher;
			// the explosion grows from scale 0.2 to 1.0 in 0.1 steps and is then deactivated, not
			// destroyed.
			explosion.Initialize(transform.position, 0.2f, 1.0f, 0.1f, true, Explosion.ExplosionType.BIG_BULLET, true);
		}
		else {
            EffectsManager.Spawn(EffectType.BulletExplosion, this.transform.position);

			// Ground hits pass true here, giving an invisible explosion that grows from 0.5 to
			// 0.7.
			if (areaOfEffect) {
				explosion.Initialize(transform.position, 0.5f, 0.7f, 0.1f, false, Explosion.ExplosionType.BIG_BULLET, true);
			}
		}
	}

    protected virtual void OnCollisionEnter2D (Collision2D collision){
        // Only player bullets take this branch against enemy bullets; an enemy bullet hitting
        // another enemy bullet falls to the last branch and calls Effect only if isStraight.
        if(collision.collider.gameObject.layer == LayerMask.NameToLayer("ENEMY_BULLET") && gameObject.layer == LayerMask.NameToLayer("PLAYER_BULLET")){
            Effect(collision.collider, true);
        }else if(collision.collider.gameObject.layer == LayerMask.NameToLayer("GROUND") || collision.collider.gameObject.layer == LayerMask.NameToLayer("CEILING") ||
        collision.collider.gameObject.layer == LayerMask.NameToLayer("ENEMY")){
            Explode (collision.collider.gameObject.layer == LayerMask.NameToLayer("GROUND"));

            if (collision.collider.gameObject.layer == LayerMask.NameToLayer("ENEMY")) {
                Effect (collision.collider, true);
            } else {
                Die (); 
                AudioManager.PlaySound (transform.position, "explosion_ground", false);
            }
        }else if(collision.collider.gameObject.layer != LayerMask.NameToLayer("GUN_BLADE") &&
        collision.collider.gameObject.layer != LayerMask.NameToLayer("PLAYER_BULLET")){
            // Gun blades and player bullets are ignored entirely, and magnetic colliders never
            // call Effect.
            if(collision.collider.gameObject.layer != LayerMask.NameToLayer("ENEMY_BULLET") || isStraight){
                if(collision.collider.gameObject.layer != LayerMask.NameToLayer("MAGNETIC")){
                    Effect(collision.collider, true);
                }
            }
        }
    }
	/// <summary>
	/// Mirrors OnCollisionEnter2D, except that ground and ceiling hits play no sound and a force
	/// field can reflect the bullet.
	/// </summary>
	protected virtual void OnTriggerEnter2D (Collider2D collider){
		if(collider.gameObject.layer == LayerMask.NameToLayer("ENEMY_BULLET") && gameObject.layer == LayerMask.NameToLayer("PLAYER_BULLET")){
			Effect(collider, true);
		}else if(collider.gameObject.layer == LayerMask.NameToLayer("GROUND") || collider.gameObject.layer == LayerMask.NameToLayer("CEILING") ||
            collider.gameObject.layer == LayerMask.NameToLayer("ENEMY")){
			Explode (collider.gameObject.layer == LayerMask.NameToLayer("GROUND"));

            if (collider.gameObject.layer == LayerMask.NameToLayer("ENEMY")) {
				Effect (collider, true);
            } else {
                Die();
            }
        } else if (collider.gameObject.layer == LayerMask.NameToLayer("FORCE_FIELD") && PlayerData.powerUpsData[PowerUpData.PowerUpType.FORCE_FIELD].UnlockedLevel >= 0) {
            // Reflection happens once: the bullet joins the player bullet layer, its x velocity is
            // reversed, and both axes are scaled by a random 0.8 to 1.5, so (-10, 2) becomes
            // between (8, 1.6) and (15, 3).
            if (!reflected) {
                gameObject.layer = LayerMask.NameToLayer("PLAYER_BULLET");
                gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(gameObject.GetComponent<Rigidbody2D>().velocity.x * Random.Range(0.8f, 1.5f) * -1, gameObject.GetComponent<Rigidbody2D>().velocity.y * Random.Range(0.8f, 1.5f));
                reflected = true;
            }
        } else if(collider.gameObject.layer != LayerMask.NameToLayer("GUN_BLADE") && 
            collider.gameObject.layer != LayerMask.NameToLayer("PLAYER_BULLET")){
			if(collider.gameObject.layer != LayerMask.NameToLayer("ENEMY_BULLET") || isStraight){
				if(collider.gameObject.layer != LayerMask.NameToLayer("MAGNETIC")){
					Effect(collider, true);
				}
			}
		}
	}
	protected virtual void Effect(Collider2D collider, bool isTrigger){
		// Searching from the root lets colliders on child parts resolve to the owning object; if
		// none is found, the bullet just dies.
		DestroyableObject destroyableObject = collider.transform.root.GetComponentInChildren<DestroyableObject>();

		if (destroyableObject != null) {
			if (destroyableObject is PlayerTank) {

				// A dashing player takes no damage; instead the bullet dies and the player's
				// DisableDash coroutine starts with 0.15.
				if (PersistentSingleton<GameManager>.Instance.Player.isDashing) {
					Die ();
					PersistentSingleton<GameManager>.Instance.Player.StartCoroutine(PersistentSingleton<GameManager>.Instance.Player.DisableDash(0.15f));
				} else {
					// The bullet's subclass sets the player's nemesis before damage is dealt; a
					// tank shell with x scale under 1 counts as the mini tank.
					if (this is EnemyMissile) {
						Singleton<EnemyManager>.Instance.player.nemesis = EnemyManager.EnemyType.MISSILE_TANK;
					} else if (this is EnemyTankBullet) {
						if (transform.localScale.x < 1f) {
							Singleton<EnemyManager>.Instance.player.nemesis = EnemyManager.EnemyType.MINI_SHOOTING_TANK;
						} else {
							Singleton<EnemyManager>.Instance.player.nemesis = EnemyManager.EnemyType.SHOOTING_TANK;
						}
					} else {
						Singleton<EnemyManager>.Instance.player.nemesis = EnemyManager.EnemyType.HELI;
					}
					destroyableObject.TakeDamage ();
					Die ();
				}
			} else if (!collider.tag.Equals ("Megahog")) {
				// Damage is dealt when the bullet is big, when the collider is tagged neither
				// Armor nor AirArmor, or when a non-trigger contact is outside the player bullet
				// layer.
				if(isBig || ((!collider.tag.Equals("Armor") && !collider.tag.Equals("AirArmor")) || (!isTrigger && collider.gameObject.layer != LayerMask.NameToLayer("PLAYER_BULLET")))){
					// The first matching source wins; if none matches, hitBy keeps its previous
					// value.
					if(reflected){
						destroyableObject.hitBy = KillStreak.KilledBy.REFLECTED;
					}else if(name.Equals("FireBall(Clone)")){
						destroyableObject.hitBy = KillStreak.KilledBy.FIREBALL;
					}else if(isBig){
						destroyableObject.hitBy = KillStreak.KilledBy.BIG_BULLET;
					}else if(name.Equals("GuardianBullet(Clone)")){
						destroyableObject.hitBy = KillStreak.KilledBy.GUARDIAN;
					}
					destroyableObject.killedBulletFireTime = shootTime;
					destroyableObject.TakeDamage (damageAmount);
				
					// A big player bullet's third hit makes killCount exactly 3 and awards Farmed
					// once; later hits award nothing more.
					if (isBig && gameObject.layer == LayerMask.NameToLayer ("PLAYER_BULLET")) {
						killCount++;
						shootTime++;

						if (killCount == 3) {
							Singleton<StreakManager>.Instance.AwardStreak (StreakManager.StreakType.Farmed);
						}
					}
				}
						
				if (collider.tag.Equals ("Armor") && destroyableObject is EnemyBuldozer) {
					((EnemyBuldozer)destroyableObject).DestroyArmor (collider.attachedRigidbody);
					Explode (false);
				}		
				// Every non-Megahog hit damages the bullet itself, whether or not the target was
				// damaged.
				TakeDamage();
			} else if(collider.tag.Equals("Megahog")){
				Die ();
			}

			if (this is PlayerTankBullet) {
				Singleton<Statistics>.Instance.bulletsHit++;
			}
		} else {
			Die ();
		}
	}
	protected virtual void Update() {
		if (explosionCooldown > 0f) {
			explosionCooldown -= Time.deltaTime;
		}
        // Destroy if bullet is too far behind
        if (destroyIfOffScreen) {
            // Only positions at least 16 units to the right of the camera's x trigger Die.
            if (transform.position.x - CameraScript.Instance.transform.position.x >= 16f) {
                Die();
            }
        }
    }
	public override bool Die() {
        // Shake decreases if explosion is far away from the camera
        float shake = Mathf.Clamp(Mathf.Abs(CameraScript.Instance.transform.position.x - transform.position.x), 1.0f, 1.5f);

		if (isBig) {
            CameraScript.Shake(shakeDecay, shakeAmount * 2 / shake);
		} else {
            CameraScript.Shake(shakeDecay, shakeAmount / shake);
		}

		// The object is deactivated rather than destroyed; OnEnable resets its state when it is
		// enabled again.
		base.gameObject.SetActive (false);
		return true;
	}
}
