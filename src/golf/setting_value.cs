/*
 * Protobuf-net wrapper around one bool; false is not written to the wire.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class setting_value
    {
        [ProtoMember(1)] public bool bool_value { get; set; }
    }
}
