/*
 * Protobuf request carrying the unsigned id of one perk to consume.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class consume_perk_request
    {
        [ProtoMember(1)] public uint perk_id { get; set; }
    }
}
