/*
 * Protobuf description of a free bonus: its kind, an amount and the seconds left, with FREE_COINS
 * as kind 0.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class free_bonus
    {
        [ProtoMember(1)] public game_type_enum type { get; set; }
        [ProtoMember(2)] public int amount { get; set; }
        [ProtoMember(3)] public int seconds_left { get; set; }

        public enum game_type_enum
        {
            FREE_COINS = 0,
            CHEST = 1
        }
    }
}
