/*
 * Control point marker widget that creates its own element instance and hands each data update to
 * it, which then recolors.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Markers
{
    public sealed class ControlPointMarkerWidget : MarkerWidget<ControlPointMarkerData>
    {
        #region Fields

        public ControlPointMarkerElement ControlPointMarkerElement;

        #endregion

        #region Methods

        protected override void Awake()
        {
            base.Awake();
            // From here on the field refers to the spawned child copy rather than the prefab, so
            // HandleData acts on that copy.
            ControlPointMarkerElement = Instantiate(ControlPointMarkerElement, transform);
        }

        protected override void HandleData(ControlPointMarkerData data)
        {
            ControlPointMarkerElement.SetMarkerData(data);
            ControlPointMarkerElement.Colorize();
        }

        #endregion
    }
}
