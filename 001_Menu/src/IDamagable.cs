/// <summary>
/// Implemented by anything that accepts a Damage value through ApplyDamage.
/// </summary>
public interface IDamagable
{
    void ApplyDamage(Damage damage);
}
