/*
 * Protobuf friend challenge record: user id, display name and room pid.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class friend_challenge
    {
        [ProtoMember(1)] public string user_id { get; set; }
        [ProtoMember(2)] public string display_name { get; set; }
        [ProtoMember(3)] public string room_pid { get; set; }
    }
}
