/*
 * Colors a torpedo marker. The status image takes the allied color when the torpedo's team index
 * matches the local player's ship, and the hostile color otherwise, including when there is no
 * local ship.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Markers
{
    public class TorpedoMarkerWidget : MarkerWidget<TorpedoMarkerData>
    {
        [Header("Images")]
        public Image StatusImage;

        [Header("Status Colors")]
        public Color AliedColor;
        public Color HostileColor;

        protected override void HandleData(TorpedoMarkerData data)
        {
            StatusImage.color = GetStatusColor(data);
        }

        Color GetStatusColor(TorpedoMarkerData data)
        {
            if (ShipController.LocalPlayerShip!=null && data.TeamIndex == ShipController.LocalPlayerShip.TeamIndex)
            {
                return AliedColor;
            }
            return HostileColor;
        }
    }
}
