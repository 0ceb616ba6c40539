/*
 * Player beam that damages each enemy it touches and removes enemy bullets, without being
 * destroyed by either hit.
 */
using UnityEngine;

public class PlayerLaser : PlayerBulletBase {

	[SerializeField] Audio audio;

	void Start() {
		audio.Init(gameObject, 1);
		audio.Play("Laser");
	}

	protected override void OnTriggerEnter2D (Collider2D other) {
		if(other.tag == "Enemy") {
			other.gameObject.SendMessage("TakeDamage", damage);
		} else if(other.tag == "EnemyBullet") {
			Destroy(other.gameObject);
		}
	}
}
