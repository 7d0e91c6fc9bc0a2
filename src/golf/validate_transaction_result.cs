/*
 * Protobuf-net reply of a result with product and transaction ids; NOT_VERIFIED is zero, so an
 * absent result reads back as NOT_VERIFIED rather than PASSED.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class validate_transaction_result
    {
        [ProtoMember(1)] public result_enum result { get; set; }
        [ProtoMember(2)] public string product_id { get; set; }
        [ProtoMember(3)] public string transaction_id { get; set; }

        public enum result_enum
        {
            NOT_VERIFIED = 0,
            PASSED = 1,
            FAILED = 2,
            UNKNOWN = 3
        }
    }
}
