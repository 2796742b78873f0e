/*
 * Ship marker payload: pose, identity, team and state flags, plus the current weapon's range,
 * which sizes the followed ship's range circle.
 */
using UnityEngine;

namespace UI.MiniMap
{
    public class ShipMiniMapData : MiniMapMarkerData
    {
        public Quaternion Rotation;
        public string NickName;
        public ShipType ShipType;
        public bool Allied;
        public bool IsLocalPlayer;
        public bool IsCameraFollowing;
        public bool IsDead;
        public float WeaponDistance;
    }
}
