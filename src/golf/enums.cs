/*
 * Protobuf container of platform codes: 0 is Android, 1 is iOS.
 */
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class enums
    {
        public enum DEVICE_PLATFORM
        {
            DEVICE_PLATFORM_ANDROID = 0,
            DEVICE_PLATFORM_IOS = 1
        }
    }
}
