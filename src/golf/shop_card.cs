/*
 * Protobuf-net shop entry: an int id, a string product id, and int quantity, price and
 * seconds_left.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class shop_card
    {
        [ProtoMember(1)] public int id { get; set; }
        [ProtoMember(2)] public string product_id { get; set; }
        [ProtoMember(3)] public int quantity { get; set; }
        [ProtoMember(4)] public int price { get; set; }
        [ProtoMember(5)] public int seconds_left { get; set; }
    }
}
