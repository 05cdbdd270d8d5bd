using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Random = UnityEngine.Random;

/// <summary>
/// Builds endless ground from pooled tiles ahead of the tank and recycles them behind it. Also
/// places decorations and score signs.
/// </summary>
public class GroundGenerator : Singleton<GroundGenerator> {
	
	public GameObject MenuTilePrefab;

	public Transform cameraTransform;

	public GameObject startingTile;
	private GameObject chestPrefab;
	private GameObject photoFrame;
	private bool playerTopScoreSignSpawned;
	
	private List<ObjectPool> tilePools;
	private ObjectPool menuTilePool;

	private List<GameObject> decorationElements; 
	private List<GroundDecorationPool> decorationPools; 

	private Queue<GameObject> tilesQueue;
	
	private List<GameObject> scorePoles; 
	private Transform tankBody;
	private Transform ground;

	private RaycastHit2D hit;


	private float bottomBlankTileOffset = -20.748f;

	private const float MAX_DISTANCE_FROM_CAMERA = 50f;
	private const float DECORATION_DISTANCE_FROM_CAMERA = 25f;
	
	private Vector3 pos;
	private Bounds tileSize;
	private GameObject newestTile;
	private Texture topTexture;
	private Texture groundTexture;
	private int lastTopDistance;
	private GameObject newPhotoFrame;
	private HashSet<int> spawnedScorePoles;
	
	private IScore[] scores;

	public override void Awake() {
		base.Awake();
		decorationElements = new List<GameObject>();
		scorePoles = new List<GameObject>();
		//pre-generate pools for tiles and ground decors
		GenerateTilePools();
		
		ground = transform;
		
		tilesQueue = new Queue<GameObject>();
		
		//when loading the level, starting tile is the first tile in the queue
		newestTile = startingTile;
		//make the tile visually connected to the level with real textures
		GroundTile tile = newestTile.GetComponent<GroundTile>();
		tile.ChangeMaterial(LevelManager.LevelResources.GroundTileMaterial,
			LevelManager.LevelResources.GroundTopMaterial);
		// The queue holds tiles from oldest to newest; the newest is kept in newestTile.
		tilesQueue.Enqueue(newestTile);

		//create extra blank tiles so the player butt won't be visible if he crashes
		CreateStartingTiles(true);

		tankBody = FindObjectOfType<PlayerTank>().transform;
		chestPrefab = Resources.Load("BackGround/chests") as GameObject;
		photoFrame = Resources.Load("BackGround/player_foto_frame") as GameObject;
		
		
		// The level best is read once per load, so a new record set in this run does not move the
		// sign.
		lastTopDistance = PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel];
		playerTopScoreSignSpawned = false;
		
