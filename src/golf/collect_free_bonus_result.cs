/*
 * Protobuf reply to a free bonus collection: the next free_bonus and the items won, in a list that
 * starts empty rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class collect_free_bonus_result
    {
        [ProtoMember(1)] public free_bonus next_bonus { get; set; }
        [ProtoMember(2)] public List<item_won> items_won { get; set; } = new List<item_won>();
    }
}
