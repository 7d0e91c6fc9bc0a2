/*
 * Sends room tier changes and applies room status updates from the server to the friend-challenge
 * state. Receive acts only while a room is held, then updates match status, host, tier, countdown,
 * joined and invited users and playing users in that order, each only when its field carries a
 * value. Playing users are always pushed, as an empty list when the field is null.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using golf;

public class OnRoomStatusChanged : BaseCallbackHandler
{
    public OnRoomStatusChanged() {
        RegisterEvent(req.type_enum.ROOM_STATUS_CHANGED, Receive);
    }

    public static void SendTier(string roomId, int tierId)
    {
        // Only the room id and tier are set here; status, host and user lists are not filled in.
        room_status_changed tierChanged = new room_status_changed
        {
            room_pid = roomId,
            tier_id = tierId
        };

        req request = new req();
        request.type = req.type_enum.ROOM_STATUS_CHANGED;
        request.room_status_changed_data = tierChanged;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, request);
    }

    private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        room_status_changed data = e.response.room_status_changed_data;

        string roomId = data.room_pid;

        // When the challenges state holds no room, the update is dropped before any change is
        // made.
        if (!FriendsManager.Instance.Challenges.HasRoom)
        {
            return;
        }

        // A CANCELED status does not update the match status; the remaining fields are still
        // applied.
        if (data.room_status != room_status_changed.status_enum.CANCELED)
        {
            UpdateRoomStatus(roomId, data.room_status);
        }

        if (!string.IsNullOrEmpty(data.host_id))
        {
            string previousHostId = FriendsManager.Instance.Challenges.RoomHostId;

            FriendsManager.Instance.Challenges.UpdateHostId(data.host_id);

            // The notification fires only when the host really changed, e.g. previous "u1" and new
            // "u2"; a repeat of the same host id stays silent.
            if (!FriendsManager.Instance.Challenges.RoomHostId.Equals(previousHostId))
            {
                GolfNotification.NotificationsManager.Instance.EnqueueNotification(new GolfNotification.FriendChallengeHostChangedNotifData(previousHostId, 5, 2f));
            }
        }

        // A tier of 0 is applied; negative values are skipped.
        if(data.tier_id >= 0)
        {
            FriendsManager.Instance.Challenges.UpdateTierId(data.tier_id);
        }
            
        // Zero or negative countdowns leave the match request timer untouched.
        if (data.countdown > 0)
        {
            FriendsManager.Instance.Challenges.UpdateMatchRequestTimer(data.countdown);
        }

        UpdateUsersStatus(data);

        UpdatePlayingUsers(data);
    }

    private void UpdateRoomStatus(string roomId, room_status_changed.status_enum status_enum)
    {
        FriendsManager.Instance.Challenges.UpdateMatchStatus(roomId, status_enum);
	}

    private static void UpdateUsersStatus(room_status_changed data)
    {
        List<string> joinedUsers = new List<string>();
        if (data.joined_users != null)
        {
            joinedUsers = data.joined_users;
        }
        List<string> invitedUsers = new List<string>();
        if(data.invited_users != null)
        {
            invitedUsers = data.invited_users;
        }

        // Joined and invited lists are passed on only when at least one is non-empty; a message
        // with neither makes no UpdateUsersStatus call.
        if(joinedUsers.Count > 0 || invitedUsers.Count > 0)
        {
            FriendsManager.Instance.Challenges.UpdateUsersStatus(joinedUsers, invitedUsers);
        }
    }

    private static void UpdatePlayingUsers(room_status_changed data)
    {
        List<string> playingUsers = new List<string>();
        if (data.playing_users != null)
        {
            playingUsers = data.playing_users;
        }

        FriendsManager.Instance.Challenges.UpdatePlayingUsers(playingUsers);
    }
}
