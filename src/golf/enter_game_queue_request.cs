/*
 * Protobuf request to enter the game queue: tier, rematch, challenge and cash conversion flags,
 * game type and player customization. An unset game_type reads as STANDARD (0).
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class enter_game_queue_request
    {
        [ProtoMember(1)] public int tier_id { get; set; }
        [ProtoMember(2)] public bool is_rematch { get; set; }
        [ProtoMember(3)] public bool is_challenge { get; set; }
        [ProtoMember(4)] public bool use_cash_conversion { get; set; }
        [ProtoMember(5)] public game_type_enum game_type { get; set; }
        [ProtoMember(6)] public golf_player player_customization { get; set; }

        public enum game_type_enum
        {
            STANDARD = 0,
            RUSH = 1
        }
    }
}
