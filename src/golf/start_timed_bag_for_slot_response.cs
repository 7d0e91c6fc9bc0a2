/*
 * Protobuf-net reply of a result code, whose zero OK is left off the wire, and a user_timed_bag.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class start_timed_bag_for_slot_response
    {
        [ProtoMember(1)] public result_enum result { get; set; }
        [ProtoMember(2)] public user_timed_bag bag { get; set; }

        public enum result_enum
        {
            OK = 0,
            INSUFFICIENT_FUNDS = 1,
            ERROR = 2
        }
    }
}
