/*
 * Spawns, places and retires the enemies of a run. Awake loads enemy rows from sheet data,
 * registers a prefab per enemy type and builds a pool for each. StartGeneratingEnemies arms
 * spawning. After that, Update moves a spawn position along x ahead of the player and calls
 * SpawnEnemy whenever the player comes within reach of it. SpawnEnemy picks a type allowed at the
 * current level and distance, finds the ground by casting down, and hands off to CreateEnemy,
 * which tilts ground units to the slope and adds them to the live enemies list. EnemyDied and
 * EnemyOutOfBounds take enemies back out of that list, may update statistics, and then let the
 * enemy clean itself up.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using EnemyType = EnemyManager.EnemyType;

/// <summary>
/// Static members such as StartGeneratingEnemies reach the live manager through Instance.
/// </summary>
public class EnemyManager : Singleton<EnemyManager> {
	/// <summary>
	/// Values are parsed by name from the first column of the enemy sheet rows, so renaming a
	/// member means renaming it in the data too; COUNT has no prefab registered in Awake.
	/// </summary>
	public enum EnemyType {
		TANK,				// 0
		LONGNOSE,			// 1
		MINI_TANK,			// 2
		BIG_TANK,			// 3
		JUMPING_TRUCK,		// 4
		SPIKES,				// 5
		BULDOGER,			// 6
		SHOOTING_TANK,		// 7
		MEGAHOG,			// 8
		TELEPORT_TANK,		// 9
		ADHD_TANK,			// 10
		MOLE_TANK,			// 11
		MINI_SHOOTING_TANK,	// 12
		POISON_TANK,		// 13
		MINI_JUMPING_PACK,	// 14
		HELI,				// 15
		MOVING_HELI,		// 16
		MINER_HELI,			// 17
		HELI_BULDOGER,		// 18
		MISSILE_TANK,		// 19

		COUNT
	}

	private const string PLAYER_TAG = "Player";

	public PlayerTank player;
	public Transform cameraTransform;
	/// <summary>
	/// Visible world width of the main camera, measured once in Awake from the viewport's opposite
	/// corners.
	/// </summary>
	public float screenW;

	protected Vector2 spawnEnemyPosition;
	/// <summary>
	/// Set in SetSpawnRate from spawnRate: 0 at full rate, rising towards 0.5 as the rate falls
	/// towards 0.
	/// </summary>
	private float breakChance;

	/// <summary>
	/// How far ahead of the player's x an enemy is placed; Update's reach test uses the same value,
	/// so the two stay in step.
	/// </summary>
	private float spawnDistanceFromCamera = 28f;
	/// <summary>
	/// World x where the next enemy goes; SpawnEnemy moves it on by spawnInterval each time it
	/// runs.
	/// </summary>
	private float nextSpawnPosition;
	[Range(0f, 1f)] public float spawnRate = 1f;
	/// <summary>
	/// Last rate passed to SetSpawnRate, which lets Update skip recalculation outside endless mode
	/// while the checkpoint rate is unchanged.
	/// </summary>
	private float previousSpawnRate = 1f;
	private float defaultSpawnInterval = 8f;
	/// <summary>
	/// Spacing in world units between spawns: defaultSpawnInterval divided by spawnRate.
	/// </summary>
	private float spawnInterval = 8f;
	/// <summary>
	/// Extra distance added to the first spawn position, set by StartGeneratingEnemies.
	/// </summary>
	private float startingOffset;

	/// <summary>
	/// Live enemies made by CreateEnemy; its count is checked against maxEnemyCount, and the death
	/// and out-of-bounds handlers remove from it.
	/// </summary>
	protected List<Enemy> enemies;
	protected Dictionary<EnemyType, GameObject> enemyPrefabs;
	public Dictionary<EnemyType, EnemyData> enemyDataDict;
	public List<EnemyData> enemyDataList;
	public List<EnemyData> spawnableEnemyList;
	public int blowCount;
	protected int maxEnemyCount = 400;
	/// <summary>
	/// Reset to maxEnemyCount when generation starts and decremented on each spawn that Update
	/// triggers.
	/// </summary>
	private int enemyQueue;
	private float lastEnemySpawnDistance = -4f;
	private bool showedTaunt;
	private float nextTauntDistance;
	private GameObject rubblePrefab;
	/// <summary>
	/// Set by StartGeneratingEnemies; the next Update in game state uses it once to anchor the
	/// spawn position to the player.
	/// </summary>
	private bool firstEnemy;

	/// <summary>
	/// Pools keyed by enemy type, built in Awake; InstantiateEnemy falls back to plain
	/// instantiation for a type with no pool here.
	/// </summary>
	private Dictionary<EnemyType, ObjectPool> enemyPool;
	public Transform enemyParent;

	/// <summary>
	/// Order matters: camera, player and prefabs are looked up before the pools are built from
	/// enemyPrefabs, and SetSpawnRate runs last so spawnInterval and breakChance match the
	/// inspector value of spawnRate.
	/// </summary>
	public override void Awake() {
		base.Awake();

		screenW = Camera.main.ViewportToWorldPoint(Vector3.one).x - Camera.main.ViewportToWorldPoint(Vector3.zero).x;

		LoadEnemyData();

		enemies = new List<Enemy>();

		enemyPrefabs = new Dictionary<EnemyType, GameObject>();
		cameraTransform = CameraScript.Instance.transform;
		// Needs an object tagged Player that carries a PlayerTank component when Awake runs.
		player = GameObject.FindGameObjectWithTag(PLAYER_TAG).GetComponent<PlayerTank>();

		// Each type may appear once, since Dictionary.Add throws on a repeated key; a type left
		// out here is never spawned by SpawnEnemy.
		enemyPrefabs.Add(EnemyType.TANK, (GameObject)Resources.Load("Enemy/EnemyTankObj"));
		enemyPrefabs.Add(EnemyType.HELI, (GameObject)Resources.Load("Enemy/EnemyHeliObj"));
		enemyPrefabs.Add(EnemyType.BULDOGER, (GameObject)Resources.Load("Enemy/EnemyBuldogerObj"));
		enemyPrefabs.Add(EnemyType.BIG_TANK, (GameObject)Resources.Load("Enemy/EnemyBigTankObj"));
		enemyPrefabs.Add(EnemyType.JUMPING_TRUCK, (GameObject)Resources.Load("Enemy/EnemyJumpingTruckObj"));
		enemyPrefabs.Add(EnemyType.MOVING_HELI, (GameObject)Resources.Load("Enemy/EnemyMovingHeliObj"));
		enemyPrefabs.Add(EnemyType.SPIKES, (GameObject)Resources.Load("Enemy/EnemySpikesObj"));
		enemyPrefabs.Add(EnemyType.SHOOTING_TANK, (GameObject)Resources.Load("Enemy/EnemyShootingTankObj"));
		enemyPrefabs.Add(EnemyType.MINER_HELI, (GameObject)Resources.Load("Enemy/EnemyMinerHeliObj"));
		enemyPrefabs.Add(EnemyType.LONGNOSE, (GameObject)Resources.Load("Enemy/EnemyLongnoseTankObj"));
		enemyPrefabs.Add(EnemyType.MEGAHOG, (GameObject)Resources.Load("Enemy/EnemyMegahogObj"));
		enemyPrefabs.Add(EnemyType.HELI_BULDOGER, (GameObject)Resources.Load("Enemy/EnemyHeliBuldogerObj"));
		enemyPrefabs.Add(EnemyType.MINI_TANK, (GameObject)Resources.Load("Enemy/EnemyMiniTankObj"));
		enemyPrefabs.Add(EnemyType.MINI_SHOOTING_TANK, (GameObject)Resources.Load("Enemy/EnemyMiniShootingTankObj"));
		enemyPrefabs.Add(EnemyType.ADHD_TANK, (GameObject)Resources.Load("Enemy/EnemyADHDTankObj"));
		enemyPrefabs.Add(EnemyType.MOLE_TANK, (GameObject)Resources.Load("Enemy/EnemyMoleTankObj"));
		enemyPrefabs.Add(EnemyType.MINI_JUMPING_PACK, (GameObject)Resources.Load("Enemy/EnemyMiniJumpingTruckObj"));
		enemyPrefabs.Add(EnemyType.MISSILE_TANK, (GameObject)Resources.Load("Enemy/EnemyMissileTankObj"));
		enemyPrefabs.Add(EnemyType.TELEPORT_TANK, (GameObject)Resources.Load("Enemy/EnemyTeleportTankObj"));
		enemyPrefabs.Add(EnemyType.POISON_TANK, (GameObject)Resources.Load("Enemy/EnemyPoisonTankObj"));

		rubblePrefab = (GameObject)Resources.Load("Enemy/Rubble");

		enemyPool = new Dictionary<EnemyType, ObjectPool>();
		// Each prefab above gets its own pool under the same type key, so InstantiateEnemy takes
		// the pooled path for all of them.
		foreach (KeyValuePair<EnemyType, GameObject> kvp in enemyPrefabs) {
			var objPool = new ObjectPool(kvp.Value, enemyParent, 3, true);
			enemyPool.Add(kvp.Key, objPool);
		}

		showedTaunt = false;
		nextTauntDistance = 0;

		SetSpawnRate(spawnRate);
	}

	/// <summary>
	/// Runs every frame: in game state it anchors and triggers spawning and clears the taunt block,
	/// and in every state it refreshes spawnRate from the current checkpoint.
	/// </summary>
	public void Update() {
		if (PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.GAME) {
			// Placing the spawn point exactly spawnDistanceFromCamera plus startingOffset ahead
			// means that with an offset of 0 the reach test below passes at once and the first
			// enemy spawns this same frame; with an offset of 10 it waits until the player moves
			// 10 units.
			if (firstEnemy) {
				lastEnemySpawnDistance = PlayerData.currentDistance;
				nextSpawnPosition = PersistentSingleton<GameManager>.Instance.Player.transform.position.x + spawnDistanceFromCamera + startingOffset;
				firstEnemy = false;
			}

			// spawn enemy when player is close enough to it
			if (PersistentSingleton<GameManager>.Instance.Player.transform.position.x + spawnDistanceFromCamera >= nextSpawnPosition) {
				// Outside endless mode, spawning stops within 40 distance units of the last
				// checkpoint: with that checkpoint at 1000 and the player at 970, 1000 > 1010
				// fails. nextSpawnPosition is then not advanced, so the test repeats every frame.
				if (LevelManager.Checkpoints.Last().Distance > PlayerData.currentDistance + 40 || PersistentSingleton<GameManager>.Instance.Mode == GameManager.GameMode.ENDLESS) {
					enemyQueue--;

					lastEnemySpawnDistance = PlayerData.currentDistance;
					SpawnEnemy();
				}
			}

			// Re-arms taunts once the player passes the distance recorded in EnemyDied.
			if (showedTaunt && PlayerData.currentDistance >= nextTauntDistance) {
				showedTaunt = false;
			}
		}

		// The base rate comes from the current checkpoint even outside game state.
		spawnRate = PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpoint.EnemySpawnRate;
		if (PersistentSingleton<GameManager>.Instance.Mode == GameManager.GameMode.ENDLESS) {
			// Endless mode adds a share of EndlessMaxSpawnRate that grows linearly with distance
			// past the checkpoint. With base 0.5, max 1, EndlessMaxSRDistance 1000 and 200 units
			// past, the rate is 0.5 + 0.2 = 0.7. The clamp keeps it between 0 and the max, and
			// SetSpawnRate runs every frame.
			spawnRate += (LevelManager.LevelData.EndlessMaxSpawnRate
					   * (Mathf.Clamp(PlayerData.currentDistance - PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpoint.Distance, 0f, float.MaxValue) / LevelManager.LevelData.EndlessMaxSRDistance));
			spawnRate = Mathf.Clamp(spawnRate, 0f, LevelManager.LevelData.EndlessMaxSpawnRate);
			SetSpawnRate(spawnRate);
		} else {
			if (spawnRate != previousSpawnRate)
				SetSpawnRate(spawnRate);
		}
	}

	/// <summary>
	/// Derives spacing and breakChance from the rate: a rate of 1 gives an interval of 8 and
	/// breakChance 0, and 0.5 gives an interval of 16 and breakChance 0.25.
	/// </summary>
	public void SetSpawnRate(float rate) {
		spawnRate = rate;
		previousSpawnRate = spawnRate;
		spawnInterval = defaultSpawnInterval / spawnRate;
		breakChance = Mathf.Lerp(0f, .5f, 1f - spawnRate);
	}

	/// <summary>
	/// Builds one EnemyData per sheet row: the type name from column 0, text references from
	/// columns 1 and 2, an index string from column 3, and per-level minimum spawn distances from
	/// columns 6 to 8.
	/// </summary>
	private void LoadEnemyData() {
		var rows = SheetManager.Dictionaries["EnemiesData"];

		enemyDataDict = new Dictionary<EnemyType, EnemyData>();
		enemyDataList = new List<EnemyData>();
		spawnableEnemyList = new List<EnemyData>();

		string value;
		foreach (KeyValuePair<string, string[]> row in rows) {
			// Enum.Parse throws for a name that is not an EnemyType member, which stops loading at
			// that row.
			EnemyData enemyData = new EnemyData((EnemyType)Enum.Parse(typeof(EnemyType), row.Value[0])) {
				MinimumSpawnDistance = new Dictionary<Level, float>(),
				Name = SheetManager.GetTextFromReference(row.Value[1]),
				Description = SheetManager.GetTextFromReference(row.Value[2]),
				IndexNumber = row.Value[3]
			};

			// Column 6 + i holds the distance for Level i, and a blank cell leaves that level out,
			// which PickRandomEnemy reads as never spawning there. Values use the invariant
			// culture, so a dot is the decimal separator under any device locale.
			for (int i = 0; i < 3; i++) {
				value = row.Value[6 + i];
				if (!string.IsNullOrEmpty(value)) {
					enemyData.MinimumSpawnDistance.Add((Level)i, float.Parse(value, CultureInfo.InvariantCulture));
				}
			}

			// Two rows with the same type throw here, since Dictionary.Add rejects duplicate keys.
			enemyDataDict.Add(enemyData.EnemyType, enemyData);
			enemyDataList.Add(enemyData);
		}
	}

	/// <summary>
	/// Only arms spawning; the spawn position itself is set on the next Update in game state.
	/// </summary>
	public static void StartGeneratingEnemies(float startingOffset = 0f) {
		Instance.enemyQueue = Instance.maxEnemyCount;
		Instance.firstEnemy = true;
		Instance.startingOffset = startingOffset;
	}

	/// <summary>
	/// Returns null once maxEnemyCount live enemies exist, unless forceSpawn is set.
	/// </summary>
	public virtual Enemy CreateEnemy(EnemyType enemyType, Vector2 position, bool forceSpawn) {
		if (enemies.Count >= maxEnemyCount && !forceSpawn)
			return null;

		Enemy enemy;

		// Helicopter types keep their prefab rotation; ground units are tilted to match the slope
		// under them.
		if (enemyType == EnemyType.HELI || enemyType == EnemyType.MOVING_HELI || enemyType == EnemyType.HELI_BULDOGER || enemyType == EnemyType.MINER_HELI) {
			enemy = Instance.InstantiateEnemy(enemyType, position);
		} else {
			// Casts down from 50 above, 1 unit either side of the spawn point, for 100 units
			// against GROUND. The angle of the line from the right hit to the left hit, turned 180
			// degrees, is the tilt. On flat ground dirRay is (-2, 0), atan2 gives 180, and 180 +
			// 180 means no tilt.
			Vector2 leftRay = Physics2D.Raycast(position + new Vector2(-1, 50), -Vector2.up, 100, 1 << LayerMask.NameToLayer("GROUND")).point;
			Vector2 rightRay = Physics2D.Raycast(position + new Vector2(1, 50), -Vector2.up, 100, 1 << LayerMask.NameToLayer("GROUND")).point;

			Vector2 dirRay = leftRay - rightRay;
			enemy = Instance.InstantiateEnemy(enemyType, position, Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(dirRay.y, dirRay.x) * Mathf.Rad2Deg + 180)));
		}

		enemy.Initialize(Instance, enemyType);
		enemies.Add(enemy);

		return enemy;
	}

	/// <summary>
	/// Takes nextSpawnPosition and moves it forward before anything else, so every call, including
	/// the retries below, uses up one interval of spacing.
	/// </summary>
	public virtual void SpawnEnemy() {
		spawnEnemyPosition.x = nextSpawnPosition;
		nextSpawnPosition += spawnInterval;

		spawnEnemyPosition.y = cameraTransform.position.y + 50;
		RaycastHit2D rayHit = new RaycastHit2D();

		// Starting from the position, the box is cast downwards to find the ground.
		float boxWidth = 1;
		Vector3 origin = spawnEnemyPosition;
		// BoxCast takes the box centre, so moving the origin left by boxWidth with a width of 2 *
		// boxWidth covers from 2 units left of the spawn x up to the spawn x.
		origin.x -= boxWidth;
		rayHit = Physics2D.BoxCast(origin, new Vector2(boxWidth * 2, 1), 0, -Vector2.up, 100, 1 << LayerMask.NameToLayer("GROUND"));
		EnemyData enemyToSpawn = PickRandomEnemy();
		// Default height is 0.8 above the ground hit; the cases below raise or replace it per
		// type.
		float spawnHeight = rayHit.point.y + 0.8f;

		if (enemyPrefabs.ContainsKey(enemyToSpawn.EnemyType)) {
			switch (enemyToSpawn.EnemyType) {
				case EnemyType.HELI:
				case EnemyType.HELI_BULDOGER:
					// Random.Range with ints excludes the upper bound, so this adds 3.8 or 7.6.
					spawnHeight += 3.8f * UnityEngine.Random.Range(1, 3);
					break;

				case EnemyType.BIG_TANK:
					spawnHeight = rayHit.point.y + 1.5f;
					break;

				case EnemyType.TELEPORT_TANK:
					spawnHeight = rayHit.point.y + 10f;
					break;

				case EnemyType.LONGNOSE:
					break;

				case EnemyType.JUMPING_TRUCK:
					spawnHeight += 0.6f;
					break;

				case EnemyType.MOVING_HELI:
					spawnHeight += 4f;
					break;

				case EnemyType.POISON_TANK:
				case EnemyType.MISSILE_TANK:
					spawnHeight += 0.6f;
					break;

				case EnemyType.MOLE_TANK:
					// Placed 3.5 below the ground hit rather than above it.
					spawnHeight = rayHit.point.y - 3.5f;
					break;

				case EnemyType.MINER_HELI:
					// Only one miner helicopter may be alive at a time; if one exists, this call
					// starts over with a fresh pick at the next spawn position.
					IEnumerable<Enemy> miners = enemies.Where(enemy => enemy.enemyType == EnemyType.MINER_HELI);
					if (miners.ToList().Count > 0) {
						SpawnEnemy();
						return;
					} else {
						break;
					}

				case EnemyType.MINI_JUMPING_PACK:
					// Spawns a group of 3 to 5, since Random.Range(0, 3) yields 0, 1 or 2. Each
					// member sits 1 unit further right, 0.8 above its own ground hit. The method
					// then returns so the single spawn below does not run.
					int count = UnityEngine.Random.Range(0, 3) + 3;
					for (int i = 0; i < count; i++) {
						spawnEnemyPosition.x += 1;
						rayHit = Physics2D.Raycast(spawnEnemyPosition, -Vector2.up, 100, 1 << LayerMask.NameToLayer("GROUND"));
						spawnEnemyPosition.y = rayHit.point.y + 0.8f;
						CreateEnemy(enemyToSpawn.EnemyType, spawnEnemyPosition, false);
					}
					return;

				default:
					break;
			}

			spawnEnemyPosition.y = spawnHeight;
			CreateEnemy(enemyToSpawn.EnemyType, spawnEnemyPosition, false);
		} else {
			// A picked type with no registered prefab is skipped by trying again, which also
			// advances the spawn position.
			SpawnEnemy();
		}
	}

	/// <summary>
	/// Casts the integer straight to EnemyType with no range check; numbering follows the enum's
	/// declaration order.
	/// </summary>
	public virtual EnemyType GetEnemyType(int i) {
		return (EnemyType)i;
	}

	// Object Pooling
	public Enemy InstantiateEnemy(EnemyType e, Vector3 position) {
		GameObject go;
		ObjectPool objPool;
		bool isPooled = enemyPool.TryGetValue(e, out objPool);
		if (isPooled) {
			go = objPool.Spawn(position);
		} else {
			go = GameObject.Instantiate(enemyPrefabs[e]);
			go.transform.position = position;
		}
		Enemy enemy = go.GetComponent<Enemy>();
		enemy.Pooled = isPooled;
		return enemy;
	}

	/// <summary>
	/// Same as the overload above but also applies rotation; CreateEnemy uses it for ground units.
	/// </summary>
	public Enemy InstantiateEnemy(EnemyType e, Vector3 position, Quaternion rotation) {
		GameObject go;
		ObjectPool objPool;
		bool isPooled = enemyPool.TryGetValue(e, out objPool);
		if (isPooled) {
			go = objPool.Spawn(position, rotation, true);
		} else {
			go = GameObject.Instantiate(enemyPrefabs[e], position, rotation);
		}
		Enemy enemy = go.GetComponent<Enemy>();
		enemy.Pooled = isPooled;
		return enemy;
	}

	private EnemyData PickRandomEnemy() {
		// Rebuilt on every pick from the current level and distance. An enemy whose minimum here
		// is 500 is left out while the player is at 400, and one with no entry for the level is
		// never chosen. The pick is uniform over what remains.
		spawnableEnemyList = enemyDataList.Where(s => s.MinimumSpawnDistance.ContainsKey(LevelManager.CurrentLevel) && PlayerData.currentDistance >= s.MinimumSpawnDistance[LevelManager.CurrentLevel]).ToList();
		return spawnableEnemyList[UnityEngine.Random.Range(0, spawnableEnemyList.Count)];
	}

	/// <summary>
	/// Uses the rigidbody's position when there is one, else lastPosition. The effect depends on
	/// what killed the enemy; a dash kill gets its own explosion object and no sound here.
	/// </summary>
	private void Explode(Enemy e) {
		Vector3 enemyPos = e.lastPosition;

		if (e.TankRigidbody != null) {
			enemyPos = e.TankRigidbody.transform.position;
		}

		switch (e.hitBy) {
			case KillStreak.KilledBy.BIG_JUMP:
			case KillStreak.KilledBy.JUMP:
				EffectsManager.Spawn(EffectType.BasicExplosion, enemyPos);
				AudioManager.PlaySound(e.transform.position, SoundCollection.EnemyExplosion);
				break;
			case KillStreak.KilledBy.DASH:
				GameObject.Instantiate(PersistentSingleton<EffectsManager>.Instance.DashKillExplosion, enemyPos, Quaternion.identity);
				break;
			default:
				if (e.enemyType.Equals(EnemyType.BIG_TANK)) {
					EffectsManager.Spawn(EffectType.BasicExplosion, enemyPos);
				} else {
					EffectsManager.Spawn(EffectType.BasicExplosion, enemyPos);
				}

				AudioManager.PlaySound(enemyPos, SoundCollection.EnemyExplosion);

				break;
		}
	}

	/// <summary>
	/// Handles a kill in order: effects, streak notice, a possible taunt, statistics and intel in
	/// game state, then removal from the live list and a collider layer change before the enemy
	/// cleans up.
	/// </summary>
	public virtual void EnemyDied(Enemy e) {
		Explode(e);
		// A kill while airborne after more than one jump is reported to the streak as HOOP,
		// whatever hit the enemy.
		if (player.isInTheAir && player.jumpCount > 1)
			e.hitBy = KillStreak.KilledBy.HOOP;
		Singleton<StreakManager>.Instance.EnemyKillNotice(e.enemyType, e.hitBy, player.isInTheAir, e.killedBulletFireTime);

		int randomTauntSkwarkiChance = UnityEngine.Random.Range(0, 100);

		// A taunt has a 15 percent chance per kill and is blocked until the player passes
		// nextTauntDistance, 300 on from where the last taunt was shown.
		if (!showedTaunt && randomTauntSkwarkiChance < 15) {
			nextTauntDistance = PlayerData.currentDistance + 300;
			showedTaunt = true;

			// Helicopters and mini tanks get a speech bubble regardless of DisableSkwarki. Other
			// types get rubble scaled like the enemy plus a bubble, and only while DisableSkwarki
			// is off.
			if (e.enemyType.Equals(EnemyType.HELI) || e.enemyType.Equals(EnemyType.MOVING_HELI) || e.enemyType.Equals(EnemyType.MINER_HELI) || e.enemyType.Equals(EnemyType.HELI_BULDOGER) || e.enemyType.Equals(EnemyType.MINI_TANK)) {
				ScreenManager.GetScreen<SpeechBubblesScreen>().DisplayBubble(e.transform);
			} else {
				if (!PersistentSingleton<GameManager>.Instance.DisableSkwarki) {
					GameObject rubble = GameObject.Instantiate(rubblePrefab, e.lastPosition, e.transform.rotation);
					rubble.transform.localScale = e.transform.localScale;
					ScreenManager.GetScreen<SpeechBubblesScreen>().DisplayBubble(e.transform);
				}
			}
		}

		// Removing it here means a later EnemyOutOfBounds for the same enemy would not count it
		// again.
		Singleton<PowerUpsManager>.Instance.objectsHitByMEGun.Remove(e);

		// Statistics, intel and achievement checks count only during game state.
		if (PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.GAME) {
			Singleton<Statistics>.Instance.enemiesKilledList[e.enemyType]++;
			Singleton<Statistics>.Instance.EnemiesKilled++;

			// Each kill awards 1 intel at the enemy's last position.
			PersistentSingleton<PlayerData>.Instance.AddIntel(1, e.lastPosition);

			PlayerData.TotalStatistics.killedEnemiesTypes[e.enemyType]++;

			PersistentSingleton<Achievements>.Instance.Checkachievement(Achievements.AchievementType.DestroyHelis);
			PersistentSingleton<Achievements>.Instance.Checkachievement(Achievements.AchievementType.DestroyTanks);

			if (e.hitBy.Equals(KillStreak.KilledBy.GUNBLADE)) {
				PlayerData.TotalStatistics.gunbladeKills++;
				PersistentSingleton<Achievements>.Instance.Checkachievement(Achievements.AchievementType.Gunblade);
			}
		}

		enemies.Remove(e);

		Collider2D[] colliders = e.GetComponentsInChildren<Collider2D>();
		foreach (Collider2D collider in colliders)
			collider.gameObject.layer = LayerMask.NameToLayer("DESTROYED_OBJECT");

		e.CleanKill(true);
	}

	/// <summary>
	/// Remove returns true only when the enemy was in objectsHitByMEGun; only then does leaving
	/// play count as a kill, with the same statistics and achievement checks as EnemyDied but no
	/// intel, effects or game-state check. The enemy leaves the live list and calls
	/// CleanKill(false) in both cases.
	/// </summary>
	public virtual void EnemyOutOfBounds(Enemy e) {
		if (Singleton<PowerUpsManager>.Instance.objectsHitByMEGun.Remove(e)) {
			Singleton<Statistics>.Instance.enemiesKilledList[e.enemyType]++;
			Singleton<Statistics>.Instance.EnemiesKilled++;

			PlayerData.TotalStatistics.killedEnemiesTypes[e.enemyType]++;

			PersistentSingleton<Achievements>.Instance.Checkachievement(Achievements.AchievementType.DestroyHelis);
			PersistentSingleton<Achievements>.Instance.Checkachievement(Achievements.AchievementType.DestroyTanks);
		}

		enemies.Remove(e);

		e.CleanKill(false);
	}

	/// <summary>
	/// Starts only during game state, and runs the coroutine on the manager instance.
	/// </summary>
	public void ShowEnemyIntroduction(Enemy enemy) {
		if (PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.GAME)
			Singleton<EnemyManager>.Instance.StartCoroutine(Singleton<EnemyManager>.Instance.DelayShowEnemyInfo(enemy));
	}

	/// <summary>
	/// Checks once per frame and shows the info screen only when Time.timeScale is back to 1 or
	/// more, so it stays hidden while time is slowed or paused.
	/// </summary>
	private System.Collections.IEnumerator DelayShowEnemyInfo(Enemy enemy) {
		while (Time.timeScale < 1f)
			yield return null;

		ScreenManager.GetScreen<EnemyTutorialScreen>().ShowEnemyInfo(enemy);
	}
}
