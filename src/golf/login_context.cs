/*
 * Protobuf description of how the app was entered: a default or notification entry, the
 * notification kind and an entry point string. Unset enums read as ENTRY_DEFAULT and
 * NOTIFICATION_TYPE_MARKETING.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class login_context
    {
        [ProtoMember(1)] public type_entry entry { get; set; }
        [ProtoMember(2)] public notification_type type { get; set; }
        [ProtoMember(3)] public string entry_point { get; set; }

        public enum type_entry
        {
            ENTRY_DEFAULT = 0,
            ENTRY_NOTIFICATION = 1
        }

        public enum notification_type
        {
            NOTIFICATION_TYPE_MARKETING = 0,
            NOTIFICATION_TYPE_REWARD = 1
        }
    }
}
