/*
 * Protobuf-net message of a user id and two int codes, a message type and a message category.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class room_chat_message
    {
        [ProtoMember(1)] public string user_id { get; set; }
        [ProtoMember(2)] public int message_type { get; set; }
        [ProtoMember(3)] public int message_category { get; set; }
    }
}
