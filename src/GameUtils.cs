using UnityEngine;

public static class GameUtils
{
    /// <summary>
    /// Stops the animation so the next Play starts from its first frame.
    /// </summary>
    public static void Reset(Animation animation)
    {
        animation.Stop();
    }
}
