/// <summary>
/// Three connection phases, from not connected through connecting to connected.
/// </summary>
public enum NetStatus
{
    NotConnected,
    Connecting,
    Connected
}
