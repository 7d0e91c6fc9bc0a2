/*
 * Protobuf-net snapshot of a room: its ids, tier, countdown, status and three lists of user ids.
 */
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class room_status_changed
    {
        [ProtoMember(1)] public string room_pid { get; set; }
        [ProtoMember(2)] public string host_id { get; set; }
        /// <summary>
        /// DefaultValue(-1) and the initializer go together: protobuf-net skips writing -1, and an
        /// absent tag then reads back as -1 from the initializer instead of 0.
        /// </summary>
        [ProtoMember(3), DefaultValue(-1)] public int tier_id { get; set; } = -1;
        [ProtoMember(4)] public int countdown { get; set; }
        [ProtoMember(5)] public status_enum room_status { get; set; }
        /// <summary>
        /// The lists start empty, so a tag with no users deserializes to an empty list, not null.
        /// </summary>
        [ProtoMember(6)] public List<string> joined_users { get; set; } = new List<string>();
        [ProtoMember(7)] public List<string> invited_users { get; set; } = new List<string>();
        [ProtoMember(8)] public List<string> playing_users { get; set; } = new List<string>();

        public enum status_enum
        {
            NONE = 0,
            CREATING = 1,
            WAITING_FOR_MATCH = 2,
            STARTING = 3,
            PLAYING = 4,
            CANCELED = 5
        }
    }
}
