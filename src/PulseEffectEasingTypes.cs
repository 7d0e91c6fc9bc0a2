/// <summary>
/// Custom takes a supplied curve; the others are fixed easing powers.
/// </summary>
public enum PulseEffectEasingTypes
{
    Custom, // Usefull for testing out a custom ease curve
    Linear,
    Quad,
    Cubic,
    Quartic,
    Quintic
}
