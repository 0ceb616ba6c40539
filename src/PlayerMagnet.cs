/*
 * Pulls coins and health pickups that enter its trigger toward itself every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerMagnet : MonoBehaviour {

	[SerializeField] float attractSpeed = 5f;

	List<GameObject> attracted = new List<GameObject>();

	void OnTriggerEnter2D (Collider2D other) {
		switch(other.tag) {
			case "Coin":
			case "Health":
			AddObject(other.gameObject);
			break;
		}
	}

	void AddObject(GameObject g) {
		if(!attracted.Contains(g)) attracted.Add(g);
	}

	void Update() {
		if(attracted.Count == 0) return;
		for(int i = 0; i < attracted.Count; i++) {
			// Destroyed pickups compare equal to null. Removing them and stepping i back keeps the
			// next entry from being skipped.
			if(attracted[i] == null) {
				attracted.RemoveAt(i);
				i--;
				continue;
			}

			// Each frame closes a share of the gap: at 60 fps, 5 x 0.0167 moves a pickup about 8%
			// closer.
			attracted[i].transform.position = Vector2.Lerp(attracted[i].transform.position, transform.position, attractSpeed * Time.deltaTime);
		}
	}
}
