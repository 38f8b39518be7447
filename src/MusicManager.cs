using System;
using UnityEngine;

/// <summary>
/// Plays the music and the sound effects, by clip name, while the sound is on.
/// </summary>
public class MusicManager : MonoBehaviour
{
    static MusicManager s_musicManager = null;
    public static MusicManager Instance
    {
        get { return s_musicManager; }
    }

    public AudioSource musicSource;
    public AudioSource effectsSource;
    public AudioClip[] clips;

    bool _music = true;

    /// <summary>
    /// Sound on or off: off stops the music and silences the effects.
    /// </summary>
    public bool Music
    {
        get { return _music; }
        set
        {
            _music = value;
            if (value)
            {
                musicSource.Play();
            }
            else
            {
                musicSource.Stop();
            }
        }
    }

    void Awake()
    {
        s_musicManager = this;
    }

    void OnDestroy()
    {
        s_musicManager = null;
    }

    /// <summary>
    /// Does nothing in a scene without a music manager.
    /// </summary>
    public static void PlayEffect(string effectName)
    {
        if (s_musicManager && s_musicManager._music)
        {
            s_musicManager.effectsSource.PlayOneShot(s_musicManager.getClip(effectName));
        }
    }

    public void PlayMusic(string musicName, float time)
    {
        musicSource.clip = getClip(musicName);
        musicSource.time = time;
        if (_music)
        {
            musicSource.Play();
        }
    }

    AudioClip getClip(string clipName)
    {
        return Array.Find(clips, clip => clip.name == clipName);
    }
}
