/*
 * Protobuf timeout state with two switches: whether the timer is enabled and whether the game is
 * paused. Value 0 means ENABLED and RESUMED.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class game_timeout_state
    {
        [ProtoMember(1)] public time_enum timer_state { get; set; }
        [ProtoMember(2)] public game_state_enum game_state { get; set; }

        public enum time_enum
        {
            ENABLED = 0,
            DISABLED = 1
        }

        public enum game_state_enum
        {
            RESUMED = 0,
            PAUSED = 1
        }
    }
}
