/*
 * Shifts one unit left, drifts left at 5 units/s with its collider off, then after 2.3 s boosts to
 * 50 units/s with the collider on. It ignores damage and force-kills any "Enemy"-tagged collider
 * it touches.
 */
using UnityEngine;

public class Kamikaze : EnemyBase
{
    private float speed = 5, speedDelay = 2.3f;

    private void Start()
    {
        transform.Translate(-1, 0, 0);

        GetComponent<Collider2D>().enabled = false;
        rigidbody2D.velocity = new Vector2(-speed, 0);

        Invoke("Boost", speedDelay);
    }

    /// <summary>
    /// Left empty so that damage never affects this enemy.
    /// </summary>
    public override void TakeDamage(int amount)
    {
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Enemy")
        {
            other.GetComponent<EnemyBase>().ForceKill();
        }
    }

    private void Boost()
    {
        rigidbody2D.velocity = new Vector2(-50, 0);
        GetComponent<Collider2D>().enabled = true;
    }
}
