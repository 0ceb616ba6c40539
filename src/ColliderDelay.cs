/*
 * Keeps the Collider2D disabled for delay seconds after Start, then enables it.
 */
using UnityEngine;

public class ColliderDelay : MonoBehaviour
{
    public float delay = 0.5f;

    private void Start()
    {
        GetComponent<Collider2D>().enabled = false;
        Invoke("ActivateCollider", delay);
    }

    private void ActivateCollider()
    {
        GetComponent<Collider2D>().enabled = true;
    }
}
