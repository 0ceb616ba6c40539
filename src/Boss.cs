/*
 * Drives a boss whose strength and turret layout depend on the static spawnCount. Start passes the
 * count to the animator, sets health and turretCount, and builds rings of turrets on child pivots
 * that Update spins in opposite directions. Turrets report back through TurretDestroyed, and each
 * one costs the boss 5 health. Once the list is empty, a repeating laser starts. Die disables the
 * turrets and detonates them one by one, and Explode waits for that before it bursts and calls
 * Death, which notifies GameController. Player death stops the turrets and drives the boss
 * offscreen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Boss : EnemyBase {
    /// <summary>
    /// Shared by every Boss and read in Start. Values 1 to 4 pick specific strengths, and any other
    /// value, including the initial 0, falls to the default of 8 turrets and 125 health.
    /// </summary>
    public static int spawnCount = 0;
    // Refs
    [SerializeField] private GameObject laser;
    [SerializeField] private GameObject turret;
    [SerializeField] private RuntimeAnimatorController idleAnim;

    private Animator anim;

    // Children
    private List<GameObject> children = new List<GameObject>();
    /// <summary>
    /// Only the starting value; DetermineStrength overwrites it before any turret is spawned.
    /// </summary>
    private int turretCount = 4;
    private GameObject previousLaser;

    private bool detonatingTurrets;
    private bool disableLaser;
    private bool isDead;
    private float prevAnimSpeed;
	
    public void Start()
    {
        anim = GetComponent<Animator>();
        anim.SetInteger("TimesSpawned", spawnCount);
        DetermineStrength();

        // From the fifth spawn on, a second ring orbits child 1 at radius 6, which doubles the
        // turrets: 16 at spawnCount 5.
        if (spawnCount >= 5)
        {
            SpawnTurrets(3.5f, 0, 0);
            SpawnTurrets(6f, 1, turretCount);
        }
        else
        {
            SpawnTurrets(3.5f, 0, 0);
        }

        CameraController.instance.SmallScreenShake();
        // Removed again in Die, so a dead boss no longer reacts to the player dying.
        PlayerHealth.onDeath += OnPlayerDeath;
	}

    private void Scream()
    {
        audio.Play("Appear");
        CameraController.instance.SmallScreenShake();
    }

    // Depending on the amount of boss spawns, the healt of the boss and the turrets is increased
    private void DetermineStrength()
    {
        switch(spawnCount)
        {
            case 1:
                turretCount = 4;
                health = 40;
                break;
            case 2:
                turretCount = 6;
                health = 60;
                break;
            case 3:
                turretCount = 8;
                health = 75;
                // At this strength the laser never fires, and SpawnTurrets sets each turret's stop
                // flag, so the boss does not attack at all.
                disableLaser = true;
                break;
            case 4:
                turretCount = 8;
                health = 75;
                break;
            case 5:
            default:
                turretCount = 8;
                health = 125;
                break;
        }
    }

	private void SpawnTurrets(float radius, int parentIndex, int arrIndexOffset)
    {
        for(int i=0; i<turretCount; i++)
        {
            // With 8 turrets the step is 45°, so i=2 gives 90°: sin puts the full radius on x and
            // cos gives 0 on y, which is directly right. Angle 0 is straight up.
            float angleStep = 360f / turretCount * i;
            Vector2 pos = transform.position;
            pos.x += radius * Mathf.Sin(angleStep * Mathf.Deg2Rad);
            pos.y += radius * Mathf.Cos(angleStep * Mathf.Deg2Rad);
            GameObject t = Instantiate(turret, pos, Quaternion.identity);
            // Turns each turret by the negative of its angle, so its orientation follows its place
            // on the ring.
            t.transform.localEulerAngles = Vector3.forward * -angleStep;

            // Forces the turret to not shoot
            if(spawnCount == 3)
                t.GetComponent<BossTurret>().stop = true;

            // Parenting to a spinning child makes the ring orbit with it. The turrets'
            // SendMessageUpwards reaches this Boss through this hierarchy.
            t.transform.parent = transform.GetChild(parentIndex);
            children.Add(t);
        }
    }

    // Destroys existing boss turrets (if any)
    private IEnumerator DetonateTurrets()
    {
        detonatingTurrets = true;
        for(int i=0; i<children.Count; i++)
        {
            if(children[i] != null)
                children[i].SendMessage("Die");
            // Entries that are already destroyed still take a 0.1 s wait, so detonation lasts 0.1
            // s times the list size.
            yield return new WaitForSeconds(0.1f);
        }
        detonatingTurrets = false;
    }

    private IEnumerator Explode()
    {
        // Holds the explosion burst until DetonateTurrets clears the flag, so it follows the
        // turret detonations.
        yield return new WaitUntil(() => { return !detonatingTurrets; });
        for (int i = 0; i < 10; i++)
        {
            Instantiate(PrefabManager.instance.explosion, (Vector2)transform.position + Random.insideUnitCircle * 2, Quaternion.identity);
            yield return new WaitForSeconds(0.1f);
        }
        Death(true);
    }

    private void OnIntroEnd()
    {
        GetComponent<Collider2D>().enabled = true;

        // Turrets only become hittable and start their shooting timers through Begin.
        for(int i=0; i<children.Count; i++)
        {
            children[i].SendMessage("Begin");
        }
    }

    private void OnCharge()
    {
        audio.Play("Charge");
    }

    private void Update()
    {
        // Both pivots turn 90 degrees per second in opposite directions, one full turn every 4
        // seconds.
        transform.GetChild(0).Rotate(0, 0, Time.deltaTime * 90, Space.World);
        transform.GetChild(1).Rotate(0, 0, Time.deltaTime * -90, Space.World);
    }

    public void TurretDestroyed(GameObject g)
    {
        // Turrets detonated by Die still call back here; this guard keeps them from damaging the
        // boss or starting the laser.
        if(isDead) return;
        children.Remove(g);
        // Each turret is worth 5 health: 8 turrets remove 40 of the 75 health at spawnCount 3 or
        // 4.
        TakeDamage(5);
        if(children.Count <= 0)
        {
            // The first shot comes after 1 second, then one every 5 seconds. The repeat keeps
            // running, and FireLaser's guards decide whether anything spawns.
            InvokeRepeating("FireLaser", 1f, 5f);
        }
    }

    // Spawns the laser and pauses the boss animation while it fires
    private void FireLaser()
    {
        if(isDead) return;
        if(disableLaser) return;
        previousLaser = Instantiate(laser, transform.position, Quaternion.identity);
        // The saved speed lets ResumeAnimator restore it after 3 seconds, the same time the laser
        // takes to destroy itself.
        prevAnimSpeed = anim.speed;
        anim.speed = 0;
        Invoke("ResumeAnimator", 3);
    }

    // Resumes the animation
    private void ResumeAnimator()
    {
        anim.speed = prevAnimSpeed;
    }

    // When the player has died, stop all the turrets, switch to the idle animation and then move the boss offscreen
    private void OnPlayerDeath()
    {
        // Blocks further lasers from the repeating FireLaser call; the turrets are silenced
        // through their stop flag.
        disableLaser = true;
        for(int i=0; i<children.Count; i++)
        {
            if(children[i] == null) continue;
            children[i].GetComponent<BossTurret>().Stop();
        }
        Scream();
        anim.runtimeAnimatorController = idleAnim;
        Invoke("MoveOffScreen", 1f);
    }

    // Allows the boss to move offscreen once the player has died
    private void MoveOffScreen()
    {
        // Making the body non-kinematic lets the velocity move it right at 10 units per second.
        rigidbody2D.isKinematic = false;
        rigidbody2D.velocity = Vector2.right * 10f;
    }

    protected override void Death(bool addScore)
    {
        base.Death(addScore);

        GameController.instance.HandleBossDeath();
    }

    public override void Die()
    {
        // Health can drop to zero or below on several hits in a row; the flag makes only the first
        // call start the death sequence.
        if(isDead) return;
        isDead = true;
        for(int i=0; i<children.Count; i++)
        {
            if(children[i] != null)
                children[i].GetComponent<EnemyBase>().enabled = false;
        }
        if(previousLaser != null)
            Destroy(previousLaser);
        PlayerHealth.onDeath -= OnPlayerDeath;
        StartCoroutine("DetonateTurrets");
        StartCoroutine("Explode");
    }

    public override void ForceKill()
    {
    }

    /// <summary>
    /// The empty override keeps the boss from being destroyed when it leaves a Destroyer trigger.
    /// </summary>
    protected override void OnTriggerExit2D(Collider2D other) { }
}
