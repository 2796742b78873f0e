/*
 * Feeds control-point markers. The parent ControlPoint is cached on Awake. The marker shows only
 * while a CameraArm exists and reports this position in view, and each refresh copies the control
 * point and the current world position into the data.
 */
using UnityEngine;

namespace UI.Markers
{
    public class ControlPointMarkerProvider : MarkerProvider<ControlPointMarkerWidget, ControlPointMarkerData>
    {
        private ControlPoint _ControlPoint;

        private void Awake()
        {
            _ControlPoint = GetComponentInParent<ControlPoint>();
        }

        public override bool GetVisibility()
        {
            return SingletonBehaviour<CameraArm>.Instance != null && SingletonBehaviour<CameraArm>.Instance.InView(transform.position);
        }

        protected override void RefreshData(ControlPointMarkerData data)
        {
            data.ControlPoint = _ControlPoint;
            data.WorldPosition = transform.position;
        }
    }
}
