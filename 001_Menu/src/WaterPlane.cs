/*
 * Receives damage aimed at the water surface: when a hit carries an effect type other than None,
 * it plays the "WaterHit" particle effect at the hit's x and z at height 0. The damage amount
 * itself is not used.
 */
using UnityEngine;

public class WaterPlane : SingletonBehaviour<WaterPlane>, IDamagable
{
    public void ApplyDamage(Damage damage)
    {
        if (damage.EffectType != EffectType.None)
        {
            var effect = VisualEffect.GetEffect<ParticleEffect>("WaterHit");
            // Projecting onto the plane whose normal is up zeroes the y coordinate.
            effect.transform.position = Vector3.ProjectOnPlane(damage.Position, Vector3.up);
            effect.Play();
        }
    }
}
