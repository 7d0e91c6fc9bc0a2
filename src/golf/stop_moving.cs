/*
 * Protobuf-net message of packet and match ids plus a position given as a string.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class stop_moving
    {
        [ProtoMember(1)] public uint packet_id { get; set; }
        [ProtoMember(2)] public uint match_id { get; set; }
        [ProtoMember(3)] public string position { get; set; }
    }
}
