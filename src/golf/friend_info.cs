/*
 * Protobuf friends list entry with ids, display name, level and an online flag that reads false
 * when unset.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class friend_info
    {
        [ProtoMember(1)] public string user_id { get; set; }
        [ProtoMember(2)] public string display_name { get; set; }
        [ProtoMember(3)] public string facebook_id { get; set; }
        [ProtoMember(4)] public int level { get; set; }
        [ProtoMember(5)] public bool is_online { get; set; }
    }
}
