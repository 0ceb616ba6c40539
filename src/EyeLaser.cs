/*
 * Runs a one-shot eye laser attack. First, the left and right eyes slide toward x = -13 and 13 at
 * the object's height. When the left eye arrives, the eyes advance, the beam flickers as a
 * warning, then fires for one second with a jittering width and an active collider. After a
 * further second, the target moves to 16, the eyes slide outward again, and the object is
 * destroyed when the left eye reaches the new spot. The inPlace flag freezes movement throughout
 * the attack.
 */
using System.Collections;
using UnityEngine;

public class EyeLaser : MonoBehaviour
{
    private Animator animLeft, animRight;
    [SerializeField] private Audio audio;
    [SerializeField] private LineRenderer beam;
    [SerializeField] private Transform left, right;
    private bool inPlace;
    /// <summary>
    /// targetX is 13 for the entry slide and 16 for the exit slide; the check in Update uses this
    /// value to tell the two phases apart.
    /// </summary>
    private float moveSpeed = 5, targetX = 13;

    private void Start()
    {
        animLeft = left.GetComponent<Animator>();
        animRight = right.GetComponent<Animator>();

        // A single source is enough because only the "Beam" sound plays here.
        audio.Init(gameObject, 1);

        // Centres the object horizontally so the eye targets are symmetric around x = 0.
        transform.position = new Vector3(0, transform.position.y);
    }

    private void Update()
    {
        if (inPlace) return;
        
        left.position = Vector2.MoveTowards(left.position, new Vector2(-targetX, transform.position.y), moveSpeed * Time.deltaTime);
        right.position = Vector2.MoveTowards(right.position, new Vector2(targetX, transform.position.y), moveSpeed * Time.deltaTime);

        // Exact equality works because MoveTowards returns the target itself once the remaining
        // distance is within one step. Only the left eye is tested.
        if ((Vector2)left.position == new Vector2(-targetX, transform.position.y))
        {
            if (targetX == 13)
            {
                inPlace = true;
                StartCoroutine("WarningBeam");
            }
            else
                Destroy(gameObject);
        }
    }

    private IEnumerator WarningBeam()
    {
        animLeft.SetTrigger("Advance");
        animRight.SetTrigger("Advance");

        yield return new WaitForSeconds(0.4f);

        int i = 0;
        // Four toggles flip the beam on and off twice at 0.05 s spacing, leaving it in its
        // starting disabled state.
        while (i < 4)
        {
            beam.enabled = !beam.enabled;
            yield return new WaitForSeconds(0.05f);
            i++;
        }


        StartCoroutine("LaserBeam");
    }

    private IEnumerator LaserBeam()
    {
        SetLaserBeam();

        // The beam stays off for 0.3 s after the warning flicker before firing.
        yield return new WaitForSeconds(0.3f);

        beam.enabled = true;
        beam.gameObject.GetComponent<Collider2D>().enabled = true;
        audio.Play("Beam");

        // BeamShake is started and stopped by its string name, because StopCoroutine with a string
        // only stops coroutines that were started with that same string.
        StartCoroutine("BeamShake");
        yield return new WaitForSeconds(1f);

        beam.enabled = false;
        beam.gameObject.GetComponent<Collider2D>().enabled = false;
        audio.Stop("Beam");

        StopCoroutine("BeamShake");
        yield return new WaitForSeconds(1f);

        // Clearing inPlace restarts Update. With targetX at 16, the next arrival takes the destroy
        // branch instead of starting another attack.
        inPlace = false;
        targetX = 16f;
    }

    private IEnumerator BeamShake()
    {
        while (true)
        {
            // The width is redrawn every frame between 0.2 and 0.8 to make the beam flicker in
            // thickness.
            float width = Random.Range(0.2f, 0.8f);
            beam.SetWidth(width, width);
            yield return null;
        }
    }

    private void SetLaserBeam()
    {
        beam.SetWidth(0.5f, 0.5f);
        beam.SetColors(Color.white, Color.white);
    }
}
