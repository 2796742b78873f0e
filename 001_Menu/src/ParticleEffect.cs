using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the particle systems of the effect once and frees it when the last particle has died.
/// </summary>
public class ParticleEffect : VisualEffect
{
    protected override IEnumerator PlayTask()
    {
        ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particleSystem in particleSystems)
        {
            particleSystem.Play(false);
        }

        yield return new WaitUntil(() => !particleSystems.Any(a => a.IsAlive(false)));

        gameObject.SetActive(false);
    }
}
