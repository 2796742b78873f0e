/*
 * Plain data holders for a ship status entry and a ship marker payload; no behavior is defined
 * here.
 */
using UnityEngine;

public class ShipStatusData
{
    public int IdShip;
    public ShipType ShipType;
    public bool IsDead;
    public bool IsLocalPlayer;
    public bool IsAlied;
    public int SortPos;
}

// ReSharper disable once CheckNamespace
namespace UI.Markers
{
    public class ShipStatusMarkerData : MarkerData
    {
        /// <summary>
        /// Fields are filled by the code that supplies the marker, so their value ranges are not
        /// checked here.
        /// </summary>
        public int Id;
        public string NickName;
        public string ShipName;
        public ShipType ShipType;
        public float NormalizedPlayerProximity;
        public float NormalizedHealth;
        public float NormalizedGhost;
        public bool Detailed;
        public bool Allied;
        public bool Folowed;
    }
}
