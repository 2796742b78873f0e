/*
 * Supplies the focus marker for one ship. It is visible only while the FocusController's focused
 * ship is this provider's parent ShipController. Each refresh projects the ship's width and length
 * into screen space to size the marker, and copies the local player's weapon type when a local
 * ship exists.
 */
using System;

using UnityEngine;

namespace UI.Markers
{
    public class FocusMarkerProvider : MarkerProvider<FocusMarkerWidget, FocusMarkerData>
    {
        private ShipController _ShipController;
        
        public float Width = 2f;
        public float Length = 5f;

        void Start()
        {
            _ShipController = GetComponentInParent<ShipController>();
        }

        public override bool GetVisibility()
        {
            return _ShipController && SingletonBehaviour<FocusController>.Instance && SingletonBehaviour<FocusController>.Instance.FocusedShip == _ShipController;
        }

        protected override void RefreshData(FocusMarkerData data)
        {
            data.WorldPosition = transform.position;

            if (SingletonBehaviour<FocusController>.Instance.FocusedShip != null)
            {
                Vector3 p0 = transform.position;
                Vector3 p1 = p0 + transform.right * Width;
                Vector3 p2 = p0 + transform.forward * Length;

                Vector3 p0sp = Camera.main.WorldToScreenPoint(p0);
                Vector3 p1sp = Camera.main.WorldToScreenPoint(p1);
                Vector3 p2sp = Camera.main.WorldToScreenPoint(p2);

                // Both offset points are projected with the main camera, and the larger horizontal
                // screen spread of the two, doubled, becomes the marker width; spreads of 30 and
                // 80 pixels give 160.
                data.Width = Mathf.Max(Math.Abs(p1sp.x - p0sp.x), Math.Abs(p2sp.x - p0sp.x)) * 2;
                if (ShipController.LocalPlayerShip != null)
                    data.SelectedWeapon = ShipController.LocalPlayerShip.WeaponType;
            }
        }

    }
}
