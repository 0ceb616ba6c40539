/*
 * Player shot that flies straight right at speed from its first frame.
 */
using UnityEngine;

public class Projectile : PlayerBulletBase {

	void Start () {
		rigidbody2D.velocity = Vector2.right * speed;
	}
}
