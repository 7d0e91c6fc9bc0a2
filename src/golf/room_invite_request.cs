/*
 * Protobuf-net message naming a room, its host and a friend, all as strings on tags 1 to 3.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class room_invite_request
    {
        [ProtoMember(1)] public string room_pid { get; set; }
        [ProtoMember(2)] public string host_id { get; set; }
        [ProtoMember(3)] public string friend_id { get; set; }
    }
}
