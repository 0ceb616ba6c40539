/*
 * Plays the attached AudioSource once at Start, unless Audio.mute is set.
 */
using UnityEngine;

public class PlaySoundIfNotMuted : MonoBehaviour
{
    private void Start()
    {
        if (Audio.mute)
        {
            return;
        }

        GetComponent<AudioSource>().Play();
    }
}
