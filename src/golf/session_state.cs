/*
 * Protobuf-net message gathering one user's session: ids, token and display name, nested user_data
 * and server_props, lists of settings, bonuses, timed bags, A/B tests and subsystem tokens, shop,
 * ad, tutorial and customization records, flags and a UDP port. The lists start empty so absent
 * tags give empty lists, not null, while absent nested messages stay null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class session_state
    {
        [ProtoMember(1)] public string user_id { get; set; }
        [ProtoMember(2)] public string authentication_token { get; set; }
        [ProtoMember(3)] public string user_display_name { get; set; }
        [ProtoMember(4)] public ulong session_id { get; set; }
        [ProtoMember(5)] public user_data user_data { get; set; }
        [ProtoMember(6)] public server_props server_props { get; set; }
        [ProtoMember(7)] public List<setting> settings { get; set; } = new List<setting>();
        [ProtoMember(8)] public List<free_bonus> free_bonus_status { get; set; } = new List<free_bonus>();
        [ProtoMember(9)] public List<user_timed_bag> user_timed_bags { get; set; } = new List<user_timed_bag>();
        [ProtoMember(10)] public shop_cards shop_deal_status { get; set; }
        [ProtoMember(11)] public int latest_configuration { get; set; }
        [ProtoMember(12)] public bool is_paying_customer { get; set; }
        [ProtoMember(13)] public List<abtest_registration> user_abtests { get; set; } = new List<abtest_registration>();
        [ProtoMember(14)] public video_ads_data video_ads_status { get; set; }
        [ProtoMember(15)] public tutorial_data tutorial_data { get; set; }
        [ProtoMember(16)] public bool rate_it_enabled { get; set; }
        [ProtoMember(17)] public List<subsystem_auth_token> subsystem_auth_token_data { get; set; } = new List<subsystem_auth_token>();
        /// <summary>
        /// The port is an int; a zero port is not written and reads back as 0.
        /// </summary>
        [ProtoMember(18)] public int udp_port { get; set; }
        [ProtoMember(19)] public customization_info customization_info { get; set; }
    }
}
