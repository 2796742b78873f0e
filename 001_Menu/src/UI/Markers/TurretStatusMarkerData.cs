/*
 * Marker payload for a turret: reload progress, destroyed and focused flags, and rotation angle.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace UI.Markers
{
    public class TurretStatusMarkerData : MarkerData
    {
        public float ReloadProgress;
        public bool Destroyed;
        public bool Focused;
        public float RotationYAngel;
    }
}
