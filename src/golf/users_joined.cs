/*
 * Protobuf-net message holding one list of user id strings.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class users_joined
    {
        [ProtoMember(1)] public List<string> users_queue { get; set; } = new List<string>();
    }
}
