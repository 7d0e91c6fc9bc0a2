/*
 * Protobuf announcement of a match about to begin: metadata, match ids, a maximum round-trip time,
 * players, sudden death time, an environment number, and the hole order, which protobuf keeps as
 * sent.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class game_starting
    {
        [ProtoMember(1)] public game_metadata game_metadata { get; set; }
        [ProtoMember(2)] public string match_id { get; set; }
        [ProtoMember(3)] public uint player_match_id { get; set; }
        [ProtoMember(4)] public float max_rtt { get; set; }
        [ProtoMember(5)] public List<golf_player> players { get; set; } = new List<golf_player>();
        [ProtoMember(6)] public int sudden_death_time { get; set; }
        [ProtoMember(7)] public int environment { get; set; }
        [ProtoMember(8)] public List<int> holes_sequence { get; set; } = new List<int>();
    }
}
