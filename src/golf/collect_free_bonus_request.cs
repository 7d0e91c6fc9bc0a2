/*
 * Protobuf request naming which free bonus kind to collect; a type left unset reads as FREE_COINS
 * (0).
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class collect_free_bonus_request
    {
        [ProtoMember(1)] public game_type_enum type { get; set; }

        public enum game_type_enum
        {
            FREE_COINS = 0,
            CHEST = 1
        }
    }
}
