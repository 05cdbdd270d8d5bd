/// <summary>
/// One level of a power-up. Level counts from 1; RequiredIntel is the lifetime intel that
/// unlocks it.
/// </summary>
public class PowerUpLevelData
{
    public PowerUpData PowerUpData;
    public PowerUpData.PowerUpType Type;
    public int Level;
    public string Description;
    public string IconName;
    public int RequiredIntel;
    public float Duration;
    public float SpecialValue;
}
