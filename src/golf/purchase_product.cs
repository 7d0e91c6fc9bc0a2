/*
 * Protobuf purchase request: a purchase id, a quantity, and flags for cash conversion and for a
 * deal.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class purchase_product
    {
        [ProtoMember(1)] public string purchase_id { get; set; }
        [ProtoMember(2)] public int quantity { get; set; }
        [ProtoMember(3)] public bool use_cash_conversion { get; set; }
        [ProtoMember(4)] public bool is_deal { get; set; }
    }
}
