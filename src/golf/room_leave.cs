/*
 * Protobuf-net message of a user id and a room id.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class room_leave
    {
        [ProtoMember(1)] public string user_id { get; set; }
        [ProtoMember(2)] public string room_pid { get; set; }
    }
}
