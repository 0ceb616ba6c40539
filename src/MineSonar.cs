/*
 * When the player enters this trigger, it activates the parent mine once and switches itself off.
 */
using UnityEngine;

public class MineSonar : MonoBehaviour {

	void OnTriggerEnter2D (Collider2D other) {
		if(other.tag == "Player") {
			GetComponentInParent<Mine>().Activate();
			gameObject.SetActive(false);
		}
	}
}
