/*
 * Protobuf reply to opening a timed bag for a product: result code, the user_timed_bag and items
 * won. An unset result reads as OK (0).
 */
using System.Collections.Generic;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class open_timed_bag_for_product_response
    {
        [ProtoMember(1)] public result_enum result { get; set; }
        [ProtoMember(2)] public user_timed_bag bag { get; set; }
        [ProtoMember(3)] public List<item_won> items_won { get; set; } = new List<item_won>();

        public enum result_enum
        {
            OK = 0,
            INSUFFICIENT_FUNDS = 1,
            ERROR = 2
        }
    }
}
