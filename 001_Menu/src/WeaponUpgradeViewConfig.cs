/*
 * Editor-creatable asset that lists field names as strings in SelectedFields.
 */
using System.Collections.Generic;
using Tools;
using UnityEngine;

[CreateAssetMenu(fileName = "UpgradeView", menuName = "WeaponStats/WeaponUpgradeView", order = 1)]
public class WeaponUpgradeViewConfig : ScriptableObject
{
    public List<string> SelectedFields;
}
