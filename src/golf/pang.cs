/*
 * Protobuf message carrying only an int id, the payload type of req.pang_data.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class pang
    {
        [ProtoMember(1)] public int id { get; set; }
    }
}
