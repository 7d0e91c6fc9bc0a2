/*
 * Protobuf-net message of an unsigned match id and a list of rank_data entries.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class user_match_ended
    {
        [ProtoMember(1)] public uint match_id { get; set; }
        [ProtoMember(2)] public List<rank_data> rank { get; set; } = new List<rank_data>();
    }
}
