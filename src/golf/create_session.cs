/*
 * Protobuf login message: realm picks anonymous or Facebook sign-in, and the other fields carry
 * credentials, device and client data, locale and login context.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class create_session
    {
        /// <summary>
        /// cc_anonymous is 0, so an unset realm reads as anonymous.
        /// </summary>
        [ProtoMember(1)] public realm_enum realm { get; set; }
        [ProtoMember(2)] public string push_notification_token { get; set; }
        [ProtoMember(3)] public string authentication_token { get; set; }
        [ProtoMember(4)] public string username { get; set; }
        [ProtoMember(5)] public string password { get; set; }
        [ProtoMember(6)] public int client_version { get; set; }
        [ProtoMember(7)] public uint client_timestamp { get; set; }
        /// <summary>
        /// device_platform is a plain int; enums.DEVICE_PLATFORM gives 0 for Android and 1 for iOS.
        /// </summary>
        [ProtoMember(8)] public int device_platform { get; set; }
        [ProtoMember(9)] public string openuid { get; set; }
        [ProtoMember(10)] public string device_name { get; set; }
        [ProtoMember(11)] public string iad { get; set; }
        [ProtoMember(12)] public locale_info locale { get; set; }
        [ProtoMember(13)] public login_context context { get; set; }

        public enum realm_enum
        {
            cc_anonymous = 0,
            FACEBOOK = 1
        }
    }
}
