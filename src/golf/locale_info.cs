/*
 * Protobuf locale given as a language code and a region code.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class locale_info
    {
        [ProtoMember(1)] public string language_code { get; set; }
        [ProtoMember(2)] public string region_code { get; set; }
    }
}
