/*
 * Player shot launched with vertical speed yDir that eases toward flying straight right; SetYVel
 * resets its vertical speed.
 */
using UnityEngine;

public class Rocket : PlayerBulletBase {

	public int yDir = 1;
	[HideInInspector] public float lerpSpeed = 5f;

	void Start() {
		rigidbody2D.velocity = new Vector2(speed, yDir);
	}

	void FixedUpdate() {
		rigidbody2D.velocity = Vector2.Lerp(rigidbody2D.velocity, new Vector2(speed, 0), Time.fixedDeltaTime * lerpSpeed);
	}

	public void SetYVel(float yVel) {
		rigidbody2D.velocity = new Vector2(speed, yVel);
	}
}
