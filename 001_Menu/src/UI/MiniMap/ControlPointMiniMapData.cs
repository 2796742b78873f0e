/*
 * Marker data that also carries the control point the marker stands for.
 */
namespace UI.MiniMap
{
    public class ControlPointMiniMapData : MiniMapMarkerData
    {
        public ControlPoint ControlPoint;
    }
}
