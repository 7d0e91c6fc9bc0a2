/*
 * Protobuf-net reply saying which room operation it answers, how it went and the room id. Both
 * enums start at zero, and protobuf-net does not write zero values, so a missing type or result
 * reads back as ROOM_CREATE or OK.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class room_response
    {
        [ProtoMember(1)] public response_to_enum type { get; set; }
        [ProtoMember(2)] public result_enum result { get; set; }
        [ProtoMember(3)] public string room_pid { get; set; }

        public enum response_to_enum
        {
            ROOM_CREATE = 0,
            ROOM_ENTER = 1,
            ROOM_INVITE = 2,
            ROOM_LEAVE = 3,
            ROOM_START_MATCH = 4,
            ROOM_START_MATCH_RECEIVED = 5,
            ROOM_STATUS_CHANGED = 6,
            ROOM_TIER_CHANGED = 7
        }

        public enum result_enum
        {
            OK = 0,
            GAME_ABORTED = 1,
            ERROR = 2
        }
    }
}
