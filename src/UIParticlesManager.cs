/*
 * Plays or stops one UI particle system, picked by using the ParticleType value as an index into
 * Particles.
 */
using UnityEngine;

/// <summary>
/// The UI's particle effects, indexed by ParticleType value.
/// </summary>
public class UIParticlesManager : Manager<UIParticlesManager>
{
    public ParticleSystem[] Particles;

    public void PlayAllParticles(ParticleType type)
    {
        // A type with no matching slot is ignored instead of throwing.
        if ((int)type < Particles.Length)
        {
            Particles[(int)type].Play();
        }
    }

    public void StopAllParticles(ParticleType type, bool withChildren)
    {
        if ((int)type < Particles.Length)
        {
            Particles[(int)type].Stop(withChildren, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
    }
}
