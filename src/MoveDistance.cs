/*
 * Each time it is enabled, the object rises 2 units. After a one-second pause it plays a coin
 * sound and pops its first child upward. On the first such pop across the game it turns on
 * TranslationManager.purdyMode and refreshes all TextMeshLocalised texts. After that the child is
 * reset, the object sinks back 2 units and deactivates itself. The done flag tells the rise apart
 * from the return, and the chain of Invoke calls sets the timing between steps.
 */
using UnityEngine;

public class MoveDistance : MonoBehaviour
{
    [SerializeField] private Audio audio;
    private Vector2 targetPos;
    private bool done, inPos;

    private void Start()
    {
        audio.Init(gameObject, 1);
    }

    private void OnEnable()
    {
        // The target is taken from the current position on each enable, so reactivating the object
        // repeats the 2-unit rise from wherever it now stands.
        targetPos = transform.position + Vector3.up * 2;
    }

    private void Update()
    {
        if (!inPos)
        {
            transform.position = Vector2.MoveTowards(transform.position, targetPos, Time.deltaTime * 5);

            if ((Vector2)transform.position == targetPos)
            {
                inPos = true;

                if (!done)
                    Invoke("Child", 1f);
                else
                {
                    // Both flags are reset so that the next activation runs the full rise-and-pop
                    // cycle again.
                    done = inPos = false;

                    gameObject.SetActive(false);
                }
            }
        }
    }

    private void Child()
    {
        done = true;

        audio.Play("Coin");

        if (!TranslationManager.purdyMode)
        {
            TranslationManager.purdyMode = true;
            // FindObjectsOfTypeAll also returns inactive objects, so hidden texts pick up the new
            // mode as well.
            TextMeshLocalised[] tmls = Resources.FindObjectsOfTypeAll<TextMeshLocalised>();
            for (int i = 0; i < tmls.Length; i++)
            {
                tmls[i].Refresh();
            }
        }

        // At 10 units/s for the 0.2 s before StopChild, the child rises about 2 units.
        transform.GetChild(0).GetComponent<Rigidbody2D>().velocity = Vector2.up * 10f;
        Invoke("StopChild", 0.2f);
    }

    private void StopChild()
    {
        transform.GetChild(0).GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Invoke("Away", 1f);
    }

    private void Away()
    {
        // Puts the child back at its fixed resting spot under the parent before the descent.
        transform.GetChild(0).localPosition = new Vector3(0, -0.75f, 1);

        inPos = false;
        // Clearing inPos lets Update move the object back down to its starting height.
        targetPos = targetPos - Vector2.up * 2;
    }
}
