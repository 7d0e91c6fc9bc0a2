/*
 * Protobuf-net token tagged by subsystem; the enum has only AD = 0, the default, so that tag is
 * never written.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class subsystem_auth_token
    {
        [ProtoMember(1)] public subsystem_type type { get; set; }
        [ProtoMember(2)] public string token { get; set; }

        public enum subsystem_type
        {
            AD = 0
        }
    }
}
