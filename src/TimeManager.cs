using UnityEngine;

/// <summary>
/// Game clock for UI animations; MasterSource is the source every timed UI element reads.
/// </summary>
public class TimeManager
{
    public class TimeSource
    {
        public float DeltaTime { get { return Time.deltaTime; } }
    }

    public static TimeManager Instance { get; } = new TimeManager();

    public TimeSource MasterSource { get; } = new TimeSource();

    public static float time { get { return Time.time; } }

    public static float deltaTime { get { return Time.deltaTime; } }
}
