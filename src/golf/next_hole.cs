/*
 * Protobuf move-to-next-hole message with the match id and the current ranking list.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class next_hole
    {
        [ProtoMember(1)] public uint match_id { get; set; }
        [ProtoMember(2)] public List<rank_data> rank { get; set; } = new List<rank_data>();
    }
}
