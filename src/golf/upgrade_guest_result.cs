/*
 * Protobuf-net result of OK or ERROR; OK is zero, so it is not written.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class upgrade_guest_result
    {
        [ProtoMember(1)] public result_enum result { get; set; }

        public enum result_enum
        {
            OK = 0,
            ERROR = 1
        }
    }
}
