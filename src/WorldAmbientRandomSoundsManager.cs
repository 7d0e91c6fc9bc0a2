/*
 * Waits a random span of MinInterval to MaxInterval seconds, then plays one randomly numbered clip
 * for the current environment and draws the next span. Nothing plays until SetCurrentEnvironment
 * gives a non-empty name, which also restarts the wait.
 */
using UnityEngine;

/// <summary>
/// Plays the current environment's ambient clips ("ambient_&lt;env&gt;_1".."_3") one at a time at
/// random intervals.
/// </summary>
public class WorldAmbientRandomSoundsManager : MonoBehaviour
{
    public static WorldAmbientRandomSoundsManager Instance { get; private set; }

    public float MinInterval = 8f;
    public float MaxInterval = 20f;
    public int ClipsPerEnvironment = 3;

    private string currentEnvironment;
    private string lastPlayedClip = string.Empty;
    private float nextPlayTime;

    void Awake()
    {
        Instance = this;
    }

    public void SetCurrentEnvironment(string env)
    {
        currentEnvironment = env;
        nextPlayTime = Time.time + Random.Range(MinInterval, MaxInterval);
    }

    public string LastPlayedClip()
    {
        return lastPlayedClip;
    }

    void Update()
    {
        // Ambient sounds belong to a match; nothing plays off-game.
        if (string.IsNullOrEmpty(currentEnvironment) || GameManager.Instance == null || GameManager.Instance.IsOffgame)
        {
            return;
        }

        if (Time.time >= nextPlayTime)
        {
            // The int Random.Range leaves out its upper bound, so ClipsPerEnvironment + 1 gives
            // numbers 1 to 3 with the default 3, e.g. ambient_<env>_2.
            lastPlayedClip = "ambient_" + currentEnvironment + "_" + Random.Range(1, ClipsPerEnvironment + 1);
            GameAudioManager.Instance.PlaySound(lastPlayedClip, false);
            nextPlayTime = Time.time + Random.Range(MinInterval, MaxInterval);
        }
    }
}
