/*
 * Protobuf-net request carrying a list of setting pairs, empty rather than null by default.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class update_settings_request
    {
        [ProtoMember(1)] public List<setting> settings { get; set; } = new List<setting>();
    }
}
