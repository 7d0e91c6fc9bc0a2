/*
 * Protobuf-net name and value pair: a setting_enum key and a setting_value holding its bool.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class setting
    {
        [ProtoMember(1)] public setting_enum name { get; set; }
        [ProtoMember(2)] public setting_value value { get; set; }

        public enum setting_enum
        {
            DO_NOT_DISTURB = 0,
            TURN_OFF_INCOMING_EVENTS = 1
        }
    }
}
