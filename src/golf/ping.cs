/*
 * Protobuf ping with an int id and the player's round-trip time as a double.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class ping
    {
        [ProtoMember(1)] public int id { get; set; }
        [ProtoMember(2)] public double player_rtt { get; set; }
    }
}
