/*
 * Flies a supply plane along a fixed node path, drops goodies for team 0 at a set node, and
 * removes itself at the end of the path or when shot down. Start sets up the path through
 * InitPath, then takes a sprite from the supply manager and parents it to the plane. The base
 * movement code calls PathNodeReached at each node. EndSupplyRun is the single exit: it tells the
 * supply manager, releases the sprite and shadow, destroys the plane and reports the result to any
 * active mission.
 */
using UnityEngine;

public class SupplyPlane : MovementBase
{
    public SupplyPath SupplyPath;
    public Transform GoodiesPrefab;
    public Transform GoodiesFX;
    public PackedSprite PlaneSpritePrefab;
    public Color SpriteColour = Color.white;

    [HideInInspector]
    public DefendSupplyPlaneMission ActiveMission;

    private RocketShadow shadow;

    private PackedSprite mySprite;

    // hack to workaround the fact that we can't instanitate ourselves until after everything else has started
    private bool waitForShadow = true; 

    public override void Start()
    {
        canBounce = false; // don't bounce against walls

        // this will set up our path line and time out
        if (SupplyPath != null && SupplyPath.Path.nodeCount > 1)
        {
            InitPath(SupplyPath);
        }
        else
        {
            Debug.LogError("Supply plane without path");
            // Without a usable path InitPath is skipped, so base.Start must still run here; in the
            // valid branch InitPath calls it itself.
            base.Start();
        }

        AttachSprite();
    }

    private void AttachSprite()
    {
        mySprite = GameManager.instance.SupplyManager.GetSprite();
        mySprite.transform.position = transform.position;
        mySprite.transform.rotation = transform.rotation;
        mySprite.SetColor(SpriteColour);

        shadow = mySprite.gameObject.GetComponent<RocketShadow>();
        if (shadow != null)
        {
            shadow.InitShadow();
        }

        mySprite.transform.parent = transform; // attach after to reduce the amount of worldview -> my-view conversions we need to impose on it
    }

    public void InitPath(SupplyPath path)
    {
        // just in case we position it wrong we can always get the path node pos
        SupplyPath = path;
        if (SupplyPath != null && SupplyPath.Path.nodeCount > 1)
        {
            TeamID = SupplyPath.TeamID;
            Vector3[] convertedPath = new Vector3[SupplyPath.Path.nodeCount];
            // The nodes are copied into a new array sized to nodeCount. The plane snaps to node 0
            // and heads toward node 1, which is why at least two nodes are required.
            SupplyPath.Path.nodes.CopyTo(convertedPath);
            transform.position = convertedPath[0];
            base.Start();
            SetInitialDirection(convertedPath[1] - convertedPath[0]);
            MoveOnPath(convertedPath, SupplyPath.Path.nodeCount);
            GameManager.instance.SupplyPlaneSpawned(this);
        }
    }

    protected override void PathNodeReached(int index)
    {
        // Only team 0 drops goodies; other teams still fly the route and end at the last node.
        if (TeamID == 0)
        {
            if (index == SupplyPath.NodeToDropGoodiesAt) // if we reached the index to drop then do it
            {
                if (GoodiesPrefab != null)
                {
                    Instantiate(GoodiesPrefab, transform.position, Quaternion.identity);
                }
                if (GoodiesFX != null)
                {
                    Instantiate(GoodiesFX, transform.position, Quaternion.identity);
                }
            }
        }

        if (index == SupplyPath.Path.nodeCount - 1) // if we reached the end then destroy yourself
        {
            EndSupplyRun(true);
        }
    }

    private void EndSupplyRun(bool success)
    {
        GameManager.instance.SupplyManager.EndedRun(this);

        if (mySprite != null)
        {
            // The sprite is a child of the plane, so it is detached before Destroy; otherwise it
            // would be destroyed along with the plane instead of only being deactivated.
            mySprite.transform.parent = null;
            mySprite.gameObject.SetActiveRecursively(false);
            mySprite = null;
        }
        if (shadow != null)
        {
            shadow.Disable();
            shadow = null;
        }
        // Destroy takes effect at the end of the frame, so the mission callbacks below still run.
        Destroy(gameObject);
        if (TeamID == 0 && ActiveMission != null)
        {
            if (success)
            {
                ActiveMission.Success();
            }
            else
            {
                ActiveMission.Failed();
            }
            // Clearing the mission stops any later call from reporting a second time.
            ActiveMission = null;
        }
    }

    private void SpawnFX()
    {
        if (this != null)
        {
            Instantiate(GoodiesFX, transform.position, Quaternion.identity);
        }
    }

    public void Explode()
    {
        // play explosion
        GameManager.instance.Effects.SpawnRocketExplosion(0, transform.position);

        EndSupplyRun(false);
    }
}
