/*
 * Tracks one room's seats on the client. The host gets the first seat, Occupied, at construction,
 * and invited users get Reserved seats. UpdateUsersStatus syncs with the server's lists in three
 * passes: joined users become Occupied, then invited users become Reserved, then any seat whose
 * user is in neither list is removed. Because of this order, a user in both lists ends Reserved.
 * GetSeatsStatus returns the live list, so callers see every later change.
 */
using System;
using System.Collections.Generic;

public class Room
{
  private int numSeats;
  private List<Seat> seats;

  public Room( string roomId, string hostId )
  {
    RoomId = roomId;
    UpdateHostId( hostId );
    seats = new List<Seat>() { Seat.NewOccupied( hostId ) };
  }

  public string RoomId { get; private set; }
  public string HostId { get; private set; }

  public List<Seat> GetSeatsStatus()
  {
    return seats;
  }

  public void OnUserInvited( string userId )
  {
    seats.Add( Seat.NewReserved( userId ) );
  }

  public void UpdateHostId( string hostId )
  {
    HostId = hostId;
  }

  public void UpdateUsersStatus( List<string> joinedUsers, List<string> invitedUsers )
  {
    UpdateOccupiedSeats( joinedUsers );
    UpdateReservedSeats( invitedUsers );
    // With joined [A] and invited [B], seats for A, B and C become A Occupied and B Reserved, and
    // C is removed; a host missing from both lists is removed too.
    FreeSeatsOfLeftUsers( joinedUsers, invitedUsers );
  }

  private void UpdateOccupiedSeats( List<string> joinedUsers )
  {
    int numUsers = joinedUsers.Count;
    for( int i = 0; i < numUsers; i++ )
    {
      Seat seat = GetUserSeat( joinedUsers[ i ] );
      if( seat == null )
      {
        seats.Add( Seat.NewOccupied( joinedUsers[ i ] ) );
      }
      else
      {
        seat.SetOccupiedState();
      }
    }
  }

  private void UpdateReservedSeats( List<string> invitedUsers )
  {
    int numUsers = invitedUsers.Count;
    for( int i = 0; i < numUsers; i++ )
    {
      Seat seat = GetUserSeat( invitedUsers[ i ] );
      if( seat == null )
      {
        seats.Add( Seat.NewReserved( invitedUsers[ i ] ) );
      }
      else
      {
        seat.SetReservedState();
      }
    }
  }

  private void FreeSeatsOfLeftUsers( List<string> joinedUsers, List<string> invitedUsers )
  {
    // Seats are collected first and removed afterwards, so the seat list is not changed while it
    // is being scanned.
    List<Seat> seatsToDelete = new List<Seat>();
    int numSeats = seats.Count;
    for( int i = 0; i < numSeats; i++ )
    {
      string seatUserId = seats[ i ].UserId;
      if( !joinedUsers.Contains( seatUserId ) && !invitedUsers.Contains( seatUserId ) )
      {
        seatsToDelete.Add( seats[ i ] );
      }
    }

    int numSeatsToDelete = seatsToDelete.Count;
    for( int i = 0; i < numSeatsToDelete; i++ )
    {
      seats.Remove( seatsToDelete[ i ] );
    }
  }

  private void PromoteOccupiedSeats( List<string> joinedUsers )
  {
    int numUsers = joinedUsers.Count;
    for( int i = 0; i < numUsers; i++ )
    {
      Seat seat = GetUserSeat( joinedUsers[ i ] );
      if( seat != null )
      {
        seat.SetOccupiedState();
      }
    }
  }

  public bool IsUserInRoom( string userId )
  {
    return GetUserSeat( userId ) != null;
  }

  private Seat GetUserSeat( string userId )
  {
    int numSeats = seats.Count;
    for( int i = 0; i < numSeats; i++ )
    {
      // Returns the first seat whose user id matches exactly.
      if( seats[ i ].UserId.Equals( userId ) )
      {
        return seats[ i ];
      }
    }
    return null;
  }

  public void Clear()
  {
    // Empties the same list GetSeatsStatus hands out, so holders of that list see it empty.
    seats.Clear();
  }
}
