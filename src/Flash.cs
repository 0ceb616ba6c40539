/*
 * Flashes a renderer by switching its material's _FlashAmount between 1 and 0. The component stays
 * disabled except while a flash runs. Enable restarts the effect, so hits in quick succession do
 * not stack. A material without the property leaves the component inert, and onFlash fires at each
 * on-phase.
 */
using UnityEngine;
using System.Collections;

public class Flash : MonoBehaviour
{
    public System.Action onFlash;
    [SerializeField] private float duration = 0.2f;
    [SerializeField] private int flashCount = 1;
    private Material mat;
    private bool isEnabled = true;

    private void Awake()
    {
        onFlash = null;
        // Renderer.material gives this renderer its own material instance, so the flash changes
        // only this object.
        mat = GetComponent<Renderer>().material;
        if(mat == null || !mat.HasProperty("_FlashAmount"))
        {
            isEnabled = false;
            Debug.LogWarning("Flash: " + gameObject.name + " has a Flash component but doesn't have a _FlashAmount shader parameter!");
        }
        enabled = false;
    }

    public void Enable()
    {
        if(!isEnabled)
        {
            enabled = false;
            return;
        }

        enabled = true;
        // Stopping first resets a flash already in progress, so overlapping hits never run two
        // coroutines at once.
        StopCoroutine("FlashEffect");
        StartCoroutine("FlashEffect");
    }

    private IEnumerator FlashEffect()
    {
        int count = 0;
        mat.SetFloat("_FlashAmount", 0f);
        while(count < flashCount * 2)
        {
            if(count % 2 == 0)
            {
                mat.SetFloat("_FlashAmount", 1f);
                if(onFlash != null) onFlash();
            }
            else
            {
                mat.SetFloat("_FlashAmount", 0f);
            }
            count++;
            // Each of the flashCount × 2 phases lasts duration / (flashCount × 2). The defaults
            // give two 0.1 s phases: on, then off.
            yield return new WaitForSeconds(duration / (flashCount * 2));
        }
        enabled = false;
    }
}
