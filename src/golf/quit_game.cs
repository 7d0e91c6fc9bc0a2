/*
 * Protobuf message carrying only the uint match id being quit.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class quit_game
    {
        [ProtoMember(1)] public uint match_id { get; set; }
    }
}
