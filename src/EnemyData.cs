using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Represents an enemy entry in the bestiary
/// </summary>
public class EnemyData {
	/// <summary>
	/// enemy type
	/// </summary>
	public EnemyManager.EnemyType EnemyType;

	/// <summary>
	/// The minimum spawn distance for each level (min distance / 100)
	/// </summary>
	public Dictionary<Level, float> MinimumSpawnDistance;

	/// <summary>
	/// The description of the enemy
	/// </summary>
	public string Description;

	/// <summary>
	/// The name of the enemy
	/// </summary>
	public string Name ;

	/// <summary>
	/// The index number of the enemy in the bestiary entry
	/// </summary>
	public string IndexNumber;

	/// <summary>
	/// Only the type is set here; the other fields start as null.
	/// </summary>
	public EnemyData (EnemyManager.EnemyType EnemyType) {
		this.EnemyType = EnemyType;
	}
}
