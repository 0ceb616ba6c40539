/*
 * After timer seconds, spawns the optional deathEffect at the object's current position and then
 * destroys the object.
 */
using UnityEngine;

public class TimedDestroy : MonoBehaviour
{
    [SerializeField] private GameObject deathEffect;
    [SerializeField] private float timer = 1f;

    private void Start()
    {
        Invoke("DestroyMe", timer);
    }

    private void DestroyMe()
    {
        // With no effect assigned, the object is simply destroyed.
        if (deathEffect != null)
            Instantiate(deathEffect, transform.position, Quaternion.identity);

        Destroy(gameObject);
    }
}
