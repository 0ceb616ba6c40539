using UnityEngine;

/// <summary>
/// Once all children are gone, tells the spawner to spawn the next group and removes itself.
/// </summary>
public class IncrementSpawner : MonoBehaviour
{
    private void FixedUpdate()
    {
        if(transform.childCount == 0)
        {
            EnemySpawnerSpawner.instance.Spawn();
            Destroy(gameObject);
            // Destroy waits for the frame's end; disabled, it gets no further physics steps before then.
            enabled = false;
        }
    }
}
