/*
 * Protobuf-net message of rank_data entries, a timed_bag_info and a list of user_info_update
 * progression changes; absent lists deserialize empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class update_user_stats
    {
        [ProtoMember(1)] public List<rank_data> rank { get; set; } = new List<rank_data>();
        [ProtoMember(2)] public timed_bag_info timed_bag_info { get; set; }
        [ProtoMember(3)] public List<user_info_update> progression_updates { get; set; } = new List<user_info_update>();
    }
}
