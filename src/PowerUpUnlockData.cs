/// <summary>
/// Plain holder of public fields with no logic; unset fields keep their type defaults.
/// </summary>
public class PowerUpUnlockData {
	public PowerUpData powerup;
	public int powerupLevel;
	public int unlockValue;

	public int previousValue;
	public int startValue;
	public int endValue;

	public float startProgress;
	public float currentProgress;

	public bool isLast;
}
