/*
 * Jitters this transform to random points within intensityLevel units of its resting position for
 * duration seconds, then puts it back. Calling Enable again restarts the shake from the resting
 * position.
 */
using UnityEngine;
using System.Collections;

public class Shake : MonoBehaviour
{
    [SerializeField] private float duration = 0.5f;
    [SerializeField] private float intensity = 1f;
    private float intensityLevel = 1f;

    private Vector3 origPos;

    private void Awake()
    {
        origPos = transform.position;
    }

    public void Enable(float shakeIntensity)
    {
        intensityLevel = shakeIntensity;
        StopCoroutine("ShakeEffect");
        // ShakeEffect reads origPos from the current position, so restoring it first keeps an
        // interrupted shake from treating an offset point as its new rest position.
        this.transform.position = origPos;
        StartCoroutine("ShakeEffect");
    }

    public void Enable()
    {
        Enable(intensity);
    }

    private IEnumerator ShakeEffect()
    {
        origPos = transform.position;
        float timer = 0;
        while(timer < duration)
        {
            Vector2 rand = UnityEngine.Random.insideUnitCircle;
            // insideUnitCircle is within radius 1, so an intensity of 2 keeps every jitter within
            // 2 units.
            transform.position = origPos + new Vector3(rand.x, rand.y, 0) * intensityLevel;
            yield return null;
            timer += Time.deltaTime;
        }
        transform.position = origPos;
    }

}
