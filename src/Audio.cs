/*
 * Plays clips, either chosen by name from the Inspector-edited sounds list or passed in directly,
 * through a fixed pool of AudioSource components. Init must run first: it records the host
 * GameObject and adds the pool's sources to it. Each Play takes an idle source if there is one,
 * otherwise it takes over a playing source in rotation. Stop silences the first source playing
 * that sound's clip. The static mute flag is shared by every instance, so setting it silences all
 * new playback at once.
 */
using System;
using UnityEngine;

[Serializable]
public class Audio
{
    [Serializable]
    public class Sound
    {
        public string name;
        public AudioClip clip;
        public bool loop;
    }

    [SerializeField]
    private Sound[] sounds;

    private AudioSource[] sources;
    private GameObject gameObject;
    /// <summary>
    /// This is the rotation cursor for taking over busy sources. With three sources it starts at 0,
    /// so the first takeover uses source 1, then 2, then 0.
    /// </summary>
    private int overrideIndex;

    /// <summary>
    /// Only new Play calls are blocked by mute; sounds already playing continue.
    /// </summary>
    public static bool mute = false;

    public void Init(GameObject g, int audioSources)
    {
        gameObject = g;
        sources = PopulateAudioSources(audioSources);
    }

    public void Play(string sound)
    {
        // An unknown name resolves to null, and PlaySound then returns without playing anything.
        PlaySound(StringToSound(sound));
    }

    public void Play(AudioClip clip)
    {
        PlaySound(clip);
    }

    private void PlaySound(Sound s)
    {
        if (mute)
            return;

        if (s == null)
            return;

        AudioSource source = GetFreeSource();

        // The loop flag comes from the Sound entry. Direct clip playback below always turns
        // looping off.
        source.loop = s.loop;
        source.clip = s.clip;
        source.Play();
    }

    private void PlaySound(AudioClip clip)
    {
        if (mute)
            return;

        AudioSource source = GetFreeSource();

        source.loop = false;
        source.clip = clip;
        source.Play();
    }

    public void Stop(string sound)
    {
        StopSound(StringToSound(sound));
    }

    private void StopSound(Sound s)
    {
        AudioSource source = GetPlayingSource(s.clip);

        if (source == null)
            return;

        source.Stop();
    }

    /// <summary>
    /// This is a linear search, and the first entry wins when names are duplicated.
    /// </summary>
    private Sound StringToSound(string name)
    {
        for (int i = 0; i < sounds.Length; i++)
        {
            if (sounds[i].name == name)
            {
                return sounds[i];
            }
        }

        return null;
    }

    private AudioSource GetFreeSource()
    {
        for (int i = 0; i < sources.Length; i++)
        {
            if (!sources[i].isPlaying)
            {
                return sources[i];
            }
        }

        // This point is reached only when every source is busy. The cursor advances and wraps, and
        // the chosen source's current sound is replaced.
        overrideIndex++;
        if (overrideIndex >= sources.Length)
            overrideIndex = 0;
        return sources[overrideIndex];
    }

    private AudioSource GetPlayingSource(AudioClip clip)
    {
        for (int i = 0; i < sources.Length; i++)
        {
            if (sources[i].isPlaying && sources[i].clip == clip)
            {
                return sources[i];
            }
        }

        return null;
    }

    /// <summary>
    /// The sources are fully 2D (spatialBlend 0), do not play on awake, and play at half volume.
    /// </summary>
    private AudioSource[] PopulateAudioSources(int amount)
    {
        AudioSource[] sources = new AudioSource[amount];
        for (int i = 0; i < amount; i++)
        {
            sources[i] = gameObject.AddComponent<AudioSource>();
            sources[i].spatialBlend = 0;
            sources[i].playOnAwake = false;
            sources[i].volume = 0.5f;
        }
        return sources;
    }

    /// <summary>
    /// Calls to this method are compiled in only when the STDebug symbol is defined.
    /// </summary>
    [System.Diagnostics.ConditionalAttribute("STDebug")]
    private void Log(string message)
    {
        Debug.LogWarning("Audio: " + gameObject.name + ": " + message);
    }
}
