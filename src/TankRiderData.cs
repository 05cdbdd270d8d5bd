/// <summary>
/// One tank rider from the TankRidersData sheet. ID is the row key, which is also the rider's
/// store product id.
/// </summary>
public class TankRiderData
{
    public TankRider.Type RiderType;
    public string ID;
    public string Name;
    public string Description;
    public int PriceCoins;
    public string PreviewIconName;
    public string IconName;
    public bool Starter;
    public bool Disabled;
}
