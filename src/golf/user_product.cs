/*
 * Protobuf-net record of a product id, its quantity and a level, all ints.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class user_product
    {
        [ProtoMember(1)] public int product_id { get; set; }
        [ProtoMember(2)] public int quantity { get; set; }
        [ProtoMember(3)] public int level { get; set; }
    }
}
