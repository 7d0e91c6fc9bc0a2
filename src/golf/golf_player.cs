/*
 * Protobuf description of one player in a match: numeric id, user id, display name, start
 * position, level, ball colour and equipped items.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class golf_player
    {
        [ProtoMember(1)] public uint id { get; set; }
        [ProtoMember(2)] public string user_id { get; set; }
        [ProtoMember(3)] public string display_name { get; set; }
        [ProtoMember(4)] public int start_position { get; set; }
        [ProtoMember(5)] public int level { get; set; }
        [ProtoMember(6)] public int ball_color { get; set; }
        [ProtoMember(7)] public customization_info equipped_items { get; set; }
    }
}
