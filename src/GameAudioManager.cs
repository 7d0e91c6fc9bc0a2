using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's music and sounds by clip name. One music track at a time, faded in and out;
/// one-shot sounds end at once, looped sounds play until stopped.
/// </summary>
public class GameAudioManager : MonoBehaviour
{
    public static GameAudioManager Instance { get; private set; }

    public bool SoundsEnabled = true;

    private string music;
    private float musicFadeOutEnd = -1f;
    private readonly HashSet<string> loopedSounds = new HashSet<string>();

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        if (musicFadeOutEnd >= 0f && Time.time >= musicFadeOutEnd)
        {
            StopMusic();
        }
    }

    public void PlayOffgameMusic(string musicName, float fadeTime, float volume)
    {
        FadeInMusic(musicName, volume, fadeTime, 0, 0);
    }

    public void FadeInMusic(string musicName, float volume, float fadeTime, int delay, int channel)
    {
        music = musicName;
        musicFadeOutEnd = -1f;
    }

    public void FadeOutMusic(float fadeTime)
    {
        if (music != null && musicFadeOutEnd < 0f)
        {
            musicFadeOutEnd = Time.time + fadeTime;
        }
    }

    public bool IsFadingOutMusic()
    {
        return musicFadeOutEnd >= 0f;
    }

    /// <summary>
    /// A track that is fading out no longer counts as playing.
    /// </summary>
    public bool IsPlayingMusic(string musicName)
    {
        return music == musicName && !IsFadingOutMusic();
    }

    public void StopMusic()
    {
        music = null;
        musicFadeOutEnd = -1f;
    }

    public void PlaySound(string soundName)
    {
        PlaySound(soundName, false);
    }

    public void PlaySound(string soundName, float maxGain)
    {
        PlaySound(soundName, false);
    }

    public void PlaySound(string soundName, bool loop)
    {
        if (loop && SoundsEnabled)
        {
            loopedSounds.Add(soundName);
        }
    }

    public void PlaySoundDelayed(string soundName, float delay)
    {
        PlaySound(soundName, false);
    }

    public bool IsPlayingSound(string soundName)
    {
        return loopedSounds.Contains(soundName);
    }

    public void StopSound(string soundName)
    {
        loopedSounds.Remove(soundName);
    }
}
