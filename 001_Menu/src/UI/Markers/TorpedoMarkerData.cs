using UnityEngine;

// ReSharper disable once CheckNamespace
namespace UI.Markers
{
    /// <summary>
    /// Adds only the team index to the world position.
    /// </summary>
    public class TorpedoMarkerData : MarkerData
    {
        public int TeamIndex;
    }
}
