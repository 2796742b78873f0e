/*
 * Asset holding one list of strings, created from the ShipStats/ShipUpgradeView menu.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "UpgradeView", menuName = "ShipStats/ShipUpgradeView", order = 1)]
public class ShipUpgradeViewConfig : ScriptableObject
{
    public List<string> SelectedFields;
}
