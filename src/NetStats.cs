/// <summary>
/// Local end point of a link and its last measured round trip time (ms).
/// </summary>
public class NetStats
{
    public string address;
    public int port;
    public int rtt;
}
