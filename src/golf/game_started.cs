/*
 * Protobuf start signal carrying a countdown as a 32-bit float.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class game_started
    {
        [ProtoMember(1)] public float countdown { get; set; }
    }
}
