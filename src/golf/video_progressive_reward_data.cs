/*
 * Protobuf-net data of a cooldown, a prize index and a list of item_won prizes, empty when none
 * are sent.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class video_progressive_reward_data
    {
        [ProtoMember(1)] public int cooldown { get; set; }
        [ProtoMember(2)] public int prize_index { get; set; }
        [ProtoMember(3)] public List<item_won> prize_list { get; set; } = new List<item_won>();
    }
}
