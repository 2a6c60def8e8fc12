/// <summary>
/// Per-level purchase data: upgrade cost, build time, deploy count, a cool-down defaulting to 5,
/// and a purchase id defaulting to NONE.
/// </summary>
[System.Serializable]
public class UpgradeLevelData
{
    public int UpgradeCost;
    public float BuildTime;
    public int DeployCount;
    public float CoolDownTime = 5;

    public EPurchaseID PuchaseID = EPurchaseID.NONE;
}
