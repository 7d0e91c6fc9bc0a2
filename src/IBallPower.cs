/// <summary>
/// A ball power while it is equipped: Execute runs every frame.
/// </summary>
public interface IBallPower
{
    void Execute();
}
