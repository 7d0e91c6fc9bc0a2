/*
 * Protobuf-net request with three strings: product id, transaction id and receipt.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class validate_transaction
    {
        [ProtoMember(1)] public string product_id { get; set; }
        [ProtoMember(2)] public string transaction_id { get; set; }
        [ProtoMember(3)] public string receipt { get; set; }
    }
}
