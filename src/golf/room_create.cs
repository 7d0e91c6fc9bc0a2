/*
 * Empty protobuf-net message: it has no members, so it encodes to zero bytes.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class room_create
    {
    }
}
