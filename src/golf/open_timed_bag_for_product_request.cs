/*
 * Protobuf request naming the timed bag slot to open for a product.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class open_timed_bag_for_product_request
    {
        [ProtoMember(1)] public int slot { get; set; }
    }
}
