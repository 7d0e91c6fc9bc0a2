/*
 * Protobuf-net wrapper around one video_progressive_reward_data message, null when absent.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class video_ads_data
    {
        [ProtoMember(1)] public video_progressive_reward_data video_progressive_reward_data { get; set; }
    }
}
