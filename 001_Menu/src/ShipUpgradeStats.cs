/*
 * Asset wrapping one ShipStats block, created from the ShipStats/ShipUpgradeStats asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ShipUpgradeStats", menuName = "ShipStats/ShipUpgradeStats", order = 1)]
public class ShipUpgradeStats : ScriptableObject
{
    public ShipStats ShipStats;
}
