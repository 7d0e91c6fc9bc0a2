/*
 * Protobuf message carrying an A/B test id and a test group name.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class abtest_registration
    {
        [ProtoMember(1)] public string test_id { get; set; }
        [ProtoMember(2)] public string test_group { get; set; }
    }
}
