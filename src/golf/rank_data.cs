/*
 * Protobuf ranking row: a uint match id, points, position and a float time.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class rank_data
    {
        [ProtoMember(1)] public uint match_id { get; set; }
        [ProtoMember(2)] public int points { get; set; }
        [ProtoMember(3)] public int position { get; set; }
        [ProtoMember(4)] public float time { get; set; }
    }
}
