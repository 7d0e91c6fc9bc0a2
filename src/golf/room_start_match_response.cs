/*
 * Protobuf-net answer of an accept flag, then customization, session id and client version on tags
 * one lower than in room_start_match_request.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class room_start_match_response
    {
        [ProtoMember(1)] public bool accept { get; set; }
        [ProtoMember(2)] public golf_player player_customization { get; set; }
        [ProtoMember(3)] public ulong session_id { get; set; }
        [ProtoMember(4)] public int client_version { get; set; }
    }
}
