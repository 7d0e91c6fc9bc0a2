/*
 * Protobuf lists of equipped ball item ids and club ids; both start empty rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class customization_info
    {
        [ProtoMember(1)] public List<int> ball_items { get; set; } = new List<int>();
        [ProtoMember(2)] public List<int> clubs { get; set; } = new List<int>();
    }
}
