/*
 * Runs a list of enemy waves in order from this object's position. Start checks the first wave and
 * begins wave 0. Each wave's coroutine spawns its enemies on a timer and then drops a wave marker.
 * The next wave starts only when IncrementWave is called again, and the final array entry is
 * spawned as a boss rather than as a regular wave.
 */
using UnityEngine;
using System.Collections;

public class EnemySpawner : MonoBehaviour {

	public GameObject waveMarker;
	public WaveProperties[] waves = new WaveProperties[1];
	/// <summary>
	/// -1 means no wave has started yet; IncrementWave raises it before SpawnWave reads it, so the
	/// first call runs wave 0.
	/// </summary>
	public int currentWave = -1;

	bool stop;

	void Start () {
		if(waves[0].objectToSpawn == null) {
			Debug.LogError("Error - Assign at least 1 GameObject to spawn! (EnemySpawner.cs)");
			gameObject.SetActive(false);
		}
		IncrementWave();
	}

	public void IncrementWave() {
		// Once Stop has run, no further wave can start.
		if(stop) return;
		currentWave++;
		StartCoroutine("SpawnWave");
	}

	void EndWave() {
		if(currentWave >= waves.Length - 1) {
			currentWave = -1;
		}	
		Instantiate(waveMarker, transform.position, Quaternion.identity);	
	}

	void EndSpawning() {
		Destroy(gameObject);
	}

	public void Stop() {
		stop = true;
		StopCoroutine("SpawnWave");
	}

	IEnumerator SpawnWave() {
		WaveProperties wave = waves[currentWave];
		// Every entry but the last is a normal wave. With three entries, indices 0 and 1 spawn
		// enemies and index 2 spawns the boss at the origin.
		if(currentWave < waves.Length - 1) {
			for(int i = 0; i < wave.numberOfObjectsToSpawn; i++) {
				yield return new WaitForSeconds(wave.delay);
				SpawnEnemy(wave.objectToSpawn, (Vector2)transform.position + wave.spawnOffset, wave.amplitude, wave.frequency, wave.speed, wave.useCosine);
				// Each tick of the main wave also spawns one object from every additional wave, so
				// they arrive in step.
				for(int j = 0; j < waves[currentWave].additionalWaves.Length; j++) {
					AdditionalWave w = waves[currentWave].additionalWaves[j];
					SpawnEnemy(w.objectToSpawn, (Vector2)transform.position + w.spawnOffset, w.amplitude, w.frequency, w.speed, w.useCosine);
				}
			}
			EndWave();
		} else {
			Boss.spawnCount++;
			Instantiate(wave.objectToSpawn, Vector2.zero, Quaternion.identity);
			GameController.instance.HandleBossSpawn();
		}
	}

	void SpawnEnemy(GameObject g, Vector2 pos, float amp, float freq, float speed, bool cosine) {
		GameObject clone = SpawnGameObject(g, pos);
		SetUpAlien(clone.GetComponent<Alien>(), amp, freq, speed, cosine);
	}

	GameObject SpawnGameObject(GameObject obj, Vector2 pos) {
		GameObject clone = Instantiate(obj, pos, Quaternion.identity);
		// Parenting to the spawner ties each spawned object's lifetime to this object.
		clone.transform.parent = transform;
		return clone;
	}

	void SetUpAlien(Alien a, float amp, float freq, float speed, bool cosine) {
		//Possibly an UFO
		if(a == null) return;
		a.sinAmplitude = amp;
		a.sinFrequency = freq;
		a.speed = speed;
		a.useCosine = cosine;
	}
}
