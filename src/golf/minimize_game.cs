/*
 * Protobuf message carrying a pause flag and the uint match id.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class minimize_game
    {
        [ProtoMember(1)] public bool pause { get; set; }
        [ProtoMember(2)] public uint match_id { get; set; }
    }
}
