/*
 * Damage target for static obstacles that only plays a particle effect at the hit position,
 * aligned to the hit normal. Torpedo hits use the effect "TorpedoHit", other effects use the
 * surface type name plus "Hit", and EffectType.None shows nothing. The damage amount is not read.
 */
using MessagePack;
using UnityEngine;

public class DamageObstacle : MonoBehaviour, IDamagable {
    #region IDamagable implementation

    public ObstacleSurfaceType SurfaceType;

    public void ApplyDamage(Damage damage) {
        if (damage.EffectType != EffectType.None) {

            if (damage.EffectType == EffectType.Torpedo) {
                var hitEffectType = $"{damage.EffectType}Hit";
                var hitEffect = VisualEffect.GetEffect<ParticleEffect>(hitEffectType);
                hitEffect.transform.up = damage.Normal;
                hitEffect.transform.position = damage.Position;
                hitEffect.Play();
            }
            else {
                var hitEffectType = $"{SurfaceType}Hit";
                var hitEffect = VisualEffect.GetEffect<ParticleEffect>(hitEffectType);
                hitEffect.transform.up = damage.Normal;
                hitEffect.transform.position = damage.Position;
                hitEffect.Play();
            }
        }
    }

    #endregion
}
