/*
 * Protobuf-net vector of three floats, x, y and z on tags 1 to 3.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class vector
    {
        [ProtoMember(1)] public float x { get; set; }
        [ProtoMember(2)] public float y { get; set; }
        [ProtoMember(3)] public float z { get; set; }
    }
}
