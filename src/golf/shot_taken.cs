/*
 * Protobuf-net shot record: unsigned packet, match and hole ids, position and velocity as nested
 * vector messages, and a float rtt.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class shot_taken
    {
        [ProtoMember(1)] public uint packet_id { get; set; }
        [ProtoMember(2)] public uint match_id { get; set; }
        [ProtoMember(3)] public uint hole_id { get; set; }
        [ProtoMember(4)] public vector position { get; set; }
        [ProtoMember(5)] public vector velocity { get; set; }
        [ProtoMember(6)] public float rtt { get; set; }
    }
}
