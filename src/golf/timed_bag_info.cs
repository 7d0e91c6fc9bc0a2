/*
 * Protobuf-net message of a user_timed_bag, null when absent, and a would-have-won flag.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class timed_bag_info
    {
        [ProtoMember(1)] public user_timed_bag new_user_timed_bag { get; set; }
        [ProtoMember(2)] public bool would_have_won_timed_bag { get; set; }
    }
}
