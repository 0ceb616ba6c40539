/*
 * A boss turret that picks a random interval of 1 to 4 seconds in Start. It stays inactive until
 * the boss calls Begin, which enables its collider and starts repeated shots. The stop flag
 * silences Shoot without cancelling the repeat. Both death paths notify the parent Boss before the
 * base death runs.
 */
using UnityEngine;
using System;

public class BossTurret : EnemyBase
{
    // Refs
    [SerializeField] private GameObject bullet;

    [HideInInspector] public bool stop;

    private float shootCD;

    private void Start()
    {
        shootCD = UnityEngine.Random.Range(1f, 4f);
    }

    public void Begin()
    {
        GetComponent<Collider2D>().enabled = true;
        InvokeRepeating("Shoot", shootCD, shootCD);
    }
    
    public void Stop()
    {
        stop = true;
    }

    private void Shoot()
    {
        if(stop) return;
        Instantiate(bullet, transform.position, Quaternion.identity);
    }

    public override void Die()
    {
        transform.SendMessageUpwards("TurretDestroyed", gameObject);
        base.Die();
    }

    public override void ForceKill()
    {
        transform.SendMessageUpwards("TurretDestroyed", gameObject);
        base.ForceKill();
    }

    /// <summary>
    /// The empty override keeps turrets from being destroyed by leaving a Destroyer trigger.
    /// </summary>
    protected override void OnTriggerExit2D(Collider2D other) { }
}
