/*
 * Protobuf purchase reply: result code, the purchase id it answers, product updates and an
 * unsigned 64-bit event id. An unset result reads as OK (0).
 */
using System.Collections.Generic;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class purchase_product_result
    {
        [ProtoMember(1)] public result_enum result { get; set; }
        [ProtoMember(2)] public string purchase_id { get; set; }
        [ProtoMember(3)] public List<user_info_update> product_updates { get; set; } = new List<user_info_update>();
        [ProtoMember(4)] public ulong virtual_purchase_event_id { get; set; }

        public enum result_enum
        {
            OK = 0,
            INSUFFICIENT_FUNDS = 1,
            ERROR = 2
        }
    }
}
