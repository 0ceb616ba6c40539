/*
 * Shows a two-line wave-complete banner built from translations and GameController.wavesSurvived,
 * on a TextMesh only. It fills the text once at Start and removes itself four seconds later.
 */
using UnityEngine;

public class WaveCompleteTextLocalised : TextMeshLocalised
{
    public override void Refresh()
    {
        // For example, with wavesSurvived at 3 this gives "<Wave> 3" on the first line and
        // "<Complete>" on the second.
        string waveCompleteText = string.Format("{0} {1}\n{2}", TranslationManager.instance.Get("Wave"), GameController.wavesSurvived.ToString(), TranslationManager.instance.Get("Complete"));
        if (GetComponent<TextMesh>() != null)
        {
            GetComponent<TextMesh>().text = waveCompleteText;
        }
    }

    private void Start()
    {
        Refresh();
        Destroy(gameObject, 4.0f);
    }
}
