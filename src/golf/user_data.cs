/*
 * Protobuf-net user profile: ids, display name and country code as strings, level and xp as int,
 * both currencies as unsigned 64-bit values, and a list of user_product entries that starts empty
 * so an absent tag gives no products rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class user_data
    {
        [ProtoMember(1)] public string user_id { get; set; }
        [ProtoMember(2)] public string display_name { get; set; }
        [ProtoMember(3)] public string facebook_id { get; set; }
        [ProtoMember(4)] public int level { get; set; }
        [ProtoMember(5)] public int xp { get; set; }
        [ProtoMember(6)] public ulong soft_currency { get; set; }
        [ProtoMember(7)] public ulong hard_currency { get; set; }
        [ProtoMember(8)] public string country_code { get; set; }
        [ProtoMember(9)] public List<user_product> products { get; set; } = new List<user_product>();
    }
}
