/*
 * Protobuf-net list of shop_card entries, empty rather than null when none arrive.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class shop_cards
    {
        [ProtoMember(1)] public List<shop_card> cards { get; set; } = new List<shop_card>();
    }
}
