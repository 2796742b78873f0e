using UnityEngine;

// ReSharper disable once CheckNamespace
namespace UI.Markers
{
    /// <summary>
    /// Adds focus state to the world position held in MarkerData.
    /// </summary>
    public class FocusMarkerData : MarkerData
    {
        public float Width;
        public WeaponType SelectedWeapon;
    }
}
