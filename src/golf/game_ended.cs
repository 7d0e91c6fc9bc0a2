/*
 * Protobuf end-of-match message: how the match ended, the final ranking, timed bag info and
 * progression updates. An unset type reads as FULL (0), and the lists start empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class game_ended
    {
        [ProtoMember(1)] public type_enum type { get; set; }
        [ProtoMember(2)] public List<rank_data> rank { get; set; } = new List<rank_data>();
        [ProtoMember(3)] public timed_bag_info timed_bag_info { get; set; }
        [ProtoMember(4)] public List<user_info_update> progression_updates { get; set; } = new List<user_info_update>();

        public enum type_enum
        {
            FULL = 0,
            SUDDEN_DEATH = 1,
            CORRUPT_MATCH = 2
        }
    }
}
