/*
 * Protobuf-net request naming a placement; NONE is zero, so an omitted placement reads back as
 * NONE.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class video_ads_reset_progressive_request
    {
        [ProtoMember(1)] public placement_id placement { get; set; }

        public enum placement_id
        {
            NONE = 0,
            PROGRESSIVE_REWARD_VIDEO = 1
        }
    }
}
