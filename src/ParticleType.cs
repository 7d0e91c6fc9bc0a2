/// <summary>
/// Particle categories, where Shop, with explicit value zero, is the only member.
/// </summary>
public enum ParticleType
{
    Shop = 0,
}
