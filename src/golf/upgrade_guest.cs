/*
 * Protobuf-net message carrying one string, a Facebook token.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class upgrade_guest
    {
        [ProtoMember(1)] public string facebook_token { get; set; }
    }
}
