/// <summary>
/// A room member's user id and seat state: Reserved for invited, Occupied for joined. The plain
/// constructor leaves the enum default, Reserved; the factories set the state explicitly.
/// </summary>
public class Seat
{
  public enum State
  {
    Reserved,
    Occupied
  }

  public Seat( string userId )
  {
    UserId = userId;
  }

  public State CurrentState { get; private set; }
  public string UserId { get; private set; }

  public void SetReservedState()
  {
    CurrentState = State.Reserved;
  }

  public void SetOccupiedState()
  {
    CurrentState = State.Occupied;
  }

  public static Seat NewReserved( string userId )
  {
    Seat seat = new Seat( userId );
    seat.SetReservedState();
    return seat;
  }

  public static Seat NewOccupied( string userId )
  {
    Seat seat = new Seat( userId );
    seat.SetOccupiedState();
    return seat;
  }
}
