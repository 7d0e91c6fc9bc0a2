/*
 * Protobuf-net message of two strings, a version and a cluster name.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class server_props
    {
        [ProtoMember(1)] public string version { get; set; }
        [ProtoMember(2)] public string cluster { get; set; }
    }
}
