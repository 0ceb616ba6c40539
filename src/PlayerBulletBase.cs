/*
 * Base for player shots. It caches the rigidbody for subclasses, damages enemies by message and
 * then removes itself with an optional effect, and passes samps pickups to the player.
 */
using UnityEngine;

public class PlayerBulletBase : MonoBehaviour {

	[SerializeField] GameObject destroyEffect;

	[SerializeField] protected float speed = 25f;
	[SerializeField] protected int damage = 1;

	protected Rigidbody2D rigidbody2D;

	protected virtual void Awake() {
		rigidbody2D = GetComponent<Rigidbody2D>();
	}

	protected virtual void DestroyMe() {
		if(destroyEffect != null) {
			Instantiate(destroyEffect, transform.position, Quaternion.identity);
		}
		Destroy(gameObject);
	}

	//Collision handling
	protected virtual void OnTriggerEnter2D (Collider2D other) {
		switch(other.tag) {
			case "Enemy":
				other.gameObject.SendMessage("TakeDamage", damage);
				DestroyMe();
			break;
			case "Samps":
			Player.instance.ActivateSamps();
			// The shot itself keeps flying after collecting the pickup.
			Destroy(other.gameObject);
			break;
		}
	}
}
