/*
 * Protobuf match settings: tier id, room pid and whether the game is a challenge.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class game_metadata
    {
        [ProtoMember(1)] public int tier_id { get; set; }
        [ProtoMember(2)] public string room_pid { get; set; }
        [ProtoMember(3)] public bool challenge { get; set; }
    }
}
