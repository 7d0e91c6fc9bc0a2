using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sounds placed in the world (other players' hits and holes), so they are heard from where
/// they happen.
/// </summary>
public class AudioRequestsManager : MonoBehaviour
{
    private const float SOUND_LIFETIME = 3f;

    public static AudioRequestsManager Instance { get; private set; }

    /// <summary>
    /// One source per sound, found by its object name (e.g. "hole_in").
    /// </summary>
    public List<AudioSource> Sounds = new List<AudioSource>();

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Plays a copy of the named sound at the transform's position after delay seconds; null when
    /// there is no such sound or sounds are off.
    /// </summary>
    public AudioSource Request3DSound(Transform target, string soundName, float delay, int count, float volume)
    {
        AudioSource template = Sounds.Find(x => x != null && x.name == soundName);
        if (template == null || !GameAudioManager.Instance.SoundsEnabled)
        {
            return null;
        }

        AudioSource source = Instantiate(template, target.position, Quaternion.identity);
        source.volume = volume;
        StartCoroutine(PlayDelayed(source, delay, count));
        return source;
    }

    private IEnumerator PlayDelayed(AudioSource source, float delay, int count)
    {
        yield return new WaitForSeconds(delay);
        for (int i = 0; i < count && source != null; i++)
        {
            source.Play();
            yield return new WaitForSeconds(SOUND_LIFETIME);
        }
        if (source != null)
        {
            Destroy(source.gameObject);
        }
    }
}
