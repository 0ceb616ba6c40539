/*
 * Sequences the waves by keeping the next prefab in toSpawn and instantiating it at this object's
 * position after a delay. The first enemy spawner appears 2 seconds after start, and each Spawn
 * call then chooses again and instantiates 3 seconds later. Every third Spawn call picks a random
 * obstacle wave instead of an enemy spawner. StopSpawning blocks both new choices and any
 * instantiation still pending.
 */
using System;
using UnityEngine;

public class EnemySpawnerSpawner : MonoBehaviour
{
    public static EnemySpawnerSpawner instance;

    [SerializeField]
    private GameObject[] enemySpawners;

    [SerializeField]
    private GameObject[] obstacleWaves;

    private GameObject toSpawn;

    private bool stopped = false;
    private int spawnCount = 0;

    private void Awake()
    {
        instance = this;
        // Resets Boss's static count on wake so it does not carry over from an earlier load of the
        // scene.
        Boss.spawnCount = 0;
    }

    private void Start()
    {
        toSpawn = enemySpawners[0];
        Invoke("SpawnSpawner", 2.0f);
    }

    public void Spawn()
    {
        if (stopped)
            return;

        spawnCount++;
        GC.Collect();
        // spawnCount is 1 on the first call, so calls 3, 6, 9 and so on choose obstacle waves.
        if (spawnCount % 3 == 0)
        {
            toSpawn = obstacleWaves[UnityEngine.Random.Range(0, obstacleWaves.Length)];
        }
        else
        {
            toSpawn = enemySpawners[UnityEngine.Random.Range(0, enemySpawners.Length)];
        }
        Invoke("SpawnSpawner", 3.0f);
    }

    private void SpawnSpawner()
    {
        if (stopped)
            return;

        Instantiate(toSpawn, transform.position, Quaternion.identity);
    }

    public void StopSpawning()
    {
        stopped = true;
    }
}
