/*
 * Supplies ship markers. On Start it takes the parent ShipController and caches its id and type.
 * Each refresh copies the ship's name, pose, death state, local-player and camera-follow flags and
 * weapon range. Ships on the local player's team are always visible; other ships only while
 * IsVisible is set.
 */
using UnityEngine;

namespace UI.MiniMap
{
    public class ShipMiniMapProvider : MiniMapMarkerProvider<ShipMiniMapWidget, ShipMiniMapData>
    {
        private ShipController _ShipController;
        private int _ShipId;
        private ShipType _ShipType;

        private void Start()
        {
            if (SingletonBehaviour<GameManager>.Instance == null)
            {
                // Outside a game with a GameManager the provider removes itself; Destroy takes
                // effect after the current frame, so the rest of Start still runs.
                Destroy(this);
            }

            _ShipController = GetComponentInParent<ShipController>();
            _ShipId = _ShipController.InstanceId;
            _ShipType = _ShipController.ShipType;
        }

        public override bool GetVisibility()
        {
            return _ShipController.TeamIndex == ShipController.LocalPlayerShip.TeamIndex || _ShipController.IsVisible;
        }

        protected override void RefreshData(ShipMiniMapData data)
        {
            data.NickName = _ShipController.NickName;
            data.ShipType = _ShipType;
            data.WorldPosition = transform.position;
            data.Rotation = transform.rotation;
            data.IsDead = _ShipController.Dead;
            data.IsLocalPlayer = _ShipController.IsLocalPlayerShip;
            data.IsCameraFollowing = _ShipController == SingletonBehaviour<CameraArm>.Instance.FollowShip;
            data.WeaponDistance = _ShipController.GetCurrentWeaponController().MaxFireRange;

            // Allied is only written while a local player exists; otherwise it keeps its earlier
            // value, which starts as false.
            if (PlayerController.LocalPlayer)
            {
                data.Allied = ShipController.LocalPlayerShip.TeamIndex == _ShipController.TeamIndex;
            }
        }
    }
}
