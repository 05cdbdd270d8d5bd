using UnityEngine;

/// <summary>
/// Explosion
/// </summary>
public class Explosion : SimpleDestroy {
    public enum ExplosionType {
        SMASH,
        BOMB,
        BIG_BULLET
    }

    private bool initialized = false;
    private float scale;
    private float endScale;
    private float expandSpeed;
    private int killCount = 0;
	private bool dontDestroy;
    private ExplosionType type;

    /// <summary>
    /// Initialize the specified position, startScale, endScale, expandSpeed, showExplosion, type and dontDestroy.
    /// </summary>
    /// <param name="position">Position.</param>
    /// <param name="startScale">Start scale.</param>
    /// <param name="endScale">End scale.</param>
    /// <param name="expandSpeed">Expand speed.</param>
    /// <param name="showExplosion">If set to <c>true</c> show particle explosion.</param>
    /// <param name="type">Type.</param>
    /// <param name="dontDestroy">If set to <c>true</c> the explosion is deactivated instead of destroyed.</param>
	public void Initialize(Vector3 position, float startScale, float endScale, float expandSpeed, bool showExplosion, ExplosionType type, bool dontDestroy = false) {
		// Without this flag FixedUpdate neither grows nor removes the explosion.
		initialized = true;
		transform.position = position;
		scale = startScale;
		this.endScale = endScale;
		this.expandSpeed = expandSpeed;
		this.type = type;
		this.dontDestroy = dontDestroy;
		killCount = 0;
		transform.localScale = Vector3.one * startScale;

		// With the renderer off, the explosion is an invisible damage area.
		gameObject.GetComponent<Renderer>().enabled = showExplosion;

		gameObject.SetActive(true);
	}
    /// <summary>
    /// MonoBehaviour FixedUpdate.
    /// </summary>
	private void FixedUpdate() {
		if(initialized) {
			// Grows by expandSpeed each physics step with no clamp on the last step. 0.2 to 1.0 at
			// 0.1 takes about 8 steps.
			if(scale < endScale) {
				scale += expandSpeed;
				transform.localScale += new Vector3(expandSpeed,expandSpeed,expandSpeed);
			} else if(dontDestroy) {
				gameObject.SetActive(false);
			} else {
				Destroy(gameObject, .1f);
			}
		}
	}
    /// <summary>
    /// Triggers
    /// </summary>
    /// <param name="collider">Collider.</param>
	protected override void OnTriggerEnter2D(Collider2D collider) {
		if(collider.gameObject.layer == LayerMask.NameToLayer("ENEMY")){
			Enemy enemy = collider.transform.root.GetComponent<Enemy>();
			// Megahog neither counts as a kill nor reaches the base trigger handling.
			if(enemy != null && enemy.enemyType.Equals(EnemyManager.EnemyType.MEGAHOG))
			{
				return;
			}
			killCount++;

			// Only smash explosions record a streak, exactly once, on the third enemy hit.
			if(killCount == 3 && type.Equals(ExplosionType.SMASH)){
				Singleton<StreakManager>.Instance.AwardStreak(StreakManager.StreakType.Smash);
			}
		}
		base.OnTriggerEnter2D (collider);
	}
}
