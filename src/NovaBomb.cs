/*
 * Spinning cross of two jittering beams that kills enemies and removes enemy bullets it touches.
 * After one second its colliders turn off, and it fades and shrinks over about a second before
 * destroying itself.
 */
using UnityEngine;
using System.Collections;

public class NovaBomb : PlayerBulletBase {

	[SerializeField] Color[] startCols;

	LineRenderer horizontal;
	LineRenderer vertical;
	float scale = 1f;

	void Start() {
		horizontal = transform.GetChild(0).GetComponent<LineRenderer>();
		vertical = transform.GetChild(1).GetComponent<LineRenderer>();
		Invoke("Disable", 1f);
	}

	void Beam() {
		float[] offsets = new float[16];
		for(int i = 0; i < offsets.Length; i++) {
			// Index 8 stays at zero so each beam passes through the bomb's centre.
			offsets[i] = i==8?0:Random.Range(-1f, 1f);
		}
		
		Vector3[] positions = new Vector3[offsets.Length];
		for(int i = 0; i < positions.Length; i++) {
			// With scale 1, points run 4 units apart from -32 at index 0, through 0 at index 8, to
			// 28 at index 15; as FadeOut lowers scale, the span shrinks.
			positions[i] = new Vector2(i * 4 * scale - 4 * 8 * scale, offsets[i]);
		}		
		horizontal.SetPositions(positions);
		
		for(int i = 0; i < positions.Length; i++) {
			positions[i] = new Vector2(offsets[i], i * 4 * scale - 4 * 8 * scale);
		}		
		vertical.SetPositions(positions);
	}

	void Disable() {
		Collider2D[] c = GetComponents<Collider2D>();
		for(int i = 0; i < c.Length; i++) {
			c[i].enabled = false;
		}
		StartCoroutine("FadeOut");
	}

	IEnumerator FadeOut() {
		LineRenderer[] lr = GetComponentsInChildren<LineRenderer>();
		float activeTime = 0f;
		while(activeTime < 1f) {
			activeTime += Time.deltaTime;
			scale = 1f - activeTime;
			for(int i = 0; i < lr.Length; i++) {
				// startCols needs one entry per child LineRenderer, matched by index.
				Color c = Color.Lerp(startCols[i], Color.clear, activeTime);
				lr[i].SetColors(c, c);
			}
			yield return null;
		}
		Destroy(gameObject);
	}

	void FixedUpdate() {
		Beam();
		// -180 degrees per second is half a turn each second.
		transform.Rotate(0, 0, Time.fixedDeltaTime * -180f);
	}

	//Collision handling
	void OnCollisionEnter2D (Collision2D other) {
		OnTriggerEnter2D(other.collider);
	}

	/// <summary>
	/// Unlike the base class, the bomb is not destroyed on a hit, so it keeps sweeping.
	/// </summary>
	protected override void OnTriggerEnter2D (Collider2D other) {
		if(other.tag == "Enemy") {
			other.SendMessage("Die");
		}
		if(other.tag == "EnemyBullet") {	
			Destroy(other.gameObject);
		}
	}
}
