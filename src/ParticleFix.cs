using UnityEngine;

/// <summary>Plays and stops the particle system of its object, and of its children if asked.</summary>
public class ParticleFix : MonoBehaviour
{
    public void Play(bool withChildren)
    {
        foreach (ParticleSystem p in Systems(withChildren))
            p.Play(false);
    }

    public void Stop(bool withChildren)
    {
        foreach (ParticleSystem p in Systems(withChildren))
            p.Stop(false);
    }

    ParticleSystem[] Systems(bool withChildren)
    {
        if (withChildren)
            return GetComponentsInChildren<ParticleSystem>();
        return particleSystem != null ? new[] { particleSystem } : new ParticleSystem[0];
    }
}
