/*
 * Protobuf reply holding one result code; OK is 0, so an unset result reads as success.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class enter_game_queue_result
    {
        [ProtoMember(1)] public result_enum result { get; set; }

        public enum result_enum
        {
            OK = 0,
            INSUFFICIENT_FUNDS = 1,
            ERROR = 2
        }
    }
}
