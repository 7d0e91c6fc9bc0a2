/*
 * Holds the client side of one friend challenge room: its seats, tier, match status, the users
 * currently in a match, one chat message per user and a match-request deadline. Local actions such
 * as Challenge, SendChangeTier, RespondToRoomInvite, RequestRoomMatchStart and LeaveCurrentRoom
 * send requests through the OnRoom* senders. The Update* methods apply server updates and raise
 * the public delegates so listeners can redraw. Clear resets all state and raises
 * OnMatchStatusChanged with NONE; it runs on construction, on a new session state and after
 * leaving. Members that read room directly, such as RoomHostId, RoomId and UpdateHostId, need a
 * room to exist.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendsChallenges
{
  public const int NUM_SEATS_PER_ROOM = 6;

  /// <summary>
  /// Listener signatures; each delegate field below is invoked only when it is non-null.
  /// </summary>
  public delegate void UpdateUsersStatusDelegate( List<Seat> usersStatus );
  public delegate void UpdateTierIdDelegate( ChallengeTierInfo tierInfo );
  public delegate void UpdateMatchStatusDelegate( golf.room_status_changed.status_enum status );
  public delegate void UpdateHostIdDelegate( string hostId );
  public delegate void UpdatePlayingUsersDelegate( List<string> users );
  public delegate void UpdateStartMatchAbortedDelegate( bool isHost );
  /// <summary>
  /// Built by ConvertTierIdToInfo from the tier configuration for a tier id.
  /// </summary>
  public struct ChallengeTierInfo
  {
    public int tierIndex;
    public GameManager.GameplayTypes gameMode;
  }

  public UpdateUsersStatusDelegate OnUsersStatusUpdated;
  public UpdateTierIdDelegate OnTierIdUpdated;
  public UpdateMatchStatusDelegate OnMatchStatusChanged;
  public UpdateHostIdDelegate OnHostIdUpdated;
  public UpdatePlayingUsersDelegate OnPlayingUsersUpdated;
  public UpdateStartMatchAbortedDelegate OnStartMatchAborted;

  Room room;
  List<string> playingUsers;
  List<ChatManager.ChatMessageInfo> chatMessages;
  /// <summary>
  /// Starts at 1 after Clear and on room creation; RespondToRoomInvite also falls back to 1.
  /// </summary>
  int tierId;
  golf.room_status_changed.status_enum matchStatus;
  /// <summary>
  /// -1 means no pending match request; otherwise it is an absolute deadline on the native realtime
  /// clock, in seconds.
  /// </summary>
  float matchTimeOut;
  CustomLogger logger;
  /// <summary>
  /// Set by RespondToRoomMatchStart and consumed by the next UpdateMatchStatus call.
  /// </summary>
  bool choseToPlayMatch;

  public bool HasRoom { get { return room != null; } }
  public string RoomHostId { get { return room.HostId; } }
  public string RoomId { get { return room.RoomId; } }
  /// <summary>
  /// Returns the room's own seat list, so later seat changes show up in the list callers already
  /// hold.
  /// </summary>
  public List<Seat> RoomSeats { get { return room.GetSeatsStatus(); } }

  public FriendsChallenges()
  {
    logger = new CustomLogger( RichTextTag.AddRichTextTags( "FriendsChallenges: " , RichTextTag.Bold(), RichTextTag.Color( Color.cyan ) ), Color.red );
    Clear();
  }

  public void OnSessionStateReceived()
  {
    Clear();
    // Clear has just set room to null, so listeners receive an empty seat list.
    NotifyUserStatusUpdated();
  }

  public void Clear()
  {
    // Emptying the room's seats first also empties any seat list already handed out through
    // RoomSeats or OnUsersStatusUpdated.
    if( room != null )
      room.Clear();

    room = null;

    // Emptying the lists in place keeps lists already returned by GetPlayingUsers and
    // GetChatMessages in step with the reset.
    if( playingUsers != null )
      playingUsers.Clear();
    else
      playingUsers = new List<string>();

    if( chatMessages != null )
      chatMessages.Clear();
    else
      chatMessages = new List<ChatManager.ChatMessageInfo>();

    ResetMatchRequestTimer();
    tierId = 1;
    matchStatus = golf.room_status_changed.status_enum.NONE;
    choseToPlayMatch = false;
    if( OnMatchStatusChanged != null )
    {
      OnMatchStatusChanged.Invoke( matchStatus );
    }
  }


  public void Challenge( string userId )
  {
    Log( "Challenge - userId: " + userId + " - HasRoom: " + HasRoom );

    // Without a room, one is created asynchronously and the invite is sent from its callback;
    // otherwise the user is invited into the existing room.
    if( !HasRoom )
      CreateRoomAndInvite( userId );
    else
      InviteUser( userId );
  }

  public void SendChangeTier( int tierId )
  {
    // Sending the same tier again does nothing; the local value changes before any server
    // confirmation.
    if( tierId == this.tierId )
      return;

    this.tierId = tierId;
    Log( "SendChangeTier - tierId: " + tierId );
    OnRoomStatusChanged.SendTier( room.RoomId, tierId );
  }

  public int GetCurrentTierId()
  {
    return tierId;
  }

  public ChallengeTierInfo GetCurrentTierInfo()
  {
    return ConvertTierIdToInfo( tierId );
  }

  public golf.room_status_changed.status_enum GetCurrentMatchStatus()
  {
    return matchStatus;
  }

  public bool IsHostAndWaitingForMatch()
  {
    return room != null && room.HostId == PlayerData.Instance.CoreDetails.Id && matchStatus == golf.room_status_changed.status_enum.WAITING_FOR_MATCH;
  }

  public float GetMatchRequestTimeOut()
  {
    // Without a room any stored deadline is dropped, so the result is -1.
    if( room == null )
      ResetMatchRequestTimer();

    return matchTimeOut;
  }

  public List<string> GetPlayingUsers()
  {
    return playingUsers;
  }

  public List<ChatManager.ChatMessageInfo> GetChatMessages()
  {
    return chatMessages;
  }

  private void CreateRoomAndInvite( string userId )
  {
    Log( "CreateRoomAndInvite - userId: " + userId);
    tierId = 1;
    // CREATING is set locally without raising OnMatchStatusChanged.
    matchStatus = golf.room_status_changed.status_enum.CREATING;
    ResetMatchRequestTimer();

    OnRoomCreate.Send( ( bool isSuccess, string roomId ) =>
    {
      Log( "CreateRoomAndInvite - CALLBACK - userId: " + userId + " - isSuccess: " + isSuccess + " - roomId: " + roomId );
      if( isSuccess )
      {
        // The local player becomes host and takes the first, occupied seat.
        room = new Room( roomId, PlayerData.Instance.Id );
        InviteUser( userId );
      }
      else
      {
        // On failure the social page's controls come back if the room page is showing, then a
        // server error message appears.
        if( UIManager.Instance.IsActiveInScene<UIRoomPage>() )
        {
          UIManager.Instance.Show<UISocialPage>().ToggleBackButton( false );
          UIManager.Instance.Show<UIFooter>();
        }

        UIManager.Instance.Show<UIFeedbackMessage>().Setup( "purchase_server_error", true );
      }
    } );
  }

  private void InviteUser( string userId )
  {
    Log( "InviteUser - userId: " + userId );

    // Only the host can invite; any other caller returns silently.
    if( room == null || room.HostId != PlayerData.Instance.Id )
      return;

    // The reserved seat is added locally before the server answers.
    room.OnUserInvited( userId );
    OnRoomInviteRequest.Send( room.RoomId, room.HostId, userId );

    NotifyUserStatusUpdated();
  }

  public void UpdateHostId( string hostId )
  {
    room.UpdateHostId( hostId );

    NotifyUserStatusUpdated();
    NotifyHostIdUpdated();
  }

  private void NotifyHostIdUpdated()
  {
    if( OnHostIdUpdated != null )
      OnHostIdUpdated.Invoke( room.HostId );
  }

  public void UpdateTierId( int tierId )
  {
    this.tierId = tierId;
    if( OnTierIdUpdated != null )
      OnTierIdUpdated.Invoke( GetCurrentTierInfo() );
  }

  public void UpdateUsersStatus( List<string> joinedUsers, List<string> invitedUsers )
  {
    Log( "UpdateUsersStatus" );

    room.UpdateUsersStatus( joinedUsers, invitedUsers );
    // The room's seats are updated first, so FilterChatMessages checks chat senders against the
    // new seat states.
    EvaluateMissingUsersDetails( joinedUsers, invitedUsers );
    NotifyUserStatusUpdated();
    FilterChatMessages();
  }

  private void EvaluateMissingUsersDetails( List<string> joinedUsers, List<string> invitedUsers )
  {
    // The lists are combined into a copy, so the caller's joinedUsers list is not changed.
    List<string> combinedUsers = new List<string>( joinedUsers );
    combinedUsers.AddRange( invitedUsers );
    List<string> missingUserDetailsList = StrangerUsersManager.Instance.GetUsersWithMissingDetails( combinedUsers );

    if( missingUserDetailsList.Count > 0 )
    {
      // NotifyUserStatusUpdated is passed as the callback, so listeners redraw once the missing
      // details arrive.
      StrangerUsersManager.Instance.RequestDetailsForUsers( missingUserDetailsList, NotifyUserStatusUpdated );
    }
  }

  private void NotifyUserStatusUpdated()
  {
    if( OnUsersStatusUpdated != null )
    {
      List<Seat> seats = new List<Seat>();
      if( room != null )
        seats = room.GetSeatsStatus();

      OnUsersStatusUpdated.Invoke( seats );
    }
  }

  public void UpdatePlayingUsers( List<string> users )
  {
    // Stores the caller's list itself, replacing the list that GetPlayingUsers returned before.
    playingUsers = users;
    FilterChatMessages();

    if( OnPlayingUsersUpdated != null )
    {
      OnPlayingUsersUpdated.Invoke( playingUsers );
    }
  }

  public void UpdateMatchStatus( string roomId, golf.room_status_changed.status_enum status )
  {
    Log( "UpdateMatchStatus: " + status + " , roomId: " + roomId );

    // Status updates for any other room id are ignored.
    if( roomId != room.RoomId )
      return;

    if( matchStatus != status )
    {
      matchStatus = status;
      if( OnMatchStatusChanged != null )
        OnMatchStatusChanged.Invoke( status );

      // A player who accepted the start request enters matchmaking when the status becomes
      // STARTING.
      if( matchStatus == golf.room_status_changed.status_enum.STARTING
        && choseToPlayMatch )
      {
        StartMatch();
      }
    }

    // Reset even when the status did not change, so an acceptance applies only to the next status
    // update.
    choseToPlayMatch = false;
  }

  public void UpdateMatchRequestTimer( int timer )
  {
    Log( "UpdateMatchRequestTimer - timer: " + timer + " RTT: " + GolfNetworkManager.Instance.GetRawRTT() );
    // The timer and RTT are treated as milliseconds: a timer of 10000 with an RTT of 200 gives a
    // deadline 9.8 s after now.
    matchTimeOut = PluginsUtils.GetNativeRealtimeSinceStartup() + ( timer - GolfNetworkManager.Instance.GetRawRTT() ) * 0.001f;
    FriendsManager.Instance.OnRoomStartMatchReceived( room.RoomId, room.HostId );
  }

  private void ResetMatchRequestTimer()
  {
    matchTimeOut = -1;
  }

  public void RespondToRoomInvite( RoomInviteData roomInviteData, bool accept, int tierId )
  {
    Log( "RespondToRoomInvite - accept: " + accept );

    // A declined invite sends a null callback, so no follow-up UI runs.
    System.Action<bool> callback = null;

    if( accept )
    {
      // Captured now because it also decides later whether the room page is shown.
      bool shouldQuitFromIngame = !GameManager.Instance.IsOffgame;
      if( shouldQuitFromIngame )
      {
        GameManager.Instance.QuitGame( false, false );
      }

      UIManager.Instance.Show<UIInputBlockingPopup>();
      callback = ( success ) =>
      {
        Log( "RespondToRoomInvite - CALLBACK - success: " + success );
        UIManager.Instance.Hide<UIInputBlockingPopup>();

        if( success )
        {
          // Leaving calls Clear, which resets tierId, so the invited tier is applied after this.
          if( HasRoom )
            LeaveCurrentRoom();

          Log( "RespondToRoomInvite - CALLBACK - creating room and sending to room page" );
          room = new Room( roomInviteData.RoomId, roomInviteData.HostId );
          // A tier id of zero or below falls back to tier 1.
          if( tierId > 0 )
          {
            this.tierId = tierId;
          }
          else
          {
            this.tierId = 1;
          }

          NotifyHostIdUpdated();

          // After quitting a game, the room page is not shown from here.
          if( !shouldQuitFromIngame )
          {
            UIManager.Instance.Show<UIRoomPage>();
          }
        }
        else
        {
          UIManager.Instance.Get<UIFeedbackMessage>().Setup( LocalizationManager.Instance.GetLocaleString( "friends_challenge_room_expired" ), false );
          UIManager.Instance.Show<UIFeedbackMessage>();
        }
      };
    }

    OnRoomInviteResponse.Send( roomInviteData.RoomId, accept, callback );
  }

  public void LeaveCurrentRoom()
  {
    Log( "LeaveCurrentRoom" );
    if( room == null )
      return;

    OnRoomLeave.Send( room.RoomId );
    // Clear runs after the send because the send reads room.RoomId.
    Clear();
  }

  public bool IsUserAlreadyInRoom( string userId )
  {
    return room.IsUserInRoom( userId );
  }

  public void StartMatch()
  {
    Log( "StartMatch, tierId: " + tierId );
    // The game mode comes from the tier configuration, with the standard fallback for unknown ids.
    GameManager.Instance.SelectedGameplayType = ConvertTierIdToInfo( tierId ).gameMode;
    GameManager.Instance.CurrentSelectedTierId = tierId;
    UIManager.Instance.Show<UIMatchmaking>();
  }

  public void RequestRoomMatchStart()
  {
    Log( "RequestRoomMatchStart" );
    if( room == null || room.HostId != PlayerData.Instance.Id )
      return;

    OnRoomStartMatchRequest.Send( room.RoomId, tierId );
  }

  public void RespondToRoomMatchStart( bool accept )
  {
    Log( "RespondToRoomMatchStart - accept: " + accept );

    OnRoomStartMatchResponse.Send( accept );
    // The acceptance is stored so that a later STARTING status in UpdateMatchStatus starts the
    // match.
    ResetMatchRequestTimer();
    choseToPlayMatch = accept;
  }

  public void Log( string logStr, CustomLogger.MessageType messageType = CustomLogger.MessageType.Normal )
  {
  }

  private ChallengeTierInfo ConvertTierIdToInfo( int tierId )
  {
    ChallengeTierInfo info = new ChallengeTierInfo();
    
    var tiersConfigByID = ConfigurationManager.Instance.TiersConfigs.TiersConfigByID;

    TierConfig tierConfig;
    // An unknown tier id maps to standard mode at tier index 1.
    if ( !tiersConfigByID.TryGetValue( tierId, out tierConfig ) )
    {
      Log( "Could not find tier with ID: " + tierId + "!" );
      info.gameMode = GameManager.GameplayTypes.standard;
      info.tierIndex = 1;
    }
    else
    {
      info.tierIndex = tierConfig.ScrollIdx;
      info.gameMode = tierConfig.GameplayType;
    }

    return info;
  }

  public void OnRoomStartMatchAborted()
  {
    choseToPlayMatch = false;
    bool isHost = room.HostId == PlayerData.Instance.Id;
    if( OnStartMatchAborted != null )
    {
      OnStartMatchAborted.Invoke( isHost );
    }
  }

  public void OnChatMessageReceived( ChatManager.ChatMessageInfo messageInfo )
  {
    Manager<ChatManager>.Instance.Log( "OnChatMessageReceived: playerId: " + messageInfo.userId + " messageId: " + messageInfo.messageId + " messageCategory: " + messageInfo.messageCategory );

    // Each user keeps only their latest message: a second message from the same user replaces the
    // first in place.
    for( int i = 0; i < chatMessages.Count; i++ )
    {
      if( chatMessages[ i ].userId == messageInfo.userId )
      {
        chatMessages[ i ] = messageInfo;
        return;
      }
    }

    chatMessages.Add( messageInfo );
  }

  private void FilterChatMessages()
  {
    List<Seat> seats = room.GetSeatsStatus();
    // The loop runs backwards, so RemoveAt does not shift entries that have not been checked yet.
    for( int i = chatMessages.Count - 1; i >= 0; i-- )
    {
      Seat foundSeat = seats.Find( o => chatMessages[ i ].userId == o.UserId );
      // A message stays only if its sender has an Occupied seat and is not among the playing
      // users.
      if( foundSeat == null )
        chatMessages.RemoveAt( i );
      else if( foundSeat.CurrentState != Seat.State.Occupied )
        chatMessages.RemoveAt( i );
      else if( playingUsers.Contains( foundSeat.UserId ) )
        chatMessages.RemoveAt( i );
    }
  }
}
