/*
 * Protobuf notice of a friend's online state; is_online defaults to true, so an omitted field
 * means online.
 */
using System.ComponentModel;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class friend_online
    {
        [ProtoMember(1)] public string user_id { get; set; }
        [ProtoMember(2)] public string display_name { get; set; }
        [ProtoMember(3), DefaultValue(true)] public bool is_online { get; set; } = true;
    }
}
