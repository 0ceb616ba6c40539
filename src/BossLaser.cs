/*
 * Runs a timed laser. Over the first second, ChargeUp grows it from zero to full size. At 2 s,
 * FireLaser mirrors it, plays the fire sound and trigger, and turns on its first child. At 3 s the
 * object is destroyed.
 */
using UnityEngine;
using System.Collections;

public class BossLaser : MonoBehaviour
{
    [SerializeField] private Audio audio;
    private Animator anim;

    private void Start()
    {
        anim = GetComponent<Animator>();
        audio.Init(gameObject, 1);
        StartCoroutine("ChargeUp");
        Invoke("FireLaser", 2f);
        // The 3-second lifetime matches the 3 seconds for which Boss pauses its animator.
        Destroy(gameObject, 3f);
    }

    private void FireLaser()
    {
        transform.localScale = new Vector3(-1, 1, 1);

        audio.Play("Fire");
        anim.SetTrigger("Fire");
        transform.GetChild(0).gameObject.SetActive(true);
    }

    private IEnumerator ChargeUp()
    {
        audio.Play("Charge");
        float activeTime = 0f;
        while(activeTime <= 1f)
        {
            transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, Mathf.Min(1, activeTime));
            yield return null;
            activeTime += Time.deltaTime;
        }
        activeTime += Time.deltaTime;
    }
}
