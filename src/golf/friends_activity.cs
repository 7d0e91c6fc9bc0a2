/*
 * Protobuf batch of friend activity: online-state notices and challenges, each in a list that
 * starts empty rather than null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace golf
{
    [ProtoContract]
    public class friends_activity
    {
        [ProtoMember(1)] public List<friend_online> friend_online_activity_data { get; set; } = new List<friend_online>();
        [ProtoMember(2)] public List<friend_challenge> friend_challenge_activity_data { get; set; } = new List<friend_challenge>();
    }
}
