/*
 * Wraps a Stopwatch as a match clock that Initialize creates and starts, Pause and UnPause stop
 * and resume without clearing, and StartTime resets to zero. All getters read whole elapsed
 * milliseconds; matchTime is null until Initialize runs.
 */
using System.Diagnostics;

public class MatchTime
{
    public float TimeMS
    {
        get { return matchTime.ElapsedMilliseconds; }
    }

    System.Diagnostics.Stopwatch matchTime;

    public void Initialize()
    {
        matchTime = new Stopwatch();
        StartTime();
    }

    public void StartTime()
    {
        matchTime.Reset();
        matchTime.Start();
    }

    public void Pause()
    {
        matchTime.Stop();
    }

    public void UnPause()
    {
        if (matchTime.IsRunning == false)
        {
            matchTime.Start();
        }
    }

    public float MatchTimeSEC
    {
        get
        {
            // Converts milliseconds to seconds, e.g. 1500 ms elapsed gives 1.5.
            float ts = matchTime.ElapsedMilliseconds * 0.001f;
            return ts;
        }
    }

    public float MatchTimeMS
    {
        get
        {
            return matchTime.ElapsedMilliseconds;
        }
    }
}
