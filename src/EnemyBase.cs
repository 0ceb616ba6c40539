/*
 * Base for every enemy. Awake sets up audio, Flash and Rigidbody2D. TakeDamage lowers health,
 * flashes and calls Die at zero or below. Die and ForceKill both lead into Death, which differs
 * only in whether a drop and score are granted. Subclasses override Die, ForceKill or Death to add
 * their own handling around this path.
 */
using UnityEngine;

public class EnemyBase : MonoBehaviour
{
    [SerializeField] protected Audio audio;
    [SerializeField] protected GameObject drop;
    [SerializeField] protected RuntimeAnimatorController deathAnimator;

    [SerializeField] protected int health = 1;
    [SerializeField] protected int pointsValue = 100;

    [SerializeField] private Vector3 deathScale = Vector3.one;

    protected Flash flash;
    protected Rigidbody2D rigidbody2D;

    [HideInInspector] public bool dead;

    protected virtual void Awake()
    {
        audio.Init(gameObject, 1);
        flash = GetComponent<Flash>();
        rigidbody2D = GetComponent<Rigidbody2D>();
        audio.Play("Appear");
    }

    public virtual void TakeDamage() 
    { 
        TakeDamage(1);
    }

    public virtual void TakeDamage(int amount)
    {
        health -= amount;
        if(flash != null)
            flash.Enable();
        audio.Play("Hit");
        if(health <= 0)
        {
            Die();
        }
    }

    public virtual void Die()
    {
        Death(true);
    }

    public virtual void ForceKill()
    {
        Death(false);
    }

    protected virtual void Death(bool addScore)
    {
        // The dead flag makes any hit or kill after the first harmless.
        if(dead) return;
        dead = true;
        // Turning the collider off at once stops further hits during the 0.75 s before the object
        // is removed.
        GetComponent<Collider2D>().enabled = false;

        if(deathAnimator != null) 
        {
            GetComponent<Animator>().runtimeAnimatorController = deathAnimator;
            transform.localScale = deathScale;
        }

        if(addScore)
        {
            if(drop != null) 
                Instantiate(drop, transform.position, Quaternion.identity);
            int combo = ComboController.instance.Increase();
            // With pointsValue 100 and a combo of 3, this adds 300 and shows "100 x 3".
            ScoreController.Add(pointsValue * combo);
            ScoreController.SpawnScoreText(transform.position, pointsValue + " x " + combo);
        }

        audio.Play("Death");

        // The object stays 0.75 s so the death animator and sound can play out.
        Destroy(gameObject, 0.75f);
    }

    protected virtual void OnTriggerExit2D(Collider2D other)
    {
        // Leaving a trigger tagged Destroyer removes the enemy at once, with no score and no death
        // sequence.
        if(other.tag == "Destroyer")
        {
            Destroy(gameObject);
        }
    }
}
