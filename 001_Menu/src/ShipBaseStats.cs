/*
 * Asset wrapping one ShipStats block, created from the ShipStats/ShipBaseStats asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ShipBaseStats", menuName = "ShipStats/ShipBaseStats", order = 1)]
public class ShipBaseStats : ScriptableObject
{
    public ShipStats ShipStats;
}
