/// <summary>
/// Muzzle flash of a gun salvo, a particle burst at the fire pivots.
/// </summary>
public class FireEffect : ParticleEffect
{
}
