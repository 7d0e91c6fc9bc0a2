// Plain stand-in for the news service (an outside service not served here): no board opens.
/// <summary>
/// The news board. Its contents come from the news service, which is not served here, so no board
/// opens; the back key still checks it first (GolfBackButton).
/// </summary>
public class GolfNewsfeed : Manager<GolfNewsfeed>
{
    public static new GolfNewsfeed Instance
    {
        get { return Get(); }
    }

    public bool IsShowingNewsfeed { get; private set; }

    public void DismissBoard()
    {
        IsShowingNewsfeed = false;
    }

    /// <summary>
    /// A new session would fetch the board again; with no news service there is nothing to fetch.
    /// </summary>
    public void OnConnectionStateChanged()
    {
    }
}
