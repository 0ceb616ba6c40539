using UnityEngine;
using System.Collections;

/// <summary>
/// Spawns objects evenly around a circle as children, then spins the ring and moves it left.
/// </summary>
public class AsteroidRing : MonoBehaviour
{
    [SerializeField] private float moveSpeed = 10, radius = 10, rotationSpeed = 10;
    [SerializeField] private GameObject objectToUse;
    [SerializeField] private int numberOfObjects = 8;

    [SerializeField] private RotationDirection rotationDirection;
    private bool ready;
    private int rotDir;

    private void Start()
    {
        StartCoroutine("Populate");

        // Clockwise spins at -1; any other value spins counter-clockwise.
        rotDir = rotationDirection == RotationDirection.Clockwise ? -1 : 1;
    }

    private void Update()
    {
        if (!ready)
        {
            return;
        }

        transform.Rotate(0, 0, rotationSpeed * rotDir * Time.deltaTime);
        // Translate is in local space, yet the ring is also rotating, so the travel direction
        // turns with it.
        transform.Translate(-Vector2.right * moveSpeed * Time.deltaTime);
    }

    private IEnumerator Populate()
    {
        float rotateDelta = 0;
        for (int i = 0; i < numberOfObjects; i++)
        {
            // Find an angle from number of segments
            float ang = 360f / numberOfObjects * i;

            // Now find the position on the XY
            Vector2 pos;
            pos.x = transform.position.x + radius * Mathf.Sin(ang * Mathf.Deg2Rad);
            pos.y = transform.position.y + radius * Mathf.Cos(ang * Mathf.Deg2Rad);

            // We can then place it, parent it and go again for the next
            GameObject g = Instantiate(objectToUse, pos, Quaternion.identity);
            g.transform.parent = transform;

            // One object is spawned per frame, and the rotation missed while waiting is added in
            // one step at the end.
            yield return null;

            rotateDelta += rotationSpeed * rotDir * Time.deltaTime;
        }

        transform.Rotate(0, 0, rotateDelta);

        // Update stays idle until the ring is complete.
        ready = true;
    }

}
