/*
 * Charges or refunds a team's funds for building, repairing, removing and upgrading rocket bases.
 * It records in LastBuildStatus why the last charged action succeeded or failed, so callers can
 * react after a false return.
 */
using UnityEngine;

public class BuildManager : MonoBehaviour
{
    public enum EBuildStatus
    {
        SUCCESS,
        INSUFFICIENT_FUNDS,
        MAX_LEVEL
    }

    public UnitManager unitManager;

    private EBuildStatus lastBuildStatus;
    public EBuildStatus LastBuildStatus { get { return lastBuildStatus; } }

    // Use this for initialization
    void Start()
    {
    
    }

    // Update is called once per frame
    void Update()
    {
    
    }

    public bool BuildUnit(RocketBase b)
    {
        // Bases of other teams count as built, with nothing spent and LastBuildStatus left
        // unchanged.
        if (b.TeamID != GameManager.instance.PlayerID)
        {
            return true;
        }

        FundsManager fundsManager = b.MyTeam.fundsManager;

        if (fundsManager.SpendFunds(b.unit.BuildCost))
        {
            lastBuildStatus = EBuildStatus.SUCCESS;
            return true;
        }

        lastBuildStatus = EBuildStatus.INSUFFICIENT_FUNDS;

        return false;
    }

    public bool RepairBase(RocketBase b)
    {
        // Funds come from the team at index TeamID in GameManager's team array, not from the
        // base's own team reference.
        FundsManager fundsManager = GameManager.instance.teams[b.TeamID].fundsManager;

        if (fundsManager.SpendFunds(b.RepairCost))
        {
            lastBuildStatus = EBuildStatus.SUCCESS;
            // Each successful repair adds one to GameManager's repair count and cancels its
            // pending CheckRepairUsed call.
            GameManager.instance.RepairUsed++;
            GameManager.instance.CancelInvoke("CheckRepairUsed");
            return true;
        }

        lastBuildStatus = EBuildStatus.INSUFFICIENT_FUNDS;

        return false;
    }

    public void DeleteBase(RocketBase b)
    {
        FundsManager fundsManager = GameManager.instance.teams[b.TeamID].fundsManager;

        // Removing a base refunds half its build cost, e.g. 100 gives back 50, and cannot fail.
        fundsManager.GiveFunds(b.unit.BuildCost * 0.5f);

        lastBuildStatus = EBuildStatus.SUCCESS;
        GameManager.instance.gui.SpawnCoins(b.transform, true);
    }

    public bool UpgradeBase(Team t, RocketBase b)
    {
        // Checked before any spending, so a base at max level costs nothing.
        if (b.AtMaxLevel())
        {
            lastBuildStatus = EBuildStatus.MAX_LEVEL;
            return false;
        }

        FundsManager fundsManager = t.fundsManager;

        // The price is for the level being bought, e.g. a level 2 base is charged UpgradeCost(3).
        float fundsRequired = b.unit.UpgradeCost(b.CurrentLevel + 1);

        if (fundsManager.SpendFunds(fundsRequired))
        {
            lastBuildStatus = EBuildStatus.SUCCESS;
            return true;
        }

        lastBuildStatus = EBuildStatus.INSUFFICIENT_FUNDS;

        return false;
    }
}
