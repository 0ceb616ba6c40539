/*
 * Sets the Rigidbody2D velocity to speed once at Start.
 */
using UnityEngine;

public class MoveRigidbody : MonoBehaviour
{
    public Vector2 speed = Vector2.left;

    private void Start()
    {
        GetComponent<Rigidbody2D>().velocity = speed;
    }
}
