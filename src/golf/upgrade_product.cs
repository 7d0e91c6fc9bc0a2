/*
 * Protobuf-net message of an int product id and a quantity.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class upgrade_product
    {
        [ProtoMember(1)] public int id { get; set; }
        [ProtoMember(2)] public int quantity { get; set; }
    }
}
