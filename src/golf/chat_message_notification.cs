/*
 * Protobuf message naming the sending user, with two integer codes for the chat message's type and
 * category.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class chat_message_notification
    {
        [ProtoMember(1)] public string user_id_from { get; set; }
        [ProtoMember(2)] public int message_type { get; set; }
        [ProtoMember(3)] public int message_category { get; set; }
    }
}
