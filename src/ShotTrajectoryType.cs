/// <summary>
/// Shot path shapes with explicit values: Simple is zero and Parabolic is one.
/// </summary>
public enum ShotTrajectoryType
{
    Simple = 0,
    Parabolic = 1,
}
