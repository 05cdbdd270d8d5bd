/// <summary>
/// One checkpoint of a level, filled from sheet rows by GameDataManager.
/// </summary>
public class CheckpointData {
	public int Index;
	public int Distance;
	public int IntelReward;
	public float EnemySpawnRate;
}
