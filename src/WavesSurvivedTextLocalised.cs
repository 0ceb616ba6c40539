/*
 * On every enable, writes "<YouSurvived> N <Waves>" from translations and
 * GameController.wavesSurvived into a UI Text. A TextMesh is not handled.
 */
using UnityEngine;

public class WavesSurvivedTextLocalised : TextMeshLocalised {

    public override void Refresh()
    {
        string wavesSurvivedText = string.Format("{0} {1} {2}", TranslationManager.instance.Get("YouSurvived"), GameController.wavesSurvived, TranslationManager.instance.Get("Waves"));
        if (GetComponent<UnityEngine.UI.Text>() != null)
        {
            GetComponent<UnityEngine.UI.Text>().text = wavesSurvivedText;
        }
    }

    private void OnEnable()
    {
        // Refreshing on each enable keeps the count current whenever the screen is shown again.
        Refresh();
    }
}
