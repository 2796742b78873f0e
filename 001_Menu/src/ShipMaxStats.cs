/*
 * Shared single asset holding one ShipStats block under the ShipMaxStats type.
 */
using Tools;
using UnityEngine;

public class ShipMaxStats : SingletonScriptableObject<ShipMaxStats>
{
    public ShipStats ShipStats;
}
