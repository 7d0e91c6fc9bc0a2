/*
 * Protobuf-net reply of a result code and a purchase id string; OK is zero and so left off the
 * wire.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class upgrade_product_result
    {
        [ProtoMember(1)] public result_enum result { get; set; }
        [ProtoMember(2)] public string purchase_id { get; set; }

        public enum result_enum
        {
            OK = 0,
            INSUFFICIENT_FUNDS = 1,
            ERROR = 2
        }
    }
}
