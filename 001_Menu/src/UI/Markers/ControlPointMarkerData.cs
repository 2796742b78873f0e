using UI.Markers;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace UI.Markers
{
    public class ControlPointMarkerData : MarkerData
    {
        /// <summary>
        /// The widget reads the owner, takeover team and progress from this.
        /// </summary>
        public ControlPoint ControlPoint;
    }
}
