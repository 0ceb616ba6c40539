/*
 * Moves the object left along its own right axis at a constant speed while weaving along its up
 * axis, removing last frame's wave offset before adding the new one so the sideways motion never
 * accumulates.
 */
using UnityEngine;

public class Alien : EnemyBase
{
    [HideInInspector] public bool useCosine;
    [HideInInspector] public float speed;
    [HideInInspector] public float sinAmplitude = 1;
    [HideInInspector] public float sinFrequency = 1;

    private float horizontalOffset;

    private float time;

    private void Update()
    {
        time += Time.deltaTime;
        transform.position -= horizontalOffset * transform.up;
        transform.position += transform.right * -speed * Time.deltaTime;
        if (useCosine)
        {
            // The factor of 5 scales the frequency: with sinFrequency 1, one full wave takes 2π/5,
            // about 1.26 seconds.
            horizontalOffset = Mathf.Cos(time * sinFrequency * 1 * 5) * sinAmplitude;
        }
        else
        {
            horizontalOffset = Mathf.Sin(time * sinFrequency * 1 * 5) * sinAmplitude;
        }
        transform.position += horizontalOffset * transform.up;
    }
}
