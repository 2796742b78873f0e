/*
 * Feeds the minimap a control-point marker that is always visible. It takes the ControlPoint from
 * its parents on Awake and reports it together with this transform's world position.
 */
namespace UI.MiniMap
{
    public class ControlPointMiniMapProvider : MiniMapMarkerProvider<ControlPointMiniMapWidget, ControlPointMiniMapData>
    {
        private ControlPoint _ControlPoint;

        private void Awake()
        {
            _ControlPoint = GetComponentInParent<ControlPoint>();
        }

        public override bool GetVisibility()
        {
            return true;
        }

        protected override void RefreshData(ControlPointMiniMapData data)
        {
            data.ControlPoint = _ControlPoint;
            data.WorldPosition = transform.position;
        }
    }
}
