using UnityEngine;

/// <summary>
/// Gives moving obstacles the match clock, so every client sees them in the same place.
/// </summary>
public class MovingOBJManager : Manager<MovingOBJManager>
{
    public MatchTime CurrentMatchTime { get; private set; }

    public void OnMatchStart(MatchTime matchTime)
    {
        CurrentMatchTime = matchTime;
    }

    public void OnMatchEnded()
    {
        CurrentMatchTime = null;
    }
}
