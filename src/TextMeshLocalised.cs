/*
 * Fills an attached TextMesh, or failing that a UI Text, with the TranslationManager string for id
 * each time Refresh is called. Subclasses override Refresh to build composite text instead.
 */
using UnityEngine;

public class TextMeshLocalised : MonoBehaviour
{
    [SerializeField]
    string id;

    public virtual void Refresh()
    {
        // If a TextMesh is present it takes precedence, and a UI Text on the same object is left
        // unchanged.
        if (GetComponent<TextMesh>() != null)
        {
            GetComponent<TextMesh>().text = TranslationManager.instance.Get(id);
        }
        else if (GetComponent<UnityEngine.UI.Text>() != null)
        {
            GetComponent<UnityEngine.UI.Text>().text = TranslationManager.instance.Get(id);
        }
    }
}
