/*
 * Queues friend-challenge requests (room invites and room match starts) and passes them one at a
 * time to NotificationsManager as toasts. New requests go straight into the pending list. Requests
 * postponed during a match wait in a second list until OnMatchFinished moves them to the pending
 * list and flags them as postponed. ShowChallengeToast removes at most one entry per call, and
 * only while no reward, matchmaking or login page is active, so each further entry needs another
 * call.
 */
using GolfNotification;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChallengesNotifications
{
  /// <summary>
  /// Pairs a request with whether it came back from the postponed list; both values are fixed at
  /// construction.
  /// </summary>
  public class ChallengeNotification
  {
    public ChallengeNotification( FriendsChallengesRequestData request, bool wasPostponed )
    {
      Request = request;
      WasPostponed = wasPostponed;
    }

    public FriendsChallengesRequestData Request { get; private set; }
    public bool WasPostponed { get; private set; }
  }

  /// <summary>
  /// First-in, first-out queue: entries are appended at the end and taken from index 0.
  /// </summary>
  private List<ChallengeNotification> notifications = new List<ChallengeNotification>();
  /// <summary>
  /// Holds the raw requests; OnMatchFinished wraps them into ChallengeNotification entries.
  /// </summary>
  private List<FriendsChallengesRequestData> postponedNotifications = new List<FriendsChallengesRequestData>();

  // METHODS

  public void Clear()
  {
    notifications.Clear();
    postponedNotifications.Clear();
  }

  public void AddRoomInvite( RoomInviteData roomInviteData )
  {
    var request = new FriendsChallengesRequestData
    {
      RequestType = FriendsChallengesRequestData.Type.RoomInvite,
      RoomId = roomInviteData.RoomId,
      HostId = roomInviteData.HostId,
      SenderId = roomInviteData.UserId
    };
    notifications.Add( new ChallengeNotification( request, wasPostponed: false ) );
  }

  public void AddRoomMatchStart( string roomId, string senderId )
  {
    var request = new FriendsChallengesRequestData
    {
      RequestType = FriendsChallengesRequestData.Type.RoomMatchStart,
      RoomId = roomId,
      HostId = FriendsManager.Instance.Challenges.RoomHostId,
      SenderId = senderId
    };
    notifications.Add( new ChallengeNotification( request, wasPostponed: false ) );
  }

  public void ShowChallengeToast()
  {
    // When blocked, nothing is dequeued, so the entry stays first in line for a later call.
    if( !CanShowToast() )
    {
      return;
    }

    if( notifications.Count <= 0 )
    {
      return;
    }

    ChallengeNotification notification = notifications[ 0 ];
    notifications.RemoveAt( 0 );
    NotificationsManager.Instance.EnqueueNotification( new FriendChallengeNotifData( notification.Request, notification.WasPostponed, priority: 5, alert: -1f ) );
  }

  private static bool CanShowToast()
  {
    return !UIManager.Instance.Get<UIRewardPage>().gameObject.activeInHierarchy &&
        !UIManager.Instance.Get<UIMatchmaking>().gameObject.activeInHierarchy &&
        !UIManager.Instance.Get<UILoginPage>().gameObject.activeInHierarchy;
  }

  public void OnPostponed( FriendsChallengesRequestData notification )
  {
    postponedNotifications.Add( notification );
  }

  /// <summary>
  /// Postponed requests go after those already pending: pending A, B plus postponed C gives the
  /// order A, B, C.
  /// </summary>
  public void OnMatchFinished()
  {
    int numNotifications = postponedNotifications.Count;
    for( int i = 0; i < numNotifications; i++ )
    {
      notifications.Add( new ChallengeNotification( postponedNotifications[ i ], wasPostponed: true ) );
    }
    postponedNotifications.Clear();
  }
}
