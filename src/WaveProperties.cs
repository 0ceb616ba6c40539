/*
 * Serializable settings records edited in the Inspector. WaveProperties describes a wave's spawned
 * object, count, sine or cosine path values, speed, delay, offset and end time. AdditionalWave
 * holds extra spawn streams with their own path values.
 */
using UnityEngine;

[System.Serializable]
public class WaveProperties
{
    public GameObject objectToSpawn;
    public bool useCosine;
    public int numberOfObjectsToSpawn = 10;
    /// <summary>
    /// WaveMarkerCheck reads waveEndTime as the speed of its marker.
    /// </summary>
    public float frequency = 1, amplitude = 1, speed = 20, delay = 0.2f, waveEndTime = 20;
    public Vector2 spawnOffset = Vector2.zero;
    public AdditionalWave[] additionalWaves;
}

[System.Serializable]
public class AdditionalWave
{
    public GameObject objectToSpawn;
    public bool useCosine;
    public Vector2 spawnOffset;
    public float frequency = 1, amplitude = 1, speed = 20;
}
