/*
 * Protobuf-net change record of a type, a delta, a final amount and a product id. The xp type is
 * zero, so it is never written and is what an absent type reads back as.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class user_info_update
    {
        [ProtoMember(1)] public type_enum type { get; set; }
        [ProtoMember(2)] public int delta_amount { get; set; }
        [ProtoMember(3)] public int final_amount { get; set; }
        [ProtoMember(4)] public int product_id { get; set; }

        public enum type_enum
        {
            xp = 0,
            level = 1,
            soft_currency = 2,
            hard_currency = 3,
            product = 4
        }
    }
}
