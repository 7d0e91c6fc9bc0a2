/*
 * Protobuf-net request carrying a single int slot number.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class start_timed_bag_for_slot_request
    {
        [ProtoMember(1)] public int slot { get; set; }
    }
}
