/*
 * Protobuf-net message naming a user and room, with a nested golf_player customization, a 64-bit
 * session id and a client version.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class room_start_match_request
    {
        [ProtoMember(1)] public string user_id { get; set; }
        [ProtoMember(2)] public string room_pid { get; set; }
        [ProtoMember(3)] public golf_player player_customization { get; set; }
        [ProtoMember(4)] public ulong session_id { get; set; }
        [ProtoMember(5)] public int client_version { get; set; }
    }
}
