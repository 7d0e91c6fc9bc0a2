/*
 * Protobuf message pairing a uint match id with a level_type from NONE (0) to HARD (4); an unset
 * level reads as NONE.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class ownership_info
    {
        [ProtoMember(1)] public level_type level { get; set; }
        [ProtoMember(2)] public uint match_id { get; set; }

        public enum level_type
        {
            NONE = 0,
            VERY_EASY = 1,
            EASY = 2,
            NORMAL = 3,
            HARD = 4
        }
    }
}
