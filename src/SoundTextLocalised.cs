/*
 * Overrides the base lookup to show the translated "Sound" label followed by the translated "On"
 * or "Off", depending on Audio.mute. It writes only to a UI Text.
 */
using UnityEngine;

public class SoundTextLocalised : TextMeshLocalised
{
    public override void Refresh()
    {
        // For example, when muted this builds "<Sound>: <Off>" from the two translations.
        string soundText = string.Format("{0}: {1}", TranslationManager.instance.Get("Sound"), Audio.mute ? TranslationManager.instance.Get("Off") : TranslationManager.instance.Get("On"));
        if (GetComponent<UnityEngine.UI.Text>() != null)
        {
            GetComponent<UnityEngine.UI.Text>().text = soundText;
        }
    }
}
