/*
 * Spawns enemy supply planes, each along a randomly chosen path that belongs to a team other than
 * 0. StartGame schedules the first plane after FirstSpawnTime when supply is enabled, and each
 * EndRun schedules another after a random delay within SupplySpawnInterval.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySupplyManager : MonoBehaviour
{
    public SupplyPlane EnemyPlanePrefab;

    public Vector2 SupplySpawnInterval = new Vector2(10.0f, 30.0f);
    public float FirstSpawnTime = 1.0f;

    private List<SupplyPath> paths = new List<SupplyPath>();

    private void Start()
    {
        SupplyPath[] allPaths = (SupplyPath[])FindObjectsOfType(typeof(SupplyPath));

        paths.Clear();

        foreach(SupplyPath path in allPaths)
        {
            if(path.TeamID != 0)
            {
                paths.Add(path);
            }
        }
    }

    private void StartGame()
    {
        bool useEnemySupplyPlane = true;
        SupplyPlaneDetails details = (SupplyPlaneDetails)FindObjectOfType(typeof(SupplyPlaneDetails));
        if (details != null)
        {
            useEnemySupplyPlane = details.UseEnemySupply;
        }

        // With no paths, or with enemy supply switched off, nothing is scheduled here, and later
        // planes come only from EndRun.
        if (useEnemySupplyPlane && paths.Count > 0)
        {
            Invoke("SpawnSupplyPlane", FirstSpawnTime);
        }
    }

    private void StartSpawnTimer()
    {
        // The delay is drawn between x and y, which are 10 and 30 seconds by default.
        Invoke("SpawnSupplyPlane", Random.Range(SupplySpawnInterval.x, SupplySpawnInterval.y));
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void SpawnSupplyPlane()
    {
        if (GameManager.instance.GameEnded == false && paths.Count > 0)
        {
            int index = Random.Range(0, paths.Count);

            // The chosen path is assigned to the prefab itself just before Instantiate clones it.
            EnemyPlanePrefab.SupplyPath = paths[index];
            GameObject.Instantiate(EnemyPlanePrefab);
        }
    }

    /// <summary>
    /// Call when a run has finished and a new one is about to begin
    /// </summary>
    public void EndRun()
    {
        StartSpawnTimer();
    }
}
