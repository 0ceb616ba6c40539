/*
 * Drifts left at a constant speed while spinning. It only loses health when canDestroy is set;
 * otherwise a hit just plays the "Hit" sound.
 */
using UnityEngine;

public class Asteroid : EnemyBase
{
    [SerializeField] private bool canDestroy;
    [SerializeField] private float speed = 10;

    private void Start()
    {
        rigidbody2D.velocity = new Vector2(-speed, 0);
    }

    /// <summary>
    /// When canDestroy is off, damage is ignored and only the "Hit" sound plays through the
    /// inherited audio.
    /// </summary>
    public override void TakeDamage(int amount)
    {
        if (canDestroy)
            base.TakeDamage(amount);
        else
            audio.Play("Hit");
    }

    private void Update()
    {
        // Spins clockwise at 100 degrees per second, independent of the frame rate.
        transform.Rotate(0, 0, -100 * Time.deltaTime);
    }
}
