/*
 * Protobuf request naming a user id and a tier id.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class match_request
    {
        [ProtoMember(1)] public string user_id { get; set; }
        [ProtoMember(2)] public int tier_id { get; set; }
    }
}
