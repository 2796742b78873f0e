/*
 * Editor-creatable asset holding one set of base WeaponStats values.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WeaponBaseStats", menuName = "WeaponStats/WeaponBaseStats", order = 1)]
public class WeaponBaseStats : ScriptableObject
{
    public WeaponStats BaseStats;
}
