/*
 * Protobuf-net handshake of a token, an IP address string and an int port.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class udp_handshake
    {
        [ProtoMember(1)] public string token { get; set; }
        [ProtoMember(2)] public string ipAddress { get; set; }
        [ProtoMember(3)] public int port { get; set; }
    }
}
