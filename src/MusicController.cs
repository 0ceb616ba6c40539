/*
 * Plays music through one AudioSource, choosing the clip by MusicTrack. It loads the global mute
 * flag from PlayerPrefs on wake and toggles and saves it from a button. Switching to the boss
 * track records the current playback time so that ResumeTrack can continue the game track from
 * that point.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
    public static MusicController instance;

    [SerializeField]
    private AudioClip bossTrack;

    [SerializeField]
    private AudioClip deadTrack;

    [SerializeField]
    private AudioClip gameTrack;

    [SerializeField]
    private AudioClip menuTrack;

    private new AudioSource audio;

    private float clipTime;  // time to play clip at

    private void Awake()
    {
        instance = this;
        audio = GetComponent<AudioSource>();

        if (PlayerPrefs.HasKey("Mute"))
        {
            // Any stored value above 0 counts as muted.
            Audio.mute = PlayerPrefs.GetInt("Mute") > 0;
        }

        UpdateMute();
    }

    public void MuteButton()
    {
        Audio.mute = !Audio.mute;
        PlayerPrefs.SetInt("Mute", Audio.mute == true ? 1 : 0);
        PlayerPrefs.Save();
        UpdateMute();
    }

    public void BossAudio()
    {
        // The time saved here is the position of whatever clip is playing when the boss appears,
        // and ResumeTrack reuses it for the game track.
        clipTime = audio.time;
        PlayTrack(MusicTrack.Boss);
    }

    public void ResumeTrack()
    {
        PlayTrack(MusicTrack.Game, clipTime);
    }

    private void UpdateMute()
    {
        if (Audio.mute)
        {
            audio.Stop();
        }
        else
        {
            audio.Play();
        }
    }

    public void PlayTrack(MusicTrack track)
    {
        PlayTrack(track, 0f);
    }

    public void PlayTrack(MusicTrack track, float time)
    {
        audio.clip = GetClip(track);
        // While muted, the clip and offset are set but the clip is not started, so a later unmute
        // through UpdateMute plays the new clip.
        audio.time = time;
        if (!Audio.mute)
        {
            audio.Play();
        }
    }

    public void Stop()
    {
        audio.Stop();
    }

    private AudioClip GetClip(MusicTrack track)
    {
        switch (track)
        {
            case MusicTrack.Boss:
                return bossTrack;
            case MusicTrack.Dead:
                return deadTrack;
            case MusicTrack.Game:
                return gameTrack;
            // The default branch covers the menu track and any other value.
            default:
                return menuTrack;
        }
    }
}