		GenerateDecorationPools();
	}

	private void GenerateTilePools() {
		tilePools = new List<ObjectPool>();
		foreach (var tile in PersistentSingleton<ResourcesManager>.Instance.LevelTiles)
		{
			tilePools.Add(new ObjectPool(tile, transform, 2, true));
		}


        if (menuTilePool == null)
        {
            menuTilePool = new ObjectPool(MenuTilePrefab, transform, 5, true);
		}
	}

	private void GenerateDecorationPools() {
		if (decorationPools != null) {
			foreach (var pool in decorationPools) {
				// Old pools are destroyed so a refresh does not keep decorations from the last
				// run.
				pool.Destroy();
			}
			
			decorationElements.Clear();
			decorationPools.Clear();
		} else {
			decorationPools = new List<GroundDecorationPool>();
		}
		
		foreach (var element in LevelManager.LevelResources.ForegroundElements) {
			var pool = new GroundDecorationPool(element.gameObject, transform, 4, true);
			decorationPools.Add(pool);
			// Spawning starts at the camera x, so decorations appear from the current view
			// forward.
			pool.NextSpawnPositionX = cameraTransform.position.x;
		}
	}

	/// <summary>
	/// Create blank tiles with menu tile prefab so the plyer butt visible after crushing won't look bad
	/// </summary>
	private void CreateStartingTiles(bool initialize = false) {
		Vector3 pos = new Vector3(0, bottomBlankTileOffset);

        if (!initialize)
		{
			//pos is the position of the newest tile in the queue
			pos = tilesQueue.Peek().transform.position;

			foreach (var t in tilesQueue)
			{
				t.SetActive(false);
			}

			tilesQueue.Clear();

			//creating instantly menu tile without randomizing
			newestTile = menuTilePool.Spawn();
			newestTile.transform.parent = ground;
			newestTile.transform.position = pos;

			//not in the pool so we need to manually add textures to the new tile
			newestTile.GetComponent<GroundTile>().ChangeMaterial(LevelManager.LevelResources.GroundTileMaterial,
				LevelManager.LevelResources.GroundTopMaterial);
			tilesQueue.Enqueue(newestTile);
		}

		//calculate bounds of the menu tile prefab
		tileSize = CalculateBounds(newestTile);
		
		//add tile exactly after the last tile in the queue
		pos = newestTile.transform.position;
		// Tiles overlap by 0.1 to hide seams: a 20 wide tile puts the next one at +19.9.
		pos.x += tileSize.size.x - 0.1f;

		newestTile = menuTilePool.Spawn(pos, MenuTilePrefab.transform.rotation, false);
		//not in the pool so we'll change the textures
		newestTile.GetComponent<GroundTile>().ChangeMaterial(LevelManager.LevelResources.GroundTileMaterial,	LevelManager.LevelResources.GroundTopMaterial);	
		newestTile.transform.parent = ground;

		tilesQueue.Enqueue(newestTile);
	}

	private int GetRandomLevelTile() {
		if (!PersistentSingleton<GameManager>.Instance.state.Equals(GameManager.GameState.GAME)) {
			// -1 means a menu tile; it is used whenever the state is not GAME.
			return -1;
		}
		
		//use the first tile if we are close to the end of the level
		if(Utils.Last(LevelManager.Checkpoints).Distance < PlayerData.currentDistance + 80 && PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex != LevelManager.Checkpoints.Count - 1) {
			// Within 80 units of the last checkpoint only tile 0 is used for the end approach.
			return 0;
		}
		if (LevelManager.LevelResources.TileIndexes.Count > 0)
		{
			return LevelManager.LevelResources.TileIndexes[UnityEngine.Random.Range(0, LevelManager.LevelResources.TileIndexes.Count)];
		}

		return UnityEngine.Random.Range(0, tilePools.Count);
	}

	void Update() {
		UpdateTiles();
		for (int i = 0; i < decorationElements.Count; i++) {
			if (cameraTransform.position.x - decorationElements[i].transform.position.x >=
			    DECORATION_DISTANCE_FROM_CAMERA) {
				decorationElements[i].SetActive(false);
				decorationElements.RemoveAt(i);
				// Going back one index keeps the element that moved down after RemoveAt from being
				// skipped.
				i--;
			}
		}

		for (int i = 0; i < scorePoles.Count; i++) {
			if (cameraTransform.position.x - scorePoles[i].transform.position.x >=
				20f) {
				Destroy(scorePoles[i]);
				scorePoles.RemoveAt(i);
				i--;
			}
		}

		AddForeground();
	}

	private void AddForeground() {
		const float DISTANCE_FROM_CAMERA = DECORATION_DISTANCE_FROM_CAMERA;

		float cameraPosX = cameraTransform.position.x + DISTANCE_FROM_CAMERA;

		foreach (var pool in decorationPools) {
			int spawned = 0;
			// No more than 5 spawns per pool each frame, so after a big jump the pool catches up
			// over several frames.
			while (cameraPosX >= pool.NextSpawnPositionX && spawned < 5) {
				spawned++;

				var currentPosition = new Vector2(pool.NextSpawnPositionX, cameraTransform.position.y + 5f);

				//we need to raycast to get the ground position, so the decor elements will be placed on the ground
				RaycastHit2D groundHit = Physics2D.Raycast(currentPosition, -Vector2.up, 100,
					(1 << LayerMask.NameToLayer("GROUND")));
				decorationElements.Add(pool.SpawnDecoration(groundHit.point, Utils.AngleBetween(Vector2.up, groundHit.normal)));
			}
		}
	}

	private void UpdateTiles() {
		// if tank isn't spawned yet, there is no point running this method
		if (tankBody == null) {
			return;
		}
		pos = tankBody.position;
		//if last object in queue is close to the tank, add new tile
		if (newestTile.transform.position.x - pos.x < 1.5 * tileSize.size.x) {
			//delete tiles from the queue if they are more than correct distance from camera
			if (tilesQueue.Count > 1) {
				if (cameraTransform.position.x - tilesQueue.Peek().transform.position.x >= MAX_DISTANCE_FROM_CAMERA) {
					// Two tiles are removed at once, but the only check is a count above 1, so a
					// queue of two ends up empty.
					GameObject oldTile = tilesQueue.Dequeue();
					oldTile.SetActive(false);
					oldTile = tilesQueue.Dequeue();
					oldTile.SetActive(false);
					oldTile = null;
				}
			}
			CreateTile(newestTile);
		}

		CreateScorePoles();
	}

	// destroy all tiles and run CreateStartingTiles() // used in PlayerTank.cs
	public void Refresh() {
		GenerateDecorationPools();
		CreateStartingTiles();
		// Three calls add up to three tiles straight away after the reset.
		for (int i = 0; i < 3; i++) {
			UpdateTiles();
		}
	}

	private void CreateTile(GameObject neighbourTile) {
		var pos = neighbourTile.transform.position;
		pos.x += tileSize.size.x - 0.1f;
		
		int levelTileIndex = GetRandomLevelTile();

		GameObject tilePrefab;

		//membuat tile random for this level
		if (levelTileIndex >= 0) {
			tilePrefab = tilePools[levelTileIndex].OriginalObject;

		} else {
			tilePrefab = menuTilePool.OriginalObject;
		}
		
		Vector2 newPosition = CalculatePosition(neighbourTile, tilePrefab);
		
		//pushing down the blank skrine underneath the level
		bottomBlankTileOffset += newPosition.y - pos.y;
		pos = newPosition;

		if (levelTileIndex >= 0) {
			newestTile = tilePools[levelTileIndex].Spawn(newPosition, tilePrefab.transform.rotation, false);
		} else {
			newestTile = menuTilePool.Spawn(newPosition, tilePrefab.transform.rotation, false);
		}

		newestTile.transform.parent = ground;

		newestTile.GetComponent<GroundTile>().ChangeMaterial(LevelManager.LevelResources.GroundTileMaterial,
			LevelManager.LevelResources.GroundTopMaterial);
		tilesQueue.Enqueue(newestTile);
	}

	private void CreateScorePoles() {
		
		//first try to generate world record, if it's not possible, then generate level top score
		if (PersistentSingleton<SocialManager>.Instance.LeaderboardData != null 
		    && PersistentSingleton<SocialManager>.Instance.LeaderboardData.Length > 0) {
			scores = PersistentSingleton<SocialManager>.Instance.LeaderboardData;
			if (PersistentSingleton<GameManager>.Instance.state.Equals(GameManager.GameState.GAME)) {
				if (spawnedScorePoles == null) {
					spawnedScorePoles = new HashSet<int>();
				}
				foreach (var score in scores) {
					int scoreValue = (int)score.value;
					if (spawnedScorePoles.Contains(scoreValue)) {
						// On the first pole already placed the whole scan stops, so scores listed
						// after it are not checked this frame.
						return;
					}
					
					// A sign appears when a score is 15 to 30 distance units ahead of the player.
					if (scoreValue >= PlayerData.currentDistance + 15 &&
						scoreValue < PlayerData.currentDistance + 30) {
						CreatePhotoFrame(scoreValue, score.userID);
						spawnedScorePoles.Add(scoreValue);
					}
				}

				
			}
		} else {
			if (PersistentSingleton<GameManager>.Instance.state.Equals(GameManager.GameState.GAME) && 
				lastTopDistance >= PlayerData.currentDistance + 15 && 
				lastTopDistance < PlayerData.currentDistance + 30 &&
				!playerTopScoreSignSpawned) {
				playerTopScoreSignSpawned = true;
				CreatePhotoFrame(PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel]);
			}
		}
	}

	private GameObject CreatePhotoFrame(int score, string userID = "") {
		newPhotoFrame = Instantiate(photoFrame);
		ScorePole scorePole = newPhotoFrame.GetComponentInChildren<ScorePole>();
		scorePole.userId = userID;
		// The score distance becomes world x by shifting for the start checkpoint and start
		// distance. The ray begins 50 above the camera.
		hit = Physics2D.Raycast(new Vector3(score - PlayerData.startCheckpointPosition + PlayerData.startDistance,
				CameraScript.Instance.transform.position.y + MAX_DISTANCE_FROM_CAMERA), -Vector2.up, 100,
			(1 << LayerMask.NameToLayer("GROUND")));
		
		newPhotoFrame.transform.position = hit.point;
		newPhotoFrame.transform.rotation = Quaternion.Euler(0,0, Utils.AngleBetween(Vector2.up, hit.normal));
		newPhotoFrame.transform.parent = transform;
		scorePole.Initialize();
		return newPhotoFrame;
	}

	/// <summary>
	/// Calculates reactangle that contains all the colliders in game object
	/// </summary>
	private Bounds CalculateBounds(GameObject obj) {
		Bounds bounds = obj.GetComponentInChildren<PolygonCollider2D>().bounds;

		foreach (var collider in newestTile.GetComponentsInChildren<PolygonCollider2D>()) {
			bounds.Encapsulate(collider.bounds);
		}

		return bounds;
	}

	private void ChangeTextures(GameObject go) {
		for (int i = 0; i < go.transform.childCount; i++) {
			MeshRenderer child = go.transform.GetChild(i).GetComponent<MeshRenderer>();
			if (child.name.Contains("tile")) {
				child.sharedMaterial.mainTexture = groundTexture;
			} else {
				child.sharedMaterial.mainTexture = topTexture;
			}
		}
	}

	/// <summary>
	/// Called in PlayerTank. 
	/// Spawn ScorePole with a record if the um distance in queue crossed the topScore value
	/// </summary>
	public void CheckRecord() {
		var tiles = tilesQueue.ToArray();
		for (int i = 0; i < tiles.Length; i++) {

			// Finds the tile whose horizontal span, measured from the start distance, contains the
			// best distance.
			if (tiles[i].transform.position.x + tileSize.size.x/2f - PlayerData.startDistance > lastTopDistance) {
				if (tiles[i].transform.position.x - tileSize.size.x/2f - PlayerData.startDistance <= lastTopDistance) {
					// this method takes 'score' without calculating distance from origin so we must do that here
					CreatePhotoFrame(PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel]);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Used when trying to place new tile in such spot that it doesn't match previously placed tile cos they're ocasionally very chalenging
	/// </summary>
	/// <param name="lastTile"> Placed tile</param>
	/// <param name="newTile">New tile to be placed</param>
	/// <returns>new tile position, adjusted so events won't connect</returns>
	private PolygonCollider2D newTileCollider;
	private PolygonCollider2D lastTileCollider;
	
	private Vector2 CalculatePosition(GameObject lastTile, GameObject newTile) {
		newTileCollider = newTile.GetComponent<GroundTile>().TileCollider;
		lastTileCollider =  lastTile.GetComponent<GroundTile>().TileCollider;
		Vector2 newOffset = lastTileCollider.transform.localPosition - newTileCollider.transform.localPosition;

		// extreme points of connecting tiles
		Vector2 newTileStart = newTileCollider.points[0];
		// The end point is taken as the third from last collider vertex and the start as the
		// first, so tile shapes must follow that order.
		Vector2 lastTileEnd = lastTileCollider.points[lastTileCollider.points.Length - 3];

		Vector2 position = lastTile.transform.position;
		position.x += lastTileCollider.bounds.size.x - 0.001f;
		// The y shift lines up the end height of the last tile with the start height of the new
		// one.
		position.y += lastTileEnd.y - newTileStart.y + newOffset.y;

		return position;
	}
}
