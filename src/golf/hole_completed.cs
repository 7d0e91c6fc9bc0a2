/*
 * Protobuf end-of-hole message: match id, hole id, the ranking so far and whether sudden death
 * starts.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class hole_completed
    {
        [ProtoMember(1)] public uint match_id { get; set; }
        [ProtoMember(2)] public uint hole_id { get; set; }
        [ProtoMember(3)] public List<rank_data> rank { get; set; } = new List<rank_data>();
        [ProtoMember(4)] public bool start_sudden_death { get; set; }
    }
}
