/*
 * Moves a marker along its negative local x each frame, at a speed equal to the current wave's
 * waveEndTime. When it leaves a trigger tagged "Destroyer", it advances the spawner's wave and
 * removes itself.
 */
using UnityEngine;

public class WaveMarkerCheck : MonoBehaviour {

    private EnemySpawner enemySpawner;

    private void Start()
    {
        // The spawner is looked up once; the first EnemySpawner found in the scene is used.
        enemySpawner = FindObjectOfType<EnemySpawner>();
    }
    private void OnTriggerExit2D(Collider2D coll)
    {
        if(coll.gameObject.tag == "Destroyer")
        {
            if(enemySpawner != null)
            enemySpawner.IncrementWave();

            Destroy(gameObject);
        }
    }

    private void Update()
    {
        float waveEndTime = 0.0f;
        // A currentWave of zero or below reads waves[0]; larger values index waves directly.
        if (enemySpawner.currentWave > 0)
        {
            waveEndTime = enemySpawner.waves[enemySpawner.currentWave].waveEndTime;
        }
        else
        {
            waveEndTime = enemySpawner.waves[0].waveEndTime;
        }
        // For example, a waveEndTime of 20 moves the marker 20 units per second opposite its right
        // direction.
        transform.position += transform.right * -waveEndTime * Time.deltaTime;
    }
}
