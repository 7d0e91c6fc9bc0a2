/*
 * Protobuf-net lookup result of SUCCESS or NOT_FOUND, plus user_data that stays null when not
 * sent.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class user_info_result
    {
        [ProtoMember(1)] public result_enum result { get; set; }
        [ProtoMember(2)] public user_data user_data { get; set; }

        public enum result_enum
        {
            SUCCESS = 0,
            NOT_FOUND = 1
        }
    }
}
