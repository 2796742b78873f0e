/*
 * Singleton asset that holds a single WeaponStats set.
 */
using Tools;

public class WeaponMaxStats : SingletonScriptableObject<WeaponMaxStats>
{
    public WeaponStats WeaponStats;
}
