/*
 * Drifts left as an enemy that ignores damage and is set off only by activation, which flashes and
 * schedules ForceKill. When it dies, it hides its first child, tells every enemy within 4 units to
 * die and deals 1 damage to the player inside the same radius.
 */
using UnityEngine;

public class Mine : EnemyBase {

	bool activated;

	[SerializeField] float speed = 10f;

	void Start() {
		rigidbody2D.velocity = new Vector2(-speed, 0);
		flash.onFlash += OnFlash;
	}

	public override void TakeDamage (int amount) {
		//NOOP!
	}

	public void Activate() {
		if(activated) return;
		activated = true;
		flash.Enable();
		// Activation is one-shot; ForceKill runs 0.6 seconds later.
		Invoke("ForceKill", 0.6f);
	}

	protected override void Death (bool addScore) {
		base.Death(addScore);
		transform.GetChild(0).gameObject.SetActive(false);
		DamageSurrounding();
	}

	void OnFlash() {
		audio.Play("Blink");
	}

	void DamageSurrounding() {
		Collider2D[] enemies = Physics2D.OverlapCircleAll(transform.position, 4f, 1 << LayerMask.NameToLayer("Enemy"));
		if(enemies != null) {
			for(int i = 0; i < enemies.Length; i++) {
				enemies[i].SendMessage("Die", SendMessageOptions.DontRequireReceiver);
			}
		}
		Collider2D player = Physics2D.OverlapCircle(transform.position, 4f, 1 << LayerMask.NameToLayer("Player"));
		if(player != null) {
			player.SendMessage("TakeDamage", 1);
		}
	}
}
