/*
 * Describes a buildable unit. Its purchase id, build cost, build time and deploy count all come
 * from entry 0 of LevelDataList, while the per-level methods read the entry at the given level. An
 * empty list, or a level past its end, throws ArgumentOutOfRangeException.
 */
using UnityEngine;
using System.Collections.Generic;

public class Unit : MovementBase
{
    public PackedSprite IconPrefab;
    public string UnitName;
    public bool OneUnitPerBuild; // this is for units that do normal damage unlike the strike missiles that deliver lots of damage

    // Launcher support
    public bool UseAutoLauncher;
    [SerializeField]
    public List<UpgradeLevelData> LevelDataList = new List<UpgradeLevelData>();
    public float AutoLaunchCooldown = 1f;
    public float AutoLaunchRadius = 1f;
    public float RewardForKill=10f;

    public EPurchaseID PuchaseID
    {
        get { return LevelDataList[0].PuchaseID; }
    }
    public int BuildCost
    {
        get { return LevelDataList[0].UpgradeCost; }
    }

    public float BuildTime
    {
        get { return LevelDataList[0].BuildTime; }
    }
    public int DeployCount
    {
        get { return LevelDataList[0].DeployCount; }
    }

    public float UpgradeTime(int level)
    {
        return LevelDataList[level].BuildTime;
    }
    public float UpgradeCost(int level)
    {
        return LevelDataList[level].UpgradeCost;
    }
    public float CoolDownTime(int level)
    {
        return LevelDataList[level].CoolDownTime;
    }

    public override void Disable()
    {
        base.Disable();
    }

    /// <summary>
    /// The base version fires nothing and returns null; because it is virtual, derived units can
    /// supply their own launch.
    /// </summary>
    public virtual Transform Fire(RocketBase b, Vector3 pos, Vector3 d, TracedPath path)
    {
        return null;
    }
}
