/*
 * Protobuf-net message with the same shape and tags as tutorial_data: an index and a completed
 * state list.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class tutorial_shown
    {
        [ProtoMember(1)] public int index { get; set; }
        [ProtoMember(2)] public List<int> completed_states { get; set; } = new List<int>();
    }
}
