/*
 * Protobuf pair of an item id and the quantity won.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class item_won
    {
        [ProtoMember(1)] public int items_id { get; set; }
        [ProtoMember(2)] public int quantity { get; set; }
    }
}
