/*
 * Protobuf-net reply of an accept flag with room and user ids; false is left off the wire and
 * reads back as false.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class room_invite_response
    {
        [ProtoMember(1)] public bool accept { get; set; }
        [ProtoMember(2)] public string room_pid { get; set; }
        [ProtoMember(3)] public string user_id { get; set; }
    }
}
