/*
 * Protobuf-net message pairing an opponent id string with an int tier id.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class request_match
    {
        [ProtoMember(1)] public string opponent_id { get; set; }
        [ProtoMember(2)] public int tier_id { get; set; }
    }
}
