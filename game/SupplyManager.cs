/*
 * Schedules supply plane runs, with at most one plane out at a time. Start collects the team-0
 * SupplyPaths. StartGame loads any interval override, starts the random timer, removes an enemy
 * supplier when there is no enemy team, and builds the plane sprite pool. SpawnSupplyPlane
 * launches a plane on a random path when allowed. EndedRun later frees the slot and restarts the
 * timer, or forwards enemy runs to EnemySupplier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ese.Logic;
using UnityEngine;

public class SupplyManager : MonoBehaviour
{
    /// <summary>
    /// Minimum (x) and maximum (y) seconds between spawns.
    /// </summary>
    public Vector2 SupplySpawnInterval = new Vector2(10, 30);
    private bool spawnDisabled;
    public SupplyPlane SupplyPlanePrefab;
    public int SupplyPlanePoolSize = 2;
    /// <summary>
    /// How many lengths of the plane's audio clip to play.
    /// </summary>
    public float NotifyLoopCount = 5f;
    private List<SupplyPath> paths = new List<SupplyPath>();

    private SupplyPlane activePlane;

    private ObjectRecycler<PackedSprite> spritePool;

    [HideInInspector]
    public EnemySupplyManager EnemySupplier;

    public bool AutoSpawnDisabled
    {
        get
        {
            return spawnDisabled;
        }
        set
        {
            spawnDisabled = value;
        }
    }

    public SupplyPlane ActivePlane
    {
        get
        {
            return activePlane;
        }
    }

    // Use this for initialization
    void Start()
    {
        SupplyPath[] allPaths = (SupplyPath[])FindObjectsOfType(typeof(SupplyPath));
        paths.Clear();
        foreach (SupplyPath p in allPaths)
        {
            // Paths with other TeamIDs are not used here.
            if (p.TeamID == 0)
            {
                paths.Add(p);
            }
        }
    }

    void StartGame()
    {
        SupplyPlaneDetails planeDetails = (SupplyPlaneDetails)FindObjectOfType(typeof(SupplyPlaneDetails));
        if (planeDetails != null)
        {
            SupplySpawnInterval = planeDetails.SupplyIntervalOverride;
        }

        // With no paths no timer starts, so no plane spawns automatically.
        if (paths.Count > 0)
        {
            StartSpawnTimer();
        }

        EnemySupplier = (EnemySupplyManager)FindObjectOfType(typeof(EnemySupplyManager));
        if (GameManager.instance.EnemyTeam == null && EnemySupplier != null)
        {
            Destroy(EnemySupplier.gameObject);
            EnemySupplier = null;
        }

        spritePool = new ObjectRecycler<PackedSprite>(SupplyPlanePrefab.PlaneSpritePrefab, SupplyPlanePoolSize);

        // Managed sprites, and the managed children of a managed sprite, are registered with the
        // GUI sprite manager.
        foreach (PackedSprite ps in spritePool.Objects)
        {
            //Manually add any managed sprites
            if (ps.managed)
            {
                GameManager.instance.gui.SM.AddSprite(ps.gameObject);

                PackedSprite[] sprites = ps.gameObject.GetComponentsInChildren<PackedSprite>();
                foreach (PackedSprite sprite in sprites)
                {
                    if (sprite.managed)
                    {
                        GameManager.instance.gui.SM.AddSprite(sprite.gameObject);
                    }
                }
            }
        }
    }

    public PackedSprite GetSprite()
    {
        return spritePool.NextFree;
    }

    void SpawnSupplyPlane()
    {
        // A level mission with no mission script allows the plane, as a Mission does by default.
        Mission mission = GameManager.instance.CurrentMission;
        if ((mission != null && mission.AllowSupplyPlane == false) || GameManager.instance.GameEnded)
        {
            return;
        }

        if (paths.Count == 0)
        {
            return;
        }

        // A spawn while a plane is active is dropped without rescheduling; EndedRun restarts the
        // timer.
        if (activePlane != null)
        {
            return;
        }

        // While auto spawn is disabled, the timer keeps rescheduling, so spawning is retried each
        // interval.
        if (spawnDisabled)
        {
            StartSpawnTimer();
            return;
        }
        int randomIndex = UnityEngine.Random.Range(0, paths.Count);
        // The path is set on the prefab before Instantiate so the new copy carries it.
        this.SupplyPlanePrefab.SupplyPath = paths[randomIndex];

        activePlane = (SupplyPlane)Instantiate(SupplyPlanePrefab);

        if (activePlane.audio != null)
        {
            StartCoroutine(PlayThenStop(activePlane));
        }

        GameManager.instance.Tutorials.ShowSupplySlide();
    }

    IEnumerator PlayThenStop(SupplyPlane plane)
    {
        yield return new WaitForSeconds(.5f);
        if (plane != null)
        {
            plane.audio.Play();
            // Example: 5 loops of a 2 s clip stop the sound 10.5 s after it starts; the null
            // checks cover a plane destroyed during either wait.
            float time = NotifyLoopCount * plane.audio.clip.length;
            yield return new WaitForSeconds(time + .5f);
            if (plane != null)
            {
                plane.audio.Stop();
            }
        }
    }

    void Update()
    {
        if (Debug.isDebugBuild)
        {
            if (Input.GetKeyDown(KeyCode.F))
            {
                SpawnSupplyPlane();
            }
        }
    }

    public void CallForSupplies()
    {
        // Cancels a pending timed spawn and spawns now; if that spawn is refused, only the
        // disabled-spawn case schedules another.
        CancelInvoke("SpawnSupplyPlane");
        SpawnSupplyPlane();
    }

    void StartSpawnTimer()
    {
        // Invoke finds the method by its name string.
        Invoke("SpawnSupplyPlane", UnityEngine.Random.Range(SupplySpawnInterval.x, SupplySpawnInterval.y));
    }

    public void EndedRun(SupplyPlane plane)
    {
        if (plane.TeamID == 0)
        {
            activePlane = null;
            StartSpawnTimer();
        }
        else if (EnemySupplier != null)
        {
            EnemySupplier.EndRun();
        }
    }


}
