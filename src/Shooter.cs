/*
 * Fires a single bullet one second after Start unless it is already dead, then at two seconds
 * starts moving right at 10 units/s.
 */
using UnityEngine;

public class Shooter : EnemyBase
{
    [SerializeField] private GameObject bullet;

    private void Start()
    {
        Invoke("EnableMovement", 2);

        Invoke("Shoot", 1);
    }

    private void Shoot()
    {
        // The dead flag is inherited. Checking it stops a shot from being fired after the enemy
        // has died within that first second.
        if (dead) return;

        Instantiate(bullet, transform.position, Quaternion.identity);
    }

    private void EnableMovement()
    {
        rigidbody2D.velocity = new Vector2(10, 0);
    }
}
