/*
 * Protobuf-net reply of placement, result and video_ads_data; here the placement enum has the
 * single value progressive, numbered 0 like NONE in the reset messages.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class video_ads_response
    {
        [ProtoMember(1)] public placement_id placement { get; set; }
        [ProtoMember(2)] public video_result_id result { get; set; }
        [ProtoMember(3)] public video_ads_data video_ads_data { get; set; }

        public enum placement_id
        {
            progressive = 0
        }

        public enum video_result_id
        {
            OK = 0,
            ERROR = 1
        }
    }
}
