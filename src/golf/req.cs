/*
 * Wraps the messages in one protobuf envelope: type says what kind of message it is, and most
 * payload members hold one message class each. Each ProtoMember number is a wire tag the other
 * side must read the same way, so a tag cannot be renumbered or given to another member on one
 * side alone. Tag numbers and type_enum values are separate schemes: game_starting_data is tag 17
 * while GAME_STARTING is 23. Lists start empty; every other payload is null or zero until set.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class req
    {
        /// <summary>
        /// type_enum has no member for 0, the value type reads as when unset, so such a message
        /// names no kind; C# keeps an enum value without a member as a plain number.
        /// </summary>
        [ProtoMember(1)] public type_enum type { get; set; }
        [ProtoMember(2)] public create_session create_session_data { get; set; }
        [ProtoMember(3)] public ping ping_data { get; set; }
        /// <summary>
        /// rtt_data is a bare double rather than a message class, so it reads 0 when unset instead
        /// of null.
        /// </summary>
        [ProtoMember(4)] public double rtt_data { get; set; }
        [ProtoMember(5)] public pang pang_data { get; set; }
        [ProtoMember(6)] public session_state session_state_data { get; set; }
        /// <summary>
        /// The user info request is a bare string at tag 7, while user_info_response_data at tag 8
        /// is a user_info_result message; by name they pair with types 9 and 10.
        /// </summary>
        [ProtoMember(7)] public string user_info_request_data { get; set; }
        [ProtoMember(8)] public user_info_result user_info_response_data { get; set; }
        /// <summary>
        /// protobuf-net adds decoded friend_info entries to this list, which starts empty, so a
        /// reply with no friends leaves it empty rather than null.
        /// </summary>
        [ProtoMember(9)] public List<friend_info> get_friend_response_data { get; set; } = new List<friend_info>();
        [ProtoMember(10)] public friend_online friend_online_data { get; set; }
        [ProtoMember(11)] public friends_activity friends_activity_data { get; set; }
        [ProtoMember(12)] public enter_game_queue_request enter_game_queue_request_data { get; set; }
        [ProtoMember(13)] public enter_game_queue_result enter_game_queue_response_data { get; set; }
        [ProtoMember(14)] public users_joined users_joined_data { get; set; }
        /// <summary>
        /// match_request_data (tag 15) and request_match_data (tag 16) are different classes; by
        /// name they pair with MATCH_REQUEST (21) and REQUEST_MATCH (20), the reverse of their tag
        /// order.
        /// </summary>
        [ProtoMember(15)] public match_request match_request_data { get; set; }
        [ProtoMember(16)] public request_match request_match_data { get; set; }
        [ProtoMember(17)] public game_starting game_starting_data { get; set; }
        /// <summary>
        /// From game_started_data to game_timeout_data, tags 18 to 28 sit 7 below GAME_STARTED (25)
        /// to GAME_TIMEOUT_EVENT (35).
        /// </summary>
        [ProtoMember(18)] public game_started game_started_data { get; set; }
        [ProtoMember(19)] public shot_taken shot_taken_data { get; set; }
        [ProtoMember(20)] public stop_moving stop_moving_data { get; set; }
        [ProtoMember(21)] public hole_completed hole_completed_data { get; set; }
        [ProtoMember(22)] public next_hole next_hole_data { get; set; }
        [ProtoMember(23)] public game_ended game_ended_data { get; set; }
        [ProtoMember(24)] public user_match_ended user_match_ended_data { get; set; }
        [ProtoMember(25)] public update_user_stats update_user_stats_data { get; set; }
        [ProtoMember(26)] public quit_game quit_game_data { get; set; }
        [ProtoMember(27)] public minimize_game minimize_game_data { get; set; }
        [ProtoMember(28)] public game_timeout_state game_timeout_data { get; set; }
        /// <summary>
        /// udp_handshake_field and the members at tags 40 to 45 end in _field rather than _data;
        /// only the tag numbers travel, so these names matter to C# alone.
        /// </summary>
        [ProtoMember(29)] public udp_handshake udp_handshake_field { get; set; }
        [ProtoMember(30)] public consume_perk_request consume_perk_request_data { get; set; }
        /// <summary>
        /// From here to tag 63 each type value is the tag plus 7, e.g.
        /// collect_free_bonus_request_data is tag 31 and COLLECT_FREE_BONUS_REQUEST is 38, while
        /// consume_perk_request_data is tag 30 against 36.
        /// </summary>
        [ProtoMember(31)] public collect_free_bonus_request collect_free_bonus_request_data { get; set; }
        [ProtoMember(32)] public collect_free_bonus_result collect_free_bonus_response_data { get; set; }
        [ProtoMember(33)] public purchase_product purchase_product_request_data { get; set; }
        [ProtoMember(34)] public purchase_product_result purchase_product_response_data { get; set; }
        [ProtoMember(35)] public upgrade_product upgrade_product_data { get; set; }
        [ProtoMember(36)] public upgrade_product_result upgrade_product_result_data { get; set; }
        [ProtoMember(37)] public validate_transaction validate_transaction_request_data { get; set; }
        [ProtoMember(38)] public validate_transaction_result validate_transaction_response_data { get; set; }
        [ProtoMember(39)] public shop_cards shop_card_data { get; set; }
        [ProtoMember(40)] public start_timed_bag_for_slot_request start_timed_bag_for_slot_request_field { get; set; }
        [ProtoMember(41)] public start_timed_bag_for_slot_response start_timed_bag_for_slot_response_field { get; set; }
        [ProtoMember(42)] public open_timed_bag_for_slot_request open_timed_bag_for_slot_request_field { get; set; }
        [ProtoMember(43)] public open_timed_bag_for_slot_response open_timed_bag_for_slot_response_field { get; set; }
        [ProtoMember(44)] public open_timed_bag_for_product_request open_timed_bag_for_product_request_field { get; set; }
        [ProtoMember(45)] public open_timed_bag_for_product_response open_timed_bag_for_product_response_field { get; set; }
        [ProtoMember(46)] public video_ads_reset_progressive_request video_ads_reset_progressive_request_data { get; set; }
        [ProtoMember(47)] public video_ads_reset_progressive_response video_ads_reset_progressive_response_data { get; set; }
        [ProtoMember(48)] public video_ads_response video_ads_response_data { get; set; }
        [ProtoMember(49)] public tutorial_shown tutorial_shown_data { get; set; }
        /// <summary>
        /// Equipped items go out as the same customization_info class that
        /// golf_player.equipped_items uses.
        /// </summary>
        [ProtoMember(50)] public customization_info update_equipped_items_data { get; set; }
        [ProtoMember(51)] public update_settings_request update_settings_request_data { get; set; }
        [ProtoMember(52)] public upgrade_guest upgrade_guest_request_data { get; set; }
        [ProtoMember(53)] public upgrade_guest_result upgrade_guest_response_data { get; set; }
        /// <summary>
        /// Referral rewards are plain strings, in a list that starts empty rather than null.
        /// </summary>
        [ProtoMember(54)] public List<string> reward_facebook_referrals_data { get; set; } = new List<string>();
        [ProtoMember(55)] public room_create room_create_data { get; set; }
        [ProtoMember(56)] public room_invite_request room_invite_request_data { get; set; }
        [ProtoMember(57)] public room_invite_response room_invite_response_data { get; set; }
        [ProtoMember(58)] public room_leave room_leave_data { get; set; }
        [ProtoMember(59)] public room_response room_response_data { get; set; }
        [ProtoMember(60)] public room_start_match_request room_start_match_request_data { get; set; }
        [ProtoMember(61)] public room_start_match_response room_start_match_response_data { get; set; }
        [ProtoMember(62)] public room_status_changed room_status_changed_data { get; set; }
        [ProtoMember(63)] public room_chat_message room_chat_message_data { get; set; }
        [ProtoMember(64)] public chat_message_notification chat_message_notification_data { get; set; }
        [ProtoMember(65)] public ownership_info ownership_info_data { get; set; }

        /// <summary>
        /// Values run from 1 to 73 with none for 8. They travel as integers, so a new kind needs a
        /// number not taken here, agreed with the other side.
        /// </summary>
        public enum type_enum
        {
            ET_CREATE_SESSION = 1,
            SESSION_STATE = 2,
            PING_R = 3,
            PANG = 4,
            ET_UDP_HADSHAKE_TOKEN_REQUEST = 5,
            UDP_HANDSHAKE = 6,
            ET_PANG = 7,
            USER_INFO_REQUEST = 9,
            USER_INFO_RESULT = 10,
            ET_PING = 11,
            GET_FRIENDS = 12,
            GET_FRIENDS_RESPONSE = 13,
            FRIEND_ONLINE = 14,
            FRIENDS_ACTIVITY = 15,
            ENTER_GAME_QUEUE_REQUEST = 16,
            ENTER_GAME_QUEUE_RESULT = 17,
            /// <summary>
            /// No req member is named after LEAVE_GAME_QUEUE, nor after MATCH_REQUEST_DECLINED or
            /// FIELD_READY below.
            /// </summary>
            LEAVE_GAME_QUEUE = 18,
            USERS_JOINED = 19,
            REQUEST_MATCH = 20,
            MATCH_REQUEST = 21,
            MATCH_REQUEST_DECLINED = 22,
            GAME_STARTING = 23,
            FIELD_READY = 24,
            GAME_STARTED = 25,
            SHOT_TAKEN = 26,
            STOP_MOVING = 27,
            HOLE_COMPLETED = 28,
            NEXT_HOLE = 29,
            GAME_ENDED = 30,
            USER_MATCH_ENDED = 31,
            UPDATE_USER_STATS = 32,
            QUIT_GAME_EVENT = 33,
            MINIMIZE_GAME = 34,
            GAME_TIMEOUT_EVENT = 35,
            CONSUME_PERK_REQUEST = 36,
            CONSUME_PERK_RESPONSE = 37,
            COLLECT_FREE_BONUS_REQUEST = 38,
            COLLECT_FREE_BONUS_RESPONSE = 39,
            PURCHASE_PRODUCT_REQUEST = 40,
            PURCHASE_PRODUCT_RESPONSE = 41,
            UPGRADE_PRODUCT = 42,
            UPGRADE_PRODUCT_RESULT = 43,
            VALIDATE_TRANSACTION = 44,
            VALIDATE_TRANSACTION_RESULT = 45,
            SHOP_CARDS = 46,
            START_TIMED_BAG_FOR_SLOT_REQUEST = 47,
            START_TIMED_BAG_FOR_SLOT_RESPONSE = 48,
            OPEN_TIMED_BAG_FOR_SLOT_REQUEST = 49,
            OPEN_TIMED_BAG_FOR_SLOT_RESPONSE = 50,
            OPEN_TIMED_BAG_FOR_PRODUCT_REQUEST = 51,
            OPEN_TIMED_BAG_FOR_PRODUCT_RESPONSE = 52,
            VIDEO_ADS_RESET_PROGRESSIVE_REQUEST = 53,
            VIDEO_ADS_RESET_PROGRESSIVE_RESPONSE = 54,
            VIDEO_ADS_RESPONSE = 55,
            TUTORIAL_SHOWN = 56,
            UPDATE_EQUIPPED_ITEMS = 57,
            UPDATE_SETTINGS_REQUEST = 58,
            UPGRADE_GUEST_REQUEST = 59,
            UPGRADE_GUEST_RESPONSE = 60,
            REWARD_FACEBOOK_REFERRALS_REQUEST = 61,
            ROOM_CREATE = 62,
            ROOM_INVITE_REQUEST = 63,
            ROOM_INVITE_RESPONSE = 64,
            ROOM_LEAVE = 65,
            ROOM_RESPONSE = 66,
            ROOM_START_MATCH_REQUEST = 67,
            ROOM_START_MATCH_RESPONSE = 68,
            ROOM_STATUS_CHANGED = 69,
            ROOM_CHAT_MESSAGE = 70,
            CHAT_MESSAGE = 71,
            CHANGE_OWNERSHIP = 72,
            /// <summary>
            /// ET_MOVE, at 73, is the highest value, and no req member is named after it.
            /// </summary>
            ET_MOVE = 73
        }
    }
}
