/// <summary>
/// What a bot's agent does: nothing, or play its shots.
/// </summary>
public enum MonkeyMode
{
    Idle,
    Playing,
}
