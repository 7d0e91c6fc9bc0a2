/*
 * Protobuf-net bag record: id, slot number, a timer-started flag and a seconds_left count.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class user_timed_bag
    {
        [ProtoMember(1)] public int id { get; set; }
        [ProtoMember(2)] public int slot { get; set; }
        [ProtoMember(3)] public bool timer_started { get; set; }
        [ProtoMember(4)] public int seconds_left { get; set; }
    }
}
