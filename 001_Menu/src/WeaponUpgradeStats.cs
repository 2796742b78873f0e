/*
 * Editor-creatable asset holding one set of fractional WeaponModifierStats.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WeaponUpgradeStats", menuName = "WeaponStats/WeaponUpgradeStats", order = 1)]
public class WeaponUpgradeStats : ScriptableObject
{
    public WeaponModifierStats ModifierStats;
}
