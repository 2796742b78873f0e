/*
 * Feeds a turret's status marker with a smoothed aim position, reload progress, destroyed and lock
 * flags, and the elevation still to turn. It shows only for a live, visible ship with controllable
 * weapons whose turret points within 90 degrees of the camera's forward direction.
 */
using UnityEngine;

namespace UI.Markers
{
  public class TurretStatusMarkerProvider : MarkerProvider<TurretStatusMarkerWidget, TurretStatusMarkerData>
  {
    private ShipController _ShipController;
    private TurretWeapon _Weapon;
    private Vector3 _WorldPos;

    private void Start()
    {
      _ShipController = GetComponentInParent<ShipController>();
      _Weapon = GetComponent<TurretWeapon>();
      _WorldPos = _Weapon.GetCurrentHitPosition();

      // On becoming visible, the position snaps to the current hit point so the marker does not
      // glide in from a stale spot.
      OnVisibilityChanged += _ => ResetWorldPos();
    }

    public override bool GetVisibility()
    {
      return _ShipController != null
        && _ShipController.AliveAndVisible
        && _ShipController.WeaponType == WeaponType.Controllable
        && Vector3.Dot(transform.forward, CameraArm.Instance.transform.forward) > 0;
    }

    private void ResetWorldPos()
    {
      if (Visible)
      {
        _WorldPos = _Weapon.GetCurrentHitPosition();
      }
    }

    protected override void RefreshData(TurretStatusMarkerData data)
    {
      var destinationPos = _Weapon.LockedAtTarget ? _ShipController.AimPosition : _Weapon.GetCurrentHitPosition();
      // Moves 5 × deltaTime of the remaining distance each frame, about 8% at 60 frames per
      // second. The target is the ship's aim point when locked and the weapon's hit point
      // otherwise.
      _WorldPos = Vector3.Lerp(_WorldPos, destinationPos, 5f * Time.deltaTime);

      data.WorldPosition = _WorldPos;
      data.ReloadProgress = 1 - _Weapon.NormalizedRechargeTime;
      data.Destroyed = _Weapon.Destroyed;
      data.Focused = _Weapon.LockedAtTarget;
      data.RotationYAngel = _Weapon.TargetElevationAngle - _Weapon.CurrentElevationAngle;
      data.RotationYAngel = float.IsNaN(data.RotationYAngel) ? 0f : data.RotationYAngel;
    }
  }
}
